/*
 * Holds the garrison the dialog is showing and keeps a formatted title in step with it; the title
 * is emptied when the garrison is cleared.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;

public class GarrisonDialogContext
{
    public string FormattedTitleText { get; private set; }

    private Garrison _garrison;

    public Garrison garrison
    {
        get { return _garrison; }
        set
        {
            _garrison = value;

            if (_garrison == null)
            {
                FormattedTitleText = string.Empty;
                return;
            }

            // Level is used as an index into Util.NUMERALS, so it must fall inside that array.
            FormattedTitleText = string.Format("{0}'s GARRISON RANK {1}", _garrison.SubTitle, Util.NUMERALS[value.Level]);
        }
    }
}
