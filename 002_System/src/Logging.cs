using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Serialization;

namespace System
{
    public class Logging
    {
        /// <summary>
        /// True once the whole log has been handed to the viewer during its current run. It is
        /// reset whenever no viewer process is found, so a restarted viewer receives the full log
        /// again.
        /// </summary>
        bool previousloaded = false;

        string fileextension = ".logging";

        /// <summary>
        /// Compared against process names without extension. Any process with this name counts as a
        /// running viewer.
        /// </summary>
        string uiprocessname = "LoggingUI";

        Assembly currentassembly = Assembly.GetEntryAssembly();
        NetStreamPipe netstreampipe = new NetStreamPipe();

        /// <summary>
        /// Holds the entries read from the file plus this session's entries. This is the list
        /// written to disk.
        /// </summary>
        Log previouslog = null;

        #region Properties
        /// <summary>
        /// Holds only the entries written by this instance since it was created.
        /// </summary>
        Log _log = null;
        /// <summary>
        /// Ruft die Protokolldatei ab oder legt sie fest, die über die Protokollierung angesteuert wird
        /// </summary>
        [Description("Die Protokolldatei die über die Protokollierung angesteuert wird")]
        public Log Log
        {
            get { return _log; }
            set { _log = value; }
        }

        bool _memorylogging = false;
        /// <summary>
        /// Schreibt die Protokollierung nur in den Arbeitsspeicher, so lange die ausführende App läuft
        /// </summary>
        [DefaultValue(false)]
        [Description("Schreibt die Protokollierung nur in den Arbeitsspeicher, so lange die ausführende App läuft")]
        public bool MemoryLoggging
        {
            get { return _memorylogging; }
            set
            {
                _memorylogging = value;
                // Switching to file logging creates the file at once if it is missing.
                GetMemoryLogging();
            }
        }

        bool _loadpreviouslog = true;
        /// <summary>
        /// Ruft ab, ob das vorhandene Protokoll ausgelesen wird
        /// </summary>
        [DefaultValue(true)]
        [Description("Ließt das vorhandene Protokoll aus")]
        public bool LoadPreviousLog
        {
            get { return _loadpreviouslog; }
            private set
            {
                _loadpreviouslog = value;
                // Clearing the flag makes the following GetPreviousLog send the chosen log to a
                // running viewer again.
                if (_loadpreviouslog)
                    previousloaded = false;
                GetPreviousLog();
            }
        }

        int _maxelements = 1000;
        /// <summary>
        /// Ruft die maximale Anzahl der Protokollierungseinträge ab oder legt sie fest.
        /// </summary>
        [Description("Bestimmt die maximale Anzahl der Protokollierungseinträge")]
        [DefaultValue(1000)]
        public int MaxElements
        {
            get { return _maxelements; }
            set { _maxelements = value; }
        }

        string _filepath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        /// <summary>
        /// Ruft den Speicherort der Ereignisdatei ab oder legt sie fest
        /// </summary>
        [Description("Legt den Speicherort der Ereignisdatei fest")]
        [DefaultValue("")]
        public string FilePath
        {
            get { return _filepath; }
            set { _filepath = value; }
        }

        string _filename = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
        /// <summary>
        /// Ruft den Dateinamen der Protokolldatei ab oder legt ihn fest
        /// </summary>
        [Description("Legt den Dateinamen der Protokolldatei fest")]
        [DefaultValue("")]
        public string FileName
        {
            // Any extension is replaced, e.g. "app.exe" is stored as "app" and returned as
            // "app.logging".
            get { return Path.GetFileNameWithoutExtension(_filename) + fileextension; }
            set { _filename = Path.GetFileNameWithoutExtension(value); }
        }

        /// <summary>
        /// Ruft den kompletten Pfad ab
        /// </summary>
        [Description("Gibt den kompletten Dateipfad aus")]
        [DefaultValue("")]
        public string FullFileName { get { return Path.Combine(FilePath, FileName); } }

