namespace TalriTra
{
  using Microsoft.Win32;

  public static class RegistryExtensions
  {
    public enum RegistryHiveType { X86, X64 }

    /// <summary>
    /// Öffnet den Basisschlüssel in der 32- bzw. 64-Bit-Ansicht der Registry.
    /// </summary>
    public static RegistryKey OpenBaseKey(this RegistryHive Hive, RegistryHiveType Typ)
    {
      return RegistryKey.OpenBaseKey(Hive, Typ == RegistryHiveType.X64 ? RegistryView.Registry64 : RegistryView.Registry32);
    }
  }
}
