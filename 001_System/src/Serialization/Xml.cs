/*
 * Converts objects to and from XML with XmlSerializer, both in memory and in files. The two
 * GetObject overloads work in opposite directions: the extension on object returns XML bytes, and
 * the string overload parses XML back into T.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace System.Serialization
{
    public static class Xml
    {
        /// <summary>
        /// Serializes with a serializer built for T rather than for o's runtime type, so o must be
        /// a T.
        /// </summary>
        public static byte[] GetObject<T>(this object o)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream())
            {
                serializer.Serialize(ms, o);
                return ms.ToArray();
            }
        }

        public static T GetObject<T>(string datastream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (System.IO.StringReader reader = new StringReader(datastream))
                return (T)serializer.Deserialize(reader);
        }

        public static void SerializeToFile<T>(string xmlFilePath, T objectToSerialize)
        {
            using (StreamWriter writer = new StreamWriter(xmlFilePath))
            {
                XmlSerializerNamespaces xnamespaces = new XmlSerializerNamespaces();
                // An empty prefix and namespace stop the serializer from writing the default xsi
                // and xsd namespace declarations on the root element.
                xnamespaces.Add(string.Empty, string.Empty);
                XmlSerializer serializer = new XmlSerializer(objectToSerialize.GetType());
                serializer.Serialize(writer, objectToSerialize, xnamespaces);
            }
        }

        public static T DeserializeFromFile<T>(string xmlFilePath)
        {
            using (XmlReader reader = XmlReader.Create(xmlFilePath))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
