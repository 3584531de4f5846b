namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// A request to the server: a message name and its fields (see <see cref="Protocol"/>).
    /// </summary>
    public class Request : INetworkData {
        private readonly string _line;

        public Request(string name, params object[] fields) {
            _line = Protocol.EncodeLine(name, fields);
        }

        public string Encode() {
            return _line;
        }

        public override string ToString() {
            return _line;
        }
    }
}
