namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// A sector of rift space.
    /// </summary>
    public class RiftSector : Sector {
        public RiftSector(int x, int y) : base(x, y) {
        }

        public override bool Rift {
            get { return true; }
        }
    }
}
