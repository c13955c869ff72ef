/*
 * Holds the target power values, their unit and the visibility of four profiles for binding, and
 * raises PropertyChanged on every set, even when the value is unchanged. Read takes the unit and
 * the profile-used flags from RW.Config.BasicSettings, then asks RW for the current target values
 * and copies in those that have a value. Write packs the values of used profiles into a
 * four-element array and hands it to RW. RW must be assigned before either call, since both
 * dereference it and its Config without a check.
 */
using System.Windows;

using EMMC_Controls;

namespace EMMC_Controls.MonitorAktuelleMesswerte
{
    class EditData : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned from outside; Read and Write both read Config.BasicSettings through it.
        /// </summary>
        internal EMMC_ReadWrite RW;

        private Visibility profil1Visible;
        /// <summary>
        /// Read sets each profile's visibility to Visible when that profile is used and to
        /// Collapsed otherwise.
        /// </summary>
        public Visibility Profil1Visible
        {
            get { return this.profil1Visible; }
            set
            {
                this.profil1Visible = value;
                this.Changed("Profil1Visible");
            }
        }

        private Visibility profil2Visible;
        public Visibility Profil2Visible
        {
            get { return this.profil2Visible; }
            set
            {
                this.profil2Visible = value;
                this.Changed("Profil2Visible");
            }
        }


        private Visibility profil3Visible;
        public Visibility Profil3Visible
        {
            get { return this.profil3Visible; }
            set
            {
                this.profil3Visible = value;
                this.Changed("Profil3Visible");
            }
        }


        private Visibility profil4Visible;
        public Visibility Profil4Visible
        {
            get { return this.profil4Visible; }
            set
            {
                this.profil4Visible = value;
                this.Changed("Profil4Visible");
            }
        }


        private string einheit;
        public string Einheit
        {
            get 
            {

                return this.einheit; 
            }
            set
            {
                this.einheit = value;
                this.Changed("Einheit");
            }
        }

        private double pSoll1;
        public double PSoll1
        {
            get { return this.pSoll1; }
            set
            {
                this.pSoll1 = value;
                this.Changed("PSoll1");
            }
        }

        private double pSoll2;
        public double PSoll2
        {
            get { return this.pSoll2; }
            set
            {
                this.pSoll2 = value;
                this.Changed("PSoll2");
            }
        }


        private double pSoll3;
        public double PSoll3
        {
            get { return this.pSoll3; }
            set
            {
                this.pSoll3 = value;
                this.Changed("PSoll3");
            }
        }


        private double pSoll4;
        public double PSoll4
        {
            get { return this.pSoll4; }
            set
            {
                this.pSoll4 = value;
                this.Changed("PSoll4");
            }
        }


        /// <summary>
        /// Unit and visibility are set before the read request, so they refresh even when the
        /// request fails; the status comes back to the caller unchanged.
        /// </summary>
        public SWCOM.AuftragsStatus Read()
        {
            this.Einheit = RW.Config.BasicSettings.UnitPower;
            this.Profil1Visible = RW.Config.BasicSettings.Profile1Used ? Visibility.Visible : Visibility.Collapsed;
            this.Profil2Visible = RW.Config.BasicSettings.Profile2Used ? Visibility.Visible : Visibility.Collapsed;
            this.Profil3Visible = RW.Config.BasicSettings.Profile3Used ? Visibility.Visible : Visibility.Collapsed;
            this.Profil4Visible = RW.Config.BasicSettings.Profile4Used ? Visibility.Visible : Visibility.Collapsed;

            double?[] p;
            SWCOM.AuftragsStatus stat = RW.ReadAktuelleSollleistungen(out p);
            // Only statuses ordered at or after Fertig in the enum count as having delivered data;
            // p is indexed 0 to 3, so it must hold at least four entries.
            if (stat >= SWCOM.AuftragsStatus.Fertig)
            {
                // A null entry leaves the earlier PSoll value in place rather than clearing it.
                if (p[0].HasValue)
                {
                    this.PSoll1 = p[0].Value;
                }
                if (p[1].HasValue)
                {
                    this.PSoll2 = p[1].Value;
                }
                if (p[2].HasValue)
                {
                    this.PSoll3 = p[2].Value;
                }
                if (p[3].HasValue)
                {
                    this.PSoll4 = p[3].Value;
                }
            }

            return stat;      
        }


        /// <summary>
        /// An unused profile sends 0, not its PSoll value, because a new double array starts
        /// zeroed; for example, with Profile2Used false and PSoll2 = 50, p[1] is still 0.
        /// </summary>
        public SWCOM.AuftragsStatus Write()
        {
            double[] p = new double[4];

            if (RW.Config.BasicSettings.Profile1Used) p[0] = this.PSoll1;
            if (RW.Config.BasicSettings.Profile2Used) p[1] = this.PSoll2;
            if (RW.Config.BasicSettings.Profile3Used) p[2] = this.PSoll3;
            if (RW.Config.BasicSettings.Profile4Used) p[3] = this.PSoll4;

            return RW.WriteAktuelleSollleistungen(p);
        }


        #region INotifyPropertyChanged Member
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The name passed must match a property name exactly, or listeners see a change for a
        /// property that does not exist.
        /// </summary>
        protected void Changed(string PropertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this,
                    new System.ComponentModel.PropertyChangedEventArgs(PropertyName));
            }
        }

        #endregion

    }
}
