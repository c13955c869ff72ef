/*
 * Names each status byte of an archive entry. The values fall in bands: 1 to 13 for OK entries, 32
 * to 38 for interpolated ones, 64 to 70 for errors, and 255 as a catch-all.
 */
namespace TalriTra
{
  /// <summary>
  /// Status-Byte eines Archiveintrags (FTools.Get_HDBEntryStatus, GetStatusStr). Werte unter 64 gelten
  /// als OK (FTools.HDBEntry_Status_OK), Fehler ab 64; interpolierte Werte sind OK und liegen 32 unter
  /// dem jeweiligen Fehler.
  /// </summary>
  public enum HDBEntry_Status
  {
    /// <summary>
    /// Values 1 to 7 mark entry counts in doubling steps, more than 2^(n-1) for value n; for
    /// example, 3 means more than 4 entries.
    /// </summary>
    OK_more_than_1_Entries = 1,
    OK_more_than_2_Entries = 2,
    OK_more_than_4_Entries = 3,
    OK_more_than_8_Entries = 4,
    OK_more_than_16_Entries = 5,
    OK_more_than_32_Entries = 6,
    OK_more_than_64_Entries = 7,
    OK_more_than_128_Entries_or_Counter = 8,
    OK_NegCounterSkip_detected = 9,
    OK_PosCounterSkip_detected = 10,
    OK_Value_changed_manually = 11,
    OK_Value_inserted_manually = 12,
    OK_Interpolated_Value_inserted_automatically = 13,

    /// <summary>
    /// Each value here plus 32 gives the ERR member of the same cause; for example, 34 pairs with
    /// ERR_Value_not_yet_available at 66.
    /// </summary>
    INTERPOLATED_Device_not_reachable = 32,
    INTERPOLATED_Address_does_not_Exist = 33,
    INTERPOLATED_Value_not_yet_available = 34,
    INTERPOLATED_Value_can_not_be_calculated = 35,
    INTERPOLATED_Data_point_does_not_exist = 36,
    INTERPOLATED_Invalid_Float_Value = 37,
    INTERPOLATED_Mbus_CodeF_Invalid = 38,

    ERR_ERR_Device_not_reachable = 64,
    ERR_Address_does_not_Exist = 65,
    ERR_Value_not_yet_available = 66,
    ERR_Value_can_not_be_calculated = 67,
    ERR_Data_point_does_not_exist = 68,
    ERR_Invalid_Float_Value = 69,
    ERR_Mbus_CodeF_Invalid = 70,

    /// <summary>
    /// Lies outside every band, and at 64 or above it counts as an error.
    /// </summary>
    ERR_STATUS_NOT_DEFINED = 255
  }
}
