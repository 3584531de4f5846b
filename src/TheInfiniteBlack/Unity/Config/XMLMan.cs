using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Unity.Config {
    /// <summary>
    /// Objects to XML text, as the library's data files hold them.
    /// </summary>
    public static class XMLMan {
        public static string Serialize<T>(T value) {
            return XmlFileHelper.GetXml(value);
        }
    }
}
