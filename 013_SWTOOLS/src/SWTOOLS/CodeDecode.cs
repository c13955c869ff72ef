using System;
using System.Collections.Generic;
using System.Text;

namespace SWTOOLS
{
    /// <summary>
    /// XOR de- and encoder with hex data output
    /// </summary>
    public class CodeDecode
    {
        /// <summary>
        /// Must hold at least one byte. An empty key throws IndexOutOfRangeException on the first
        /// input byte. Empty input returns empty output.
        /// </summary>
        private byte[] keyBytes;

        // Passwort character encoding should be between code page 1250 ... 1258 or Latin (code page 28591 ...28594)
        // otherwise the defined key bytes might be used for code/decode two or more password characters and this is not wanted.
        private static readonly Encoding PasswordEncoding = Encoding.GetEncoding(1252); // Western European Windows character set

        /// <summary>
        /// Constructor with CodeDecoding Key
        /// </summary>
        /// <param name="key">Key password string</param>
        public CodeDecode(string key)
        {
            keyBytes = PasswordEncoding.GetBytes(key);
        }
        /// <summary>
        /// Encode (uncoded) text to byte[] array using this XOR encoder
        /// </summary>
        /// <param name="TextToCode">Uncoded text (multiple characters are supported)</param>
        /// <returns>Binary data as byte[] array</returns>
        public byte[] Code(string TextToCode)
        {
            byte[] data = PasswordEncoding.GetBytes(TextToCode);
            List<byte> list = new List<byte>();

            int n = 0;
            foreach (byte b in data)
            {
                // The key repeats cyclically. With a 3-byte key, input bytes 0,1,2,3,4 use key
                // bytes 0,1,2,0,1.
                byte k = keyBytes[n];
                list.Add((byte)(b ^ k));
                if (n < (keyBytes.Length - 1))
                    n++;
                else
                    n = 0;
            }
            return list.ToArray();
        }
        /// <summary>
        /// Encode (uncoded) text to hex string data using this XOR encoder
        /// </summary>
        /// <param name="TextToCode">Uncoded text (multiple characters are supported)</param>
        /// <returns>Binary data as hex string</returns>
        public string CodeToHexStr(string TextToCode)
        {
            return ConvertToHexString(Code(TextToCode));
        }
        /// <summary>
        /// Decode coded data (byte[] array) using this XOR decoder
        /// </summary>
        /// <param name="CodedText">Encoded binary data as byte[] array</param>
        /// <returns>Decoded text</returns>
        public string Decode(byte[] CodedText)
        {
            int n = 0;
            List<byte> list = new List<byte>();

            foreach (byte c in CodedText)
            {
                byte k = keyBytes[n];
                // XOR is its own inverse, so decoding repeats the coding loop with the same key
                // order.
                list.Add((byte)(c ^ k));
                if (n < (keyBytes.Length - 1))
                    n++;
                else
                    n = 0;
            }
            return PasswordEncoding.GetString(list.ToArray());
        }
        /// <summary>
        /// Decode coded data (hex string array) using this XOR decoder
        /// </summary>
        /// <param name="HexStrToDecode">Encoded binary data as hex string</param>
        /// <returns>Decoded text</returns>
        public string DecodeFromHexStr(string HexStrToDecode)
        {
            byte[] codedData = ConvertToByteArray(HexStrToDecode);
            return Decode(codedData);
        }
        /// <summary>
        /// Convert a byte array [] to a hex string
        /// </summary>
        /// <param name="CodedBytes">input binary data as byte[] array</param>
        /// <returns>Binary data as hex string</returns>
        public static string ConvertToHexString(byte[] CodedBytes)
        {
            StringBuilder strB = new StringBuilder(string.Empty);

            foreach (byte b in CodedBytes)
            {
                // "X2" gives two uppercase digits per byte, for example 10 becomes "0A", so the
                // hex string is twice the byte count.
                strB.Append(b.ToString("X2"));
            }
            return strB.ToString();
        }
        /// <summary>
        ///  Convert a hex string to a byte array [] 
        /// </summary>
        /// <param name="HexStr">input binary data as hex string</param>
        /// <returns>Binary data as byte[] array</returns>
        public static byte[] ConvertToByteArray(string HexStr)
        {
            List<byte> byteArr = new List<byte>();

            // The string is read in pairs. An odd length makes the final Substring throw, so "4A4"
            // yields an empty array.
            for (int i = 0; i < HexStr.Length; i = i+2)
            {
                try
                {
                    string strByte = HexStr.Substring(i, 2);
                    byte b = byte.Parse(strByte, System.Globalization.NumberStyles.HexNumber);
                    byteArr.Add(b);
                }
                catch (Exception) 
                {
                    // Any bad pair discards everything parsed so far. Invalid hex therefore looks
                    // the same as empty input, and DecodeFromHexStr returns an empty string.
                    byteArr.Clear();
                    break;
                }
            }
            return byteArr.ToArray();
        }
    }
}
