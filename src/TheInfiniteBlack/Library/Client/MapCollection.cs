namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The two 80×80 maps, normal space and rift space, indexed [x, y] from zero, with each sector
    /// linked to its neighbours.
    /// </summary>
    public class MapCollection {
        public const int Size = 80;

        public MapCollection() {
            NormalSpace = new Sector[Size, Size];
            RiftSpace = new Sector[Size, Size];
            for (var x = 0; x < Size; x++) {
                for (var y = 0; y < Size; y++) {
                    NormalSpace[x, y] = new Sector(x, y);
                    RiftSpace[x, y] = new RiftSector(x, y);
                }
            }
            Link(NormalSpace);
            Link(RiftSpace);
        }

        public Sector[,] NormalSpace { get; private set; }

        public Sector[,] RiftSpace { get; private set; }

        /// <summary>
        /// The sector at zero-based x, y, or null outside the map.
        /// </summary>
        public Sector Get(int x, int y, bool rift) {
            if (x < 0 || y < 0 || x >= Size || y >= Size) {
                return null;
            }
            return rift ? RiftSpace[x, y] : NormalSpace[x, y];
        }

        /// <summary>
        /// North is towards y = 0, east towards x = 79.
        /// </summary>
        private static void Link(Sector[,] space) {
            foreach (var s in space) {
                s.N = At(space, s.X, s.Y - 1);
                s.NE = At(space, s.X + 1, s.Y - 1);
                s.E = At(space, s.X + 1, s.Y);
                s.SE = At(space, s.X + 1, s.Y + 1);
                s.S = At(space, s.X, s.Y + 1);
                s.SW = At(space, s.X - 1, s.Y + 1);
                s.W = At(space, s.X - 1, s.Y);
                s.NW = At(space, s.X - 1, s.Y - 1);
            }
        }

        private static Sector At(Sector[,] space, int x, int y) {
            return (x < 0 || y < 0 || x >= Size || y >= Size) ? null : space[x, y];
        }
    }
}
