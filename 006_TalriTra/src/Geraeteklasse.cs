namespace TalriTra
{
  /// <summary>
  /// Geräteklasse eines Geräts. Bis Typnummer 999 ist der Wert die auf ein Vielfaches von 25
  /// abgerundete Typnummer (FTools.GetGeräteKlasseFromTypNr), darüber die erste Typnummer des Bereichs.
  /// Der Name geht in Dateinamen ein (FTools.GetConfigFilename).
  /// </summary>
  public enum Geräteklasse
  {
    UNDEFINED = 0,
    EML = 100,
    EMD = 200,
    EMR = 300,
    EMA = 400,
    EPQ = 450,
    EMF = 500,
    EAM = 550,
    EMT = 700,
    EPX = 800,
    EMX = 825,
    PLMASTER = 1000,
    MBUS = 2000,
    MODBUS = 2500,
    MODBUSTCP = 2750,
    EMPQ2100 = 3000,
    EMPQ2200 = 3025,
    EMPQ2500 = 3050,
    EMPQ3000 = 3075,
    EIB = 4000
  }
}
