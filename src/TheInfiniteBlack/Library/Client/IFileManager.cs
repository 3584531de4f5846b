using System.IO;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// Opens the client's data files by name.
    /// </summary>
    public interface IFileManager {
        FileStream Get(string fileName, FileMode mode);
    }
}
