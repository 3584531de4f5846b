using TheInfiniteBlack.Unity;

/// <summary>
/// The game's music. Its volume is the saved Music system setting (full volume before the settings
/// are loaded).
/// </summary>
public static class Music
{
    public static float volume
    {
        get { return TibProxy.accountManager == null ? 1f : TibProxy.accountManager.systemSettings.Music; }
        set
        {
            if (TibProxy.accountManager != null)
            {
                TibProxy.accountManager.systemSettings.Music = value;
            }
        }
    }
}
