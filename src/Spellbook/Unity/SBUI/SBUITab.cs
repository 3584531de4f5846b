namespace Spellbook.Unity.SBUI {
    /// <summary>
    /// A button used as a tab, such as one private chat channel's tab in a row of them.
    /// </summary>
    public class SBUITab : SBUIButton {
    }
}
