using TheInfiniteBlack.Unity.UI;

// The dialogs the action overlay's buttons open whose own files (AuctionHouseDialog.cs,
// TradeDialog.cs) join the build with their issues. Until then these empty ones stand in: nothing
// registers them, so DialogManager.ShowDialog refuses them as not registered. Delete each class
// when its file joins the build.

/// <summary>
/// Stands in for AuctionHouseDialog.cs until the auction house joins the build.
/// </summary>
public class AuctionHouseDialog : DialogBase
{
	protected override void OnRegisterEventHandlers() { }

	protected override void OnUnRegisterEventHandlers() { }
}

/// <summary>
/// Stands in for TradeDialog.cs until trading joins the build.
/// </summary>
public class TradeDialog : DialogBase
{
	protected override void OnRegisterEventHandlers() { }

	protected override void OnUnRegisterEventHandlers() { }
}
