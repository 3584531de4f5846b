namespace TheInfiniteBlack.Unity.UI
{
    /// <summary>
    /// An on/off switch of the settings pages: a toggle with a caption.
    /// </summary>
    public class UISwitchControl : UIToggle
    {
        public UILabel controlLabel;
    }
}
