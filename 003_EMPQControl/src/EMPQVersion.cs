/*
 * Holds a three-part version number made of a byte major, a byte minor and a ushort revision. It
 * can be built empty, from the three parts, as a copy of another instance or by parsing a dotted
 * string, and ToString prints it back in that dotted form. CompareTo orders versions field by
 * field, so instances can be sorted or checked for newer and older.
 */
using System;

namespace EMPQ_Control
{
    public class EMPQVersion : IComparable
    {
        #region | Proitems |

        private byte majorVersion;

        public byte MajorVersion
        {
          get { return majorVersion;}
          set { majorVersion = value;} 
        }
        
        private byte minorVersion;

        public byte MinorVersion
        {
          get { return minorVersion;}
          set { minorVersion = value;} 
        }
        
        private ushort revision;

        public ushort Revision
        {
          get { return revision;}
          set { revision = value;} 
        }
        

        #endregion

        #region | ctor |

        public EMPQVersion()
        {
            MajorVersion = 0;
            MinorVersion = 0;
            Revision = 0;
        }

        public EMPQVersion(byte MajorVersion,byte MinorVersion, ushort Revision) : this()
        {
            this.MajorVersion = MajorVersion;
            this.MinorVersion = MinorVersion;
            this.Revision = Revision;
        }

        /// <summary>
        /// Copies the three fields into a new instance, so later edits to either object don't
        /// affect the other. Version must not be null.
        /// </summary>
        public EMPQVersion(EMPQVersion Version) 
        {
            this.MajorVersion = Version.majorVersion;
            this.MinorVersion = Version.MinorVersion;
            this.Revision = Version.Revision;
        }

        /// <summary>
        /// Expects at least three dot-separated parts, because ss[1] and ss[2] are indexed
        /// directly. A part that fails to parse gives 0, so "1.x.7" becomes 1.0.7, and a revision
        /// that fails to parse leaves Revision at its default 0.
        /// </summary>
        public EMPQVersion(string sVersion)
        {
            string[] ss = sVersion.Split('.');

            byte tmp;
            if (byte.TryParse(ss[0], out tmp)) this.MajorVersion = tmp;
            else this.MajorVersion = 0;

            if (byte.TryParse(ss[1], out tmp)) this.MinorVersion = tmp;
            else this.MinorVersion = 0;

            ushort tmp1;
            if (ushort.TryParse(ss[2], out tmp1)) this.Revision = tmp1;
            else tmp1 = 0;

        }

        /// <summary>
        /// Produces the dotted form that the string constructor reads, for example 1.2.10.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", MajorVersion, MinorVersion, Revision);
        }

        #endregion

        #region | IComparable |

        /// <summary>
        /// Compares major, then minor, then revision, and each field decides only when the earlier
        /// ones are equal. For example, 1.2.10 against 1.3.0 gives a negative result because the
        /// minor parts differ. Anything that isn't an EMPQVersion, null included, returns -1, so
        /// this instance counts as the smaller one.
        /// </summary>
        public int CompareTo(object obj)
        {
            int res;
            EMPQVersion Version;
            if (obj is EMPQVersion) Version = obj as EMPQVersion;
            else return -1;

            res = this.MajorVersion.CompareTo(Version.MajorVersion);
            if (res == 0)
            {
                res = this.MinorVersion.CompareTo(Version.MinorVersion);
                if (res == 0)
                {
                    res = this.Revision.CompareTo(Version.Revision);
                }
            }
            return res;
        }

        #endregion
    }
}
