using System.IO;
using System.Xml.Serialization;

namespace VSS_Setup
{
    /// <summary>
    /// Reads and writes one object as an XML file with XmlSerializer.
    /// </summary>
    public static class ObjectXMLSerializer<T> where T : class
    {
        public static T Load(string file)
        {
            using (StreamReader reader = new StreamReader(file))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        public static void Save(T obj, string file)
        {
            using (StreamWriter writer = new StreamWriter(file))
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
        }
    }
}
