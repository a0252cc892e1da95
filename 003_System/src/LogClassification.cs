using System.ComponentModel;

namespace System
{
    /// <summary>
    /// Enum "LogClassification" definiert die Klassifizierungsmöglichkeiten
    /// </summary>
    public enum LogClassification
    {
        /// <summary>
        /// Keine Klassifizierung
        /// </summary>
        [Description("Keine")]
        None = 1,

        /// <summary>
        /// Informationelle Nachricht
        /// </summary>
        [Description("Info")]
        Info = 2,

        /// <summary>
        /// Nachricht des Erfolges
        /// </summary>
        [Description("Erfolgreich")]
        Success = 3,

        /// <summary>
        /// Warnung
        /// </summary>
        [Description("Warnung")]
        Warning = 4,
        
        /// <summary>
        /// Geringer Fehler
        /// </summary>
        [Description("Geringer Fehler")]
        LowError = 5,

        /// <summary>
        /// Mittlerer Fehler
        /// </summary>
        [Description("Mittlerer Fehler")]
        MediumError = 6,

        /// <summary>
        /// Kritischer Fehler
        /// </summary>
        [Description("Kritischer Fehler")]
        CriticalError = 7,

        /// <summary>
        /// Programmabsturz
        /// </summary>
        [Description("Programmabsturz")]
        Crash = 8,

        /// <summary>
        /// Unbehandeltes Ereignis
        /// </summary>
        [Description("Unbehandelt")]
        Unhandled = 9
    }
}
