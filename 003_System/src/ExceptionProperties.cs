/*
 * Carries the exception message of a log element as an XML element; ToString prints it
 * tab-indented, showing a null message as empty text.
 */
using System.Linq;
using System.Xml.Serialization;

namespace System
{
    [Serializable]
    public class ExceptionProperties
    {
        // Publics
        [XmlElement(ElementName = "Message")]
        public string Message { get; set; }

        // Overrides
        public override string ToString() => "\n\t\t" + string.Join("\n\t\t", GetType().GetProperties().
            Select(property => property.Name + ": " + property.GetValue(this, null)?.ToString()));
    }
}
