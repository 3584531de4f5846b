/*
 * A dialog that opens the auction-creation view for one equipment item. Its single argument
 * becomes the context's item, which seeds the proposed prices, and showing the dialog shows that
 * view.
 */
using System;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class CreateAuctionDialog : DialogBase<CreateAuctionDialogContext>
{
    public CreateAuctionView newAuctionView;

    protected override bool ProcessArgs(object[] args)
    {
        if (args.Length != 1)
            throw new ArgumentException("Expected args length is 1.");

        // An argument that is not an EquipmentItem throws InvalidCastException here.
        context.item = (EquipmentItem) args[0];
        // The dialog takes the next free NGUI panel depth so it sits above the panels already in
        // use.
        panelDepth = UIPanel.nextUnusedDepth;
        return false;
    }

    protected override void OnUnRegisterEventHandlers()
    {
    }

    protected override void OnShow()
    {
        newAuctionView.Show();
    }

    protected override CreateAuctionDialogContext CreateContext()
    {
        return new CreateAuctionDialogContext(this);
    }
}
