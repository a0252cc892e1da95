/*
 * Stores when a log element was created, once as free text and once as a DateTime, both written as
 * XML elements; ToString prints every public property on its own tab-indented line.
 */
using System.Linq;
using System.Xml.Serialization;

namespace System
{
    [Serializable]
    public class CreationTime
    {
        //Publics
        [XmlElement(ElementName = "Created", Type = typeof(string))]
        public string Created { get; set; }

        [XmlElement(ElementName = "DateTimeFormat", Type = typeof(DateTime))]
        public DateTime DateTimeFormat { get; set; }

        // Overrides
        public override string ToString() => "\n\t\t" + string.Join("\n\t\t", GetType().GetProperties().
            Select(property => property.Name + ": " + property.GetValue(this, null)?.ToString()));
    }
}
