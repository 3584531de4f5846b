using TheInfiniteBlack.Unity.UI;

// The dialogs the action overlay's buttons open whose own files (TradeDialog.cs) join the build
// with their issues. Until then these empty ones stand in: nothing registers them, so
// DialogManager.ShowDialog refuses them as not registered. Delete each class when its file joins
// the build.

/// <summary>
/// Stands in for TradeDialog.cs until trading joins the build.
/// </summary>
public class TradeDialog : DialogBase
{
	protected override void OnRegisterEventHandlers() { }

	protected override void OnUnRegisterEventHandlers() { }
}
