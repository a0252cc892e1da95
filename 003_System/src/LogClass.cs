/*
 * Names the class a log element came from by numeric ID and name, written as ID and Name XML
 * elements; ToString prints both as tab-indented lines.
 */
using System.Linq;
using System.Xml.Serialization;

namespace System
{
    [Serializable]
    public class LogClass
    {
        // Publics
        [XmlElement(ElementName = "ID")]
        public int DataID { get; set; }

        [XmlElement(ElementName = "Name")]
        public string DataName { get; set; }


        // Overrides
        public override string ToString() => "\n\t\t" + string.Join("\n\t\t", GetType().GetProperties().
            Select(property => property.Name + ": " + property.GetValue(this, null)?.ToString()));
    }
}
