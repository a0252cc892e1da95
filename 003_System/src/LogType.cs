namespace System
{
    /// <summary>
    /// Enum "LogType" definiert die Ausgabemöglichkeiten
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// No values are set, so these count from zero: Log 0, Element 1, ClearElements 2.
        /// </summary>
        Log,
        Element,
        ClearElements
    }
}
