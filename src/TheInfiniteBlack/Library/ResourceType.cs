namespace TheInfiniteBlack.Library {
    /// <summary>
    /// The five cargo resources; the number names the cargo sprite (prefix + number).
    /// </summary>
    public enum ResourceType : sbyte {
        Organics,
        Gas,
        Metals,
        Radioactives,
        DarkMatter
    }
}