        bool _autohandledexception = true;
        /// <summary>
        /// Ruft ab ob nicht aufgefangende Anwendungsausnahmen abgefangen werden, oder legt fest ob sie abgefangen werden
        /// </summary>
        [DefaultValue(true)]
        [Description("Bestimmt, ob unbehandelte Fehler (also Fehler die außerhalb einer Try-Catch-Anweisung stattfinden) ebenfalls vom Logger abgefangen werden sollen")]
        public bool AutoHandledException
        {
            get
            { return _autohandledexception; }
            set
            {
                _autohandledexception = value;

                // Handlers are attached or detached only through this setter, which the
                // constructors call with the field's initial true. Detaching first keeps a
                // repeated true from attaching them twice.
                Application.ThreadException -= Application_ThreadException;
                AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
                if (_autohandledexception)
                {
                    Application.ThreadException += Application_ThreadException;
                    AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                }
            }
        }

        /// <summary>
        /// Ruft ab, ob die Logging-Anwendung ausgeführt wird
        /// </summary>
        public bool IsUIRunning { get { return Process.GetProcessesByName(uiprocessname).Length != 0; } }
        #endregion

        #region Constructors
        /// <summary>
        /// Erstellt eine Instanz der Protokollierung die mit dem Dateipfad der ausführenden Anwendung und den Dateinamen der ausführenden Anwendung
        /// Es wird ein Protokoll angelegt und die Standardeigenschaften zugewiesen.
        /// </summary>
        public Logging()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Erstellt eine Instanz der Protokollierung die aus dem Dateinamen und des Dateipfad der ausführenden Anwendung besteht
        /// Es wird ein Protokoll angelegt und die Standardeigenschaften zugewiesen.
        /// </summary>
        /// <param name="filename">Der zu erstellende Dateiname</param>
        public Logging(string filename)
        {
            // Must be assigned before InitializeComponent, because EmptyLog builds the log name
            // from _filename.
            _filename = filename;
            InitializeComponent();
        }

        /// <summary>
        /// Erstellt eine Instanz der Protokollierung die aus dem Dateinamen und den Dateipfad besteht
        /// Es wird ein Protokoll angelegt und die Standardeigenschaften zugewiesen.
        /// </summary>
        /// <param name="filename">Der zu erstellende Dateiname</param>
        /// <param name="filepath">Der zu erstellende Dateipfad</param>
        public Logging(string filename, string filepath)
        {
            _filename = filename;
            _filepath = filepath;
            InitializeComponent();
        }

        /// <summary>
        /// Erstellt eine Instanz der Protokollierung die mit dem Dateipfad der ausführenden Anwendung und den Dateinamen der ausführenden Anwendung besteht
        /// Es wird ein Protokoll angelegt und die Standardeigenschaften zugewiesen.
        /// </summary>
        /// <param name="loadprevious">Ob das vorhandene Protokoll geladen werden soll</param>
        public Logging(bool loadprevious)
        {
            _loadpreviouslog = loadprevious;
            InitializeComponent();
        }

        /// <summary>
        /// Erstellt eine Instanz der Protokollierung die mit dem Dateipfad der ausführenden Anwendung und den Dateinamen der ausführenden Anwendung besteht
        /// Es wird ein Protokoll angelegt und die Standardeigenschaften zugewiesen.
        /// </summary>
        /// <param name="loadprevious">Ob das vorhandene Protokoll geladen werden soll</param>
        /// <param name="memorylogging">Ob der Log nur in den Arbeitsspeicher geschrieben und nicht in eine Datei gespeichert wird</param>
        public Logging(bool loadprevious, bool memorylogging)
        {

            _loadpreviouslog = loadprevious;
            _memorylogging = memorylogging;
            InitializeComponent();
        }

