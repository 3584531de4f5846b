using System.IO;
using TheInfiniteBlack.Library.Client;
using UnityEngine.Purchasing;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Keeps paid store orders in the pending-orders file until they are handled; the file is read
    /// (and created empty) when the processor is made.
    /// </summary>
    public class PendingOrderProcessor : IPurchaseProcessor {
        private readonly IFileManager _files;
        private readonly string _fileName;

        public PendingOrderProcessor(IFileManager files, string fileName) {
            _files = files;
            _fileName = fileName;
            using (var stream = files.Get(fileName, FileMode.Open)) {
                orders = XmlFileHelper.Read<PendingOrders>(stream);
            }
        }

        public PendingOrders orders { get; private set; }

        /// <summary>
        /// The products configure themselves; the store needs no further settings.
        /// </summary>
        public void ConfigureBuilder(ConfigurationBuilder builder) {
        }

        /// <summary>
        /// Adds the paid order for the character and saves the file.
        /// </summary>
        public void Keep(PurchaseEventArgs e, string characterName) {
            var product = e.purchasedProduct;
            orders.orders.Add(new PendingOrderDetail {
                characterName = characterName,
                orderId = product.transactionID,
                productId = product.definition.id,
                json = product.receipt
            });
            using (var stream = _files.Get(_fileName, FileMode.Create)) {
                using (var writer = new StreamWriter(stream)) {
                    writer.Write(XmlFileHelper.GetXml(orders));
                }
            }
        }
    }
}
