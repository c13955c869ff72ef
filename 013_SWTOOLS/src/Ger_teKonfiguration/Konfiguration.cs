/*
 * Converts configuration objects to and from XML with XmlSerializer, reading from a file or an
 * in-memory byte array and writing to a file. No method throws to the caller; each returns the
 * caught exception, or null on success, and the loaders also set the out object to null on
 * failure.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace GeräteKonfiguration
{
    public static class Konfiguration
    {
        /// <summary>
        /// Set up the configuration object from an XML file
        /// </summary>
        /// <param name="Filename"></param>
        /// <param name="Typ"></param>
        /// <param name="ConfigObj"></param>
        /// <returns></returns>
        public static Exception LoadFromFile(string Filename, Type Typ, out object ConfigObj)
        {
            try
            {   // catches e.g. file not found
                // Opening and at once closing the file read-only turns a missing or locked file
                // into a returned exception before the XML reader is created.
                using (File.Open(Filename, FileMode.Open, FileAccess.Read, FileShare.Read)) { }
            }
            catch (Exception ex)
            {
                ConfigObj = null;
                return ex;
            }
            XmlTextReader xtr = new XmlTextReader(Filename);
            // With no resolver, external DTDs and entities named in the XML are not loaded.
            xtr.XmlResolver = null;
            try
            {
                XmlSerializer xs = new XmlSerializer(Typ);
                // XML that does not match Typ makes Deserialize throw, so the catch returns that
                // exception and ConfigObj stays null.
                ConfigObj = xs.Deserialize(xtr);
                return null;
            }
            catch (Exception ex)
            {
                ConfigObj = null;
                return ex;
            }
            finally
            {
                xtr.Close();
            }
        }
        /// <summary>
        /// Alternative to LoadFromFile method(): Set up the configuration from an embedded file in a Byte-Array
        /// </summary>
        /// <param name="FileData"></param>
        /// <param name="Typ"></param>
        /// <param name="ConfigObj"></param>
        /// <returns></returns>
        public static Exception GetFromByteArray(Byte[] FileData, Type Typ, out object ConfigObj)
        {
            // The stream is not writable and wraps FileData directly, so a null array throws here,
            // outside the try.
            using (MemoryStream ms = new MemoryStream(FileData, false))
            {
                XmlTextReader xtr = new XmlTextReader(ms);
                xtr.XmlResolver = null;
                try
                {
                    XmlSerializer xs = new XmlSerializer(Typ);
                    ConfigObj = xs.Deserialize(xtr);
                    return null;
                }
                catch (Exception ex)
                {
                    ConfigObj = null;
                    return ex;
                }
                finally
                {
                    xtr.Close();
                }
            }
        }
        public static Exception SaveToFile(string Filename, object ConfigObj)
        {
            XmlTextWriter xtw = null;
            try
            {
                xtw = new XmlTextWriter(Filename, Encoding.UTF8);
                // The serializer uses the runtime type, not a declared one, and a null ConfigObj
                // throws here and is returned as the exception.
                XmlSerializer xs = new XmlSerializer(ConfigObj.GetType());
                xs.Serialize(xtw, ConfigObj);
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
            finally
            {
                // xtw stays null if the constructor failed, for example on a bad path.
                if (xtw != null) xtw.Close();
            }
        }
    }
}
