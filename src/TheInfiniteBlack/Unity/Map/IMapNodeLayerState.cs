namespace TheInfiniteBlack.Unity.Map {
    /// <summary>
    /// The set of layers one map node shows: layers are pushed each update and committed, and
    /// lastChangedId moves whenever a commit changes the set.
    /// </summary>
    public interface IMapNodeLayerState {
        int lastChangedId { get; }

        int layerCount { get; }

        void PushLayer(string layerName);

        string[] GetLayerStack();

        bool CommitState();

        void ResetState();
    }
}
