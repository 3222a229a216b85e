/*
 * Converts an object of type T to XML text and back with an XmlSerializer built for T on each
 * call; the text it writes has no XML declaration.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace belsaza
{
    public class XMLMarshaller
    {
        public static String marshall<T>(T obj) where T : new()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // Without the declaration the text can sit inside a larger document, such as a SOAP
            // body.
            XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (StringWriter sw = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(sw, settings))
                {
                    serializer.Serialize(writer, obj);
                }
                // The writer is disposed first so its buffered output is flushed into sw before
                // the text is read.
                return sw.ToString();
            }
        }

        public static T unmarshall<T>(String xml) where T : new()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
