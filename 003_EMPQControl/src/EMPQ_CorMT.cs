/*
 * Wraps five settings enums, storage mode, THD acquire mode, voltage harmonics source, power
 * maximum source and device culture, in small holder classes whose ToString returns a display
 * text. Each holder is built with one enum value, and its ToString looks up the matching
 * ConfigAllgemeineEinstellungenRes string. Any value its switch does not handle yields an empty
 * string.
 */
using GM_Tools;

namespace EMPQ_Control
{
    /// <summary>
    /// Holds one StorageMode, settable after construction, and turns it into a display text.
    /// </summary>
    internal class StorageModeEntry
    {
        public StorageMode StorageMode { get; set; }

        public StorageModeEntry(StorageMode StorageMode)
        {
            this.StorageMode = StorageMode;
        }

        /// <summary>
        /// The text is looked up again on every call, so changing StorageMode after construction
        /// changes what the next call returns.
        /// </summary>
        public override string ToString()
        {
            switch (StorageMode)
            {
                case StorageMode.Circular:
                    return ConfigAllgemeineEinstellungenRes.StorageModeCircular;
                case StorageMode.Linear:
                    return ConfigAllgemeineEinstellungenRes.StorageModeLinear;
            }

            // Reached for any value the switch does not name, such as an integer cast to
            // StorageMode, so the caller gets "" instead of an exception.
            return string.Empty;
        }
    }

    /// <summary>
    /// Same pattern for THD_AquireMode, mapping Fundamental, Effective and Absolute to their
    /// resource texts.
    /// </summary>
    internal class THD_AquireModeEntry
    {
        public THD_AquireMode THD_AquireMode { get; set; }

        public THD_AquireModeEntry(THD_AquireMode THD_AquireMode)
        {
            this.THD_AquireMode = THD_AquireMode;
        }

        public override string ToString()
        {
            switch (THD_AquireMode)
            {
                case THD_AquireMode.Fundamental:
                    return ConfigAllgemeineEinstellungenRes.THD_AquireModeFundamental;
                case THD_AquireMode.Effective:
                    return ConfigAllgemeineEinstellungenRes.THD_AquireModeEffective;
                case THD_AquireMode.Absolute:
                    return ConfigAllgemeineEinstellungenRes.THD_AquireModeAbsolute;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Same pattern for VoltageHarmonics_Source, mapping Ph_Ph and Ph_N.
    /// </summary>
    internal class VoltageHarmonics_SourceEntry
    {
        public VoltageHarmonics_Source VoltageHarmonics_Source { get; set; }

        public VoltageHarmonics_SourceEntry(VoltageHarmonics_Source VoltageHarmonics_Source)
        {
            this.VoltageHarmonics_Source = VoltageHarmonics_Source;
        }

        public override string ToString()
        {
            switch (VoltageHarmonics_Source)
            {
                case VoltageHarmonics_Source.Ph_Ph:
                    return ConfigAllgemeineEinstellungenRes.VoltageHarmonics_Source_Ph_Ph;
                case VoltageHarmonics_Source.Ph_N:
                    return ConfigAllgemeineEinstellungenRes.VoltageHarmonics_Source_Ph_N;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Same pattern for PowerMaximumSource, mapping the floating and cyclic acquired energy
    /// choices.
    /// </summary>
    internal class PowerMaximumSourceEntry
    {
        public PowerMaximumSource PowerMaximumSource { get; set; }

        public PowerMaximumSourceEntry(PowerMaximumSource PowerMaximumSource)
        {
            this.PowerMaximumSource = PowerMaximumSource;
        }

        public override string ToString()
        {
            switch (PowerMaximumSource)
            {
                case PowerMaximumSource.FloatingAquiredEnergy:
                    return ConfigAllgemeineEinstellungenRes.PowerMaximumSourceFloatingAquiredEnergy;
                case PowerMaximumSource.CyclicAquiredEnergy:
                    return ConfigAllgemeineEinstellungenRes.PowerMaximumSourceCyclicAquiredEnergy;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Same pattern for EMPQ_Culture, mapping de_DE and en_US to their resource texts.
    /// </summary>
    internal class EMPQ_CultureEntry
    {
        public EMPQ_Culture EMPQ_Culture { get; set; }

        public EMPQ_CultureEntry(EMPQ_Culture EMPQ_Culture)
        {
            this.EMPQ_Culture = EMPQ_Culture;
        }

        public override string ToString()
        {
            switch (EMPQ_Culture)
            {
                case EMPQ_Culture.de_DE:
                    return ConfigAllgemeineEinstellungenRes.de_DE;
                case EMPQ_Culture.en_US:
                    return ConfigAllgemeineEinstellungenRes.en_US;
            }

            // As in the other holders, an unhandled culture value gives an empty text.
            return string.Empty;
        }
    }
}
