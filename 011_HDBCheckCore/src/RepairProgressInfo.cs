namespace HDB_Check.Core;

/// <summary>
/// Fortschrittsmeldung eines laufenden Repairs.
/// </summary>
/// <param name="Percent">Gesamtfortschritt des laufenden Repairs in Prozent.</param>
/// <param name="Remaining">Geschätzte Restzeit; null falls unbekannt.</param>
public sealed record RepairProgressInfo(int Percent, TimeSpan? Remaining);
