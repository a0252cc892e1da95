/*
 * Represents a whole log, the assembly name and its list of log elements, serialized to XML with
 * the elements inside an Elements array.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace System
{
    [Serializable]
    public class Log
    {
        // Publics
        [XmlElement(ElementName = "Assembly")]
        [Description("Assembly der ausführenden Loggerbibliothek")]
        public string Assembly { get; set; }

        [XmlArray(ElementName = "Elements")]
        [Description("Auflistung der LogElemente")]
        public List<LogElement> Elements { get; set; } = new List<LogElement>();

        // Overrides
        public override string ToString() => string.Join("\n", GetType().GetProperties().Select(prop =>
        {
            // A List<LogElement> value is expanded to each element's own ToString, one per line;
            // other values, including a null list, print as they are.
            object value = prop.GetValue(this, null)?.GetType() == typeof(List<LogElement>) ? "\n\t" +
                 string.Join("\n", ((List<LogElement>)prop.GetValue(this, null)).Select(evt => evt.ToString())) : prop.GetValue(this, null);
            return prop.Name + ": " + value;
        }));


    }
}
