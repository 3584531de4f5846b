using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// Objects to and from the XML the data files hold.
    /// </summary>
    public static class XmlFileHelper {
        /// <summary>
        /// The XML without a declaration, so the text reads back whatever encoding it is saved in.
        /// </summary>
        public static string GetXml<T>(T value) {
            var sb = new StringBuilder();
            using (var writer = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true })) {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
            }
            return sb.ToString();
        }

        public static T Read<T>(Stream stream) {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}
