namespace HDB_Check.Core;

/// <summary>
/// Fortschrittsmeldung eines laufenden Checks.
/// </summary>
/// <param name="Percent">Fortschritt des laufenden Checks in Prozent.</param>
/// <param name="Remaining">Geschätzte Restzeit; null falls unbekannt.</param>
public sealed record CheckProgressInfo(int Percent, TimeSpan? Remaining);
