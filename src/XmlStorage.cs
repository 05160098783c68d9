using System.IO;
using System.Xml.Serialization;

public static class XmlStorage
{

    /// <summary>
    /// Serializes with the runtime type of the object, so a derived instance is written with its
    /// own members. An existing file is overwritten.
    /// </summary>
    public static void SaveXml(string aFileName, object aObject)
    {
        XmlSerializer serializer = new XmlSerializer(aObject.GetType());
        using (StreamWriter writer = new StreamWriter(aFileName))
        {
            serializer.Serialize(writer, aObject);
        }
    }

    /// <summary>
    /// The file must contain XML produced for T; a mismatch throws InvalidOperationException from
    /// the serializer.
    /// </summary>
    public static T LoadXml<T>(string aFileName)
    {
        T deserializedObject = default(T);
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StreamReader reader = new StreamReader(aFileName))
        {
            deserializedObject = (T)serializer.Deserialize(reader);
        }
        return deserializedObject;
    }
}
