// Stand-in for the NGUI UI toolkit: Localization (one language, keys are their own text).
/// <summary>
/// Looks up the text of a key; with no language files loaded, a key is its own text.
/// </summary>
public static class Localization {
    public static string Get(string key) {
        return key;
    }
}
