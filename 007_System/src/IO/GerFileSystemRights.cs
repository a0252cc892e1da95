/*
 * Flag set of file-system rights with German display texts; the values match FileSystemRights bit
 * for bit, and the larger members combine the single bits above them.
 */
using System.Security.AccessControl;
using System.ComponentModel;

namespace System.IO
{
    [Flags]
    public enum GerFileSystemRights
    {
        [Description("Ordner auflisten / Daten lesen")]
        ListDirectory = 0x1,
        [Description("Ordner auflisten / Daten lesen")]
        ReadData = 0x1,
        [Description("Dateien erstellen / Daten schreiben")]
        CreateFiles = 0x2,
        [Description("Dateien erstellen / Daten schreiben")]
        WriteData = 0x2,
        [Description("Ordner erstellen / Daten anhängen")]
        AppendData = 0x4,
        [Description("Ordner erstellen / Daten anhängen")]
        CreateDirectories = 0x4,
        [Description("Erweiterte Attribute lesen")]
        ReadExtendedAttributes = 0x8,
        [Description("Erweiterte Attribute schreiben")]
        WriteExtendedAttributes = 0x10,
        [Description("Ordner durchsuchen / Datei ausführen")]
        Traverse = 0x20,
        /// <summary>
        /// Shares 0x20 with Traverse but has another text, so a description looked up by value
        /// cannot tell which of the two applies.
        /// </summary>
        [Description("Ausführen")]
        ExecuteFile = 0x20,
        [Description("Unterordner und Dateien löschen")]
        DeleteSubdirectoriesAndFiles = 0x40,
        [Description("Attribute lesen")]
        ReadAttributes = 0x80,
        [Description("Attribute schreiben")]
        WriteAttributes = 0x100,
        /// <summary>
        /// 278 = 0x2 | 0x4 | 0x10 | 0x100.
        /// </summary>
        [Description("Schreiben")]
        Write = 278,
        [Description("Löschen")]
        Delete = 65536,
        [Description("Berechtigungen lesen")]
        ReadPermissions = 131072,
        /// <summary>
        /// 131241 = ReadPermissions (131072) plus 0x1 | 0x8 | 0x20 | 0x80; Read below is the same
        /// without 0x20.
        /// </summary>
        [Description("Lesen, Ausführen")]
        ReadAndExecute = 131241,
        /// <summary>
        /// Covers every bit from 0x1 to 0x100 except 0x40, plus Delete and ReadPermissions (447 +
        /// 65536 + 131072).
        /// </summary>
        [Description("Ändern")]
        Modify = 197055,
        [Description("Berechtigungen ändern")]
        ChangePermissions = 262144,
        [Description("Besitz übernehmen")]
        TakeOwnership = 524288,
        [Description("")]
        Synchronize = 1048576,
        [Description("Lesen")]
        Read = 131209,
        /// <summary>
        /// 2032127 = 0x1F01FF: all bits from 0x1 to 0x100 plus every right from Delete to
        /// Synchronize.
        /// </summary>
        [Description("Vollzugriff")]
        FullControl = 2032127,

    }
}
