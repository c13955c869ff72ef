namespace MesswertAnzeige
{
    /// <summary>How a value is shown: normal, as a warning, as an error, or as a switching state.</summary>
    public enum ValueDisplayMode
    {
        Normal,
        Yellow,
        Red,
        Ein,
        Aus,
        LimitViolation,
        ImportantWarning
    }
}
