/*
 * Pairs an IOState with a flag saying whether the row is an alarm, and turns the pair into the
 * display text taken from the ZustandDataGridControl_Res resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace EMMC_Controls
{
	#region public Class IOStateEntry

	public class IOStateEntry
	{
		public IOState IOState { get; set; }
		public bool IsAlarm { get; set; }

		public IOStateEntry(IOState IOState, bool IsAlarm)  {
			this.IOState = IOState;
			this.IsAlarm = IsAlarm;
		}

		/// <summary>
		/// The alarm flag changes the text only for EIN and AUS; the _EMT variants and the
		/// regulated states map to the same text whatever IsAlarm is, e.g. AUS_EMT with IsAlarm
		/// true still gives State_OFF.
		/// </summary>
		public override string ToString() {
			switch (this.IOState) {
				case IOState.EIN:
					if (IsAlarm)
						return Monitor_Zustandsanzeige.ZustandDataGridControl_Res.State_AlarmON;

					return Monitor_Zustandsanzeige.ZustandDataGridControl_Res.State_ON;
				case IOState.EIN_EMT:
					return Monitor_Zustandsanzeige.ZustandDataGridControl_Res.State_ON;
				case IOState.AUS:
					if (IsAlarm)
						return Monitor_Zustandsanzeige.ZustandDataGridControl_Res.State_AlarmOFF;

					return Monitor_Zustandsanzeige.ZustandDataGridControl_Res.State_OFF;
				case IOState.AUS_EMT:
					return Monitor_Zustandsanzeige.ZustandDataGridControl_Res.State_OFF;
				case IOState.REG_EIN:
					return Monitor_Zustandsanzeige.ZustandDataGridControl_Res.State_RegON;
				case IOState.REG_EIN_EMT:
					return Monitor_Zustandsanzeige.ZustandDataGridControl_Res.State_RegON;
				case IOState.REG_AUS:
					return Monitor_Zustandsanzeige.ZustandDataGridControl_Res.State_RegOFF;
				case IOState.REG_AUS_EMT:
					return Monitor_Zustandsanzeige.ZustandDataGridControl_Res.State_RegOFF;
				case IOState.ERROR:
					return Monitor_Zustandsanzeige.ZustandDataGridControl_Res.State_ERROR;
				case IOState.IODEVICE_ERROR:
					return Monitor_Zustandsanzeige.ZustandDataGridControl_Res.State_IODEVICE_ERROR;
				case IOState.UNKNOWN:
					return Monitor_Zustandsanzeige.ZustandDataGridControl_Res.State_UNKNOWN;
			}
			// Any IOState value not listed above yields an empty cell text.
			return string.Empty;
		}
	}

	#endregion
}
