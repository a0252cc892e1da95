/*
 * One log entry, holding its time, message, user, machine, class and exception as XML elements,
 * with German captions in the Description attributes.
 */
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace System
{
    public class LogElement
    {
        // Publics
        [XmlElement(ElementName = "ID")]
        [Description("ID")]
        public int ID { get; set; }

        /// <summary>
        /// Created up front so a new element already has a CreationTime to fill; the other nested
        /// objects start null and print empty in ToString.
        /// </summary>
        [XmlElement(ElementName = "CreationTime")]
        [Description("Zeit")]
        public CreationTime CreationTime { get; set; } = new CreationTime();

        /// <summary>
        /// The property is named Massage but serializes under the Message element name.
        /// </summary>
        [XmlElement(ElementName = "Message")]
        [Description("Ereignis")]
        public string Massage { get; set; }

        [XmlElement(ElementName = "User")]
        [Description("Benutzer")]
        public User User { get; set; }

        [XmlElement(ElementName = "SystemName")]
        [Description("Computer")]
        public string SystemName { get; set; }

        [XmlElement(ElementName = "Class")]
        [Description("Klasse")]
        public LogClass Class { get; set; }

        [XmlElement(ElementName = "Exception")]
        [Description("Ausnahme")]
        public ExceptionProperties Exception { get; set; }


        // Overrides
        public override string ToString() => string.Join("\n\t", GetType().GetProperties().
            Select(property => property.Name + ": " + property.GetValue(this, null)?.ToString()));
    }
}
