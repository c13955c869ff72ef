/*
 * Groups the version data of one device: three EMPQVersion values (Hauptprozessor, DSP, Linux) and
 * two single-byte hardware versions. The reader in EMPQ_ReadWrite builds an empty instance and
 * then fills the fields of each sub-version in place.
 */
namespace EMPQ_Control
{
    public class EMPQVersionsinfo
    {
        private EMPQVersion hauptprozessor_Version;
        private EMPQVersion dSP_Version;
        private EMPQVersion linux_Version;
        private byte hardwareversion_Prozessorplatte;
        private byte hardwareversion_Netzteilplatte;

        public EMPQVersion Hauptprozessor_Version
        {
            get { return hauptprozessor_Version; }
            set { hauptprozessor_Version = value; }
        }

        public EMPQVersion DSP_Version
        {
            get { return dSP_Version; }
            set { dSP_Version = value; }
        }

        public EMPQVersion Linux_Version
        {
            get { return linux_Version; }
            set { linux_Version = value; }
        }

        public byte Hardwareversion_Prozessorplatte
        {
            get { return hardwareversion_Prozessorplatte; }
            set { hardwareversion_Prozessorplatte = value; }
        }

        public byte Hardwareversion_Netzteilplatte
        {
            get { return hardwareversion_Netzteilplatte; }
            set { hardwareversion_Netzteilplatte = value; }
        }

        /// <summary>
        /// The three sub-versions are created here as 0.0.0, so callers can set their fields
        /// directly right after construction without a null check.
        /// </summary>
        public EMPQVersionsinfo()
        {
            Hauptprozessor_Version = new EMPQVersion();
            DSP_Version = new EMPQVersion();
            Linux_Version = new EMPQVersion();
            Hardwareversion_Prozessorplatte = 0;
            Hardwareversion_Netzteilplatte = 0;
        }

        /// <summary>
        /// Passes each version through the EMPQVersion copy constructor, so the new object shares
        /// no EMPQVersion instance with the caller. None of the three versions may be null.
        /// </summary>
        public EMPQVersionsinfo(EMPQVersion Hauptprozessor_Version,
            EMPQVersion DSP_Version,
            EMPQVersion Linux_Version,
            byte Hardwareversion_Prozessorplatte,
            byte Hardwareversion_Netzteilplatte)
        {
            this.Hauptprozessor_Version = new EMPQVersion(Hauptprozessor_Version);
            this.DSP_Version = new EMPQVersion(DSP_Version);
            this.Linux_Version = new EMPQVersion(Linux_Version);
            this.Hardwareversion_Prozessorplatte = Hardwareversion_Prozessorplatte;
            this.Hardwareversion_Netzteilplatte = Hardwareversion_Netzteilplatte;
        }
    }
}
