/*
 * Supplies display texts for several option enums of EMPQ_Def from an embedded resource file. Each
 * property is a live lookup, so a changed Culture or UI culture shows at the next read, with no
 * caching.
 */
using System.Globalization;
using System.Resources;

namespace EMPQ_Control
{
    /// <summary>Texts of ConfigAllgemeineEinstellungen (German); no designer file, so written by hand.</summary>
    internal static class ConfigAllgemeineEinstellungenRes
    {
        /// <summary>
        /// Built by the static initializer. The constructor does not check the base name, so a name
        /// that matches no embedded .resources file only shows as MissingManifestResourceException
        /// on the first lookup.
        /// </summary>
        internal static readonly ResourceManager ResourceManager = new ResourceManager("EMPQ_Control.ConfigAllgemeineEinstellungenRes", typeof(ConfigAllgemeineEinstellungenRes).Assembly);
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Keys join the enum type name with a value: StorageMode.Circular gives
        /// StorageModeCircular, VoltageHarmonics_Source.Ph_N gives VoltageHarmonics_Source_Ph_N,
        /// and the EMPQ_Culture values de_DE and en_US stand alone.
        /// </summary>
        internal static string PowerMaximumSourceCyclicAquiredEnergy { get { return ResourceManager.GetString("PowerMaximumSourceCyclicAquiredEnergy", Culture); } }
        internal static string PowerMaximumSourceFloatingAquiredEnergy { get { return ResourceManager.GetString("PowerMaximumSourceFloatingAquiredEnergy", Culture); } }
        internal static string StorageModeCircular { get { return ResourceManager.GetString("StorageModeCircular", Culture); } }
        internal static string StorageModeLinear { get { return ResourceManager.GetString("StorageModeLinear", Culture); } }
        internal static string THD_AquireModeAbsolute { get { return ResourceManager.GetString("THD_AquireModeAbsolute", Culture); } }
        internal static string THD_AquireModeEffective { get { return ResourceManager.GetString("THD_AquireModeEffective", Culture); } }
        internal static string THD_AquireModeFundamental { get { return ResourceManager.GetString("THD_AquireModeFundamental", Culture); } }
        internal static string VoltageHarmonics_Source_Ph_N { get { return ResourceManager.GetString("VoltageHarmonics_Source_Ph_N", Culture); } }
        internal static string VoltageHarmonics_Source_Ph_Ph { get { return ResourceManager.GetString("VoltageHarmonics_Source_Ph_Ph", Culture); } }
        internal static string de_DE { get { return ResourceManager.GetString("de_DE", Culture); } }
        internal static string en_US { get { return ResourceManager.GetString("en_US", Culture); } }
    }
}
