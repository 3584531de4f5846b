/*
 * Opens purchase-history files under Unity's persistent data folder and makes sure the file exists
 * first. A missing file is created holding the XML of an empty PendingOrders, so a reader always
 * finds an order list to parse.
 */
using System.IO;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;

public class PurchaseHistoryFileManager : IFileManager
{
    public PurchaseHistoryFileManager()
    {
        dataPath = UnityEngine.Application.persistentDataPath;
    }

    public string dataPath { get; private set; }

    public FileStream Get(string fileName, FileMode mode)
    {
        string path = Path.Combine(dataPath, fileName);

        if (!File.Exists(path))
        {
            var orders = new PendingOrders();
            var contents = XmlFileHelper.GetXml<PendingOrders>(orders);

            using (var stream = File.Create(path))
            {
                using (var writer = new StreamWriter(stream))
                {
                    writer.Write(contents);
                    writer.Flush();
                }
            }
        }

        // The caller owns the returned stream and must dispose it.
        var fs = new FileStream(path, mode);

        return fs;
    }
}
