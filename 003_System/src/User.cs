/*
 * Describes the user behind a log element by SID, user name, domain, display name and mail
 * address, each written as its own XML element; ToString prints every property as a tab-indented
 * line, null ones as empty text.
 */
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace System
{
    /// <summary>
    /// All properties are plain strings with no checks, so any of them may be null or empty.
    /// </summary>
    [Serializable]
    public class User
    {
        // Publics
        [XmlElement(ElementName = "SID")]
        [Description("SID")]
        public string SID { get; set; }

        [XmlElement(ElementName = "UserName")]
        [Description("Benutzername")]
        public string UserName { get; set; }

        [XmlElement(ElementName = "Domain")]
        [Description("Domäne")]
        public string Domain { get; set; }

        [XmlElement(ElementName = "DisplayName")]
        [Description("Anzeigename")]
        public string DisplayName { get; set; }

        [XmlElement(ElementName = "Mail")]
        [Description("E-Mail")]
        public string Mail { get; set; }

        // Overrides
        public override string ToString() => "\n\t\t" + string.Join("\n\t\t", GetType().GetProperties().
            Select(property => property.Name + ": " + property.GetValue(this, null)?.ToString()));
    }
}
