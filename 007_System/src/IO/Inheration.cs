using System.ComponentModel;
using System.DirectoryServices.AccountManagement;
using System.Management;
using System.Security.AccessControl;

namespace System.IO
{
    /// <summary>
    ///     Gibt den Zustand der Vererbungseinstellungen an. 
    /// </summary>
    public enum Inheration
    {
        /// <summary>
        /// Nein is 0, the enum default, so an unset value reads as not inherited.
        /// </summary>
        [Description("Keine")]
        Nein = 0x00,
        [Description("Geerbt von übegeordneten Objekten")]
        Ja = 0x01,
    }
}