        /// <summary>
        /// Komponentenerstellung
        /// </summary>
        private void InitializeComponent()
        {
            _log = EmptyLog();
            previouslog = EmptyLog();

            previousloaded = false;
            AutoHandledException = _autohandledexception;
            GetMemoryLogging();
            GetPreviousLog();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Erstellt die Speicherdatei mit dem Protokoll, sofern sie noch nicht existiert.
        /// </summary>
        private void GetMemoryLogging()
        {
            // An existing file is never overwritten here. Only a missing one is created, holding
            // the empty log.
            if (!_memorylogging && !File.Exists(FullFileName))
                Serialization.Xml.SerializeToFile(FullFileName, _log);
        }

        /// <summary>
        /// Ruft das Protokoll der Logging-Datei ab und weist ihn zu
        /// </summary>
        private void GetPreviousLog()
        {
            #region Zunächst wird nachgesehen ob UI überhaupt läuft, nein? --> previousloaded auf false
            // Without a viewer nothing can have been handed over, so the next start of the viewer
            // triggers a full send.
            if (!IsUIRunning)
                previousloaded = false;
            #endregion

            #region Nun stellt sich die Frage, gibt es bereits ein Protokoll --> Auslesen
            // While the log has not been handed over, previouslog is reloaded from the file on
            // every call. This picks up changes made on disk.
            if (File.Exists(FullFileName) && !previousloaded)
            {
                previouslog = Serialization.Xml.DeserializeFromFile<Log>(FullFileName);
            }
            #endregion

            #region Läuft die UI und wurde das Protokoll noch nicht übergeben, dann Streampipe
            if (IsUIRunning && !previousloaded)
            {
                // With LoadPreviousLog off, the viewer only gets this session's entries, not those
                // from the file.
                if (!_loadpreviouslog)
                    netstreampipe.Send(currentassembly.GetName().Name + " - " + _filename, LogType.Log, Encoding.UTF8.GetString(_log.GetObject<Log>()), FullFileName);
                else
                    netstreampipe.Send(currentassembly.GetName().Name + " - " + _filename, LogType.Log, Encoding.UTF8.GetString(previouslog.GetObject<Log>()), FullFileName);

                // Ensures the full log goes to the viewer once per viewer run; later calls send
                // single elements only.
                previousloaded = true;
            }
            #endregion
        }

        /// <summary>
        /// Schreibt eine Mitteilung in die Ereignisprotokolldatei
        /// </summary>
        /// <param name="message">Die Mitteilung die hinterlassen werden soll</param>
        /// <param name="classification">Die Wertung als Ereignisklasse</param>
        /// <param name="ex">Die aufgetretene Ausnahme</param>
        public void Write(string message, LogClassification classification, Exception ex)
        {
            // When the file has been deleted during file logging, both lists are emptied. IDs then
            // restart at 1 and the recreated file holds only new entries.
            if (!_memorylogging && !File.Exists(FullFileName))
            {
                _log.Elements.Clear();
                previouslog.Elements.Clear();
            }

            // Next ID is the highest in this session's log plus one, otherwise the highest in the
            // loaded log plus one, otherwise 1. E.g. session IDs 3 and 7 give 8; empty session and
            // file maximum 12 give 13.
            int id = _log.Elements.Count != 0 && _log.Elements != null ? _log.Elements.Max(evt => evt.ID) + 1 : previouslog.Elements.Count != 0 && previouslog.Elements != null ? previouslog.Elements.Max(evt => evt.ID) + 1 : 1;

            // Runs before the new element is sent, so a newly started viewer receives the full log
            // before the single NewElement message.
            GetPreviousLog();

            LogElement element = new LogElement
            {
                ID = id,
                Massage = message,
                Class = new LogClass
                {
                    DataID = (int)classification,
                    DataName = classification.GetDescription()
                },
                CreationTime = new CreationTime
                {
                    Created = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    DateTimeFormat = DateTime.Now
                },

                SystemName = Environment.MachineName,
                User = new User
                {
                    SID = WindowsIdentity.GetCurrent().User.Value,
                    Domain = Environment.UserDomainName,
                    UserName = Environment.UserName,
                    DisplayName = UserPrincipal.Current.DisplayName,
                    Mail = UserPrincipal.Current.EmailAddress
                },

                Exception = ex != null ? new ExceptionProperties {
                    Message = ex.ToString()
                } : null 
            };

            // Drops the oldest entry before adding, so with 1000 entries and a cap of 1000 the
            // count stays at 1000. Only one entry is removed per call.
            if (_log.Elements.Count >= _maxelements)
                _log.Elements.RemoveAt(0);

            if (previouslog.Elements.Count >= _maxelements)
                previouslog.Elements.RemoveAt(0);

            _log.Elements.Add(element);

            if (!previouslog.Elements.Contains(element))
                previouslog.Elements.Add(element);

            // The file receives previouslog, so it keeps entries from earlier runs alongside this
            // session's.
            if (!_memorylogging)
                Serialization.Xml.SerializeToFile(FullFileName, previouslog);

            if (IsUIRunning)
                netstreampipe.Send(currentassembly.GetName().Name + " - " + _filename, LogType.Element, Encoding.UTF8.GetString(element.GetObject<LogElement>()), FullFileName);
        }

        /// <summary>
        /// Schreibt eine Mittleilung in die Ereignisprotokolldatei
        /// </summary>
        /// <param name="message">Die Mitteilung die hinterlassen werden soll</param>
        /// <param name="classification">Die Ereignisklasse die zugewiesen werden soll</param>
        public void Write(string message, LogClassification classification)
        {
            Write(message, classification, null);
        }

        /// <summary>
        /// Startet das Überwachungsfenster, sofern es noch nicht ausgeführt wird
        /// </summary>
        /// <param name="eventlogpath">Der Pfad der Überwachungsanwendung</param>
        /// <param name="args">Die Startargumente</param>
        public void StartLoggingUI(string eventlogpath, string args)
        {
            if (!IsUIRunning)
            {
                Process.Start(eventlogpath, args);
            }
        }

        /// <summary>
        /// Legt fest, ob unerwartete Anwendungsabstürze ebenfalls abgefangen werden
        /// </summary>
        /// <param name="value">Der Booleanwert, der übergeben werden soll</param>
        public void SetAutoHandleException(bool value)
        {
            AutoHandledException = value;
        }
        #endregion

        #region Eventhandler
        /// <summary>
        /// Ruft Unbehandelte Ausnahmen ab, hinterlässt auch ggf. den Fehler
        /// </summary>
        /// <param name="sender">Das Objekt das die Methode aufruft</param>
        /// <param name="e">Die Event-Argumente</param>
        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Frame 0 of an exception's trace is the method where it was thrown.
            StackTrace st = new StackTrace(e.Exception, true);

            StackFrame frame = st.GetFrame(0);

            Write("Unerwarteter Fehler aufgetreten, Fehler in Methode: " + frame.GetMethod().Name, LogClassification.Unhandled, e.Exception);
        }

        /// <summary>
        /// Ruft Unbehandelte Ausnahmen ab, hinterlässt auch ggf. den Fehler
        /// </summary>
        /// <param name="sender">Das Objekt das die Methode aufruft</param>
        /// <param name="e">Die Event-Argumente</param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            StackTrace st = new StackTrace((Exception)e.ExceptionObject, true);

            StackFrame frame = st.GetFrame(0);
            Write("Unerwarteter Fehler aufgetreten, Fehler in Methode: " + frame.GetMethod().Name, LogClassification.Unhandled, (Exception)e.ExceptionObject);
        }

        #endregion

        #region Miscellaneous 

        /// <summary>
        /// Gibt ein Log mit den Standardwerten wieder
        /// </summary>
        /// <returns>relevanter Log mit Standardwerten (Name und Elemente)</returns>
        private Log EmptyLog()
        {
            return new Log()
            {
                Assembly = currentassembly.GetName().Name + " - " + _filename,
                Elements = new List<LogElement>()
            };
        }
        #endregion
    }
}
