/*
 * A dialog for the local garrison with two tabs, technology and item bank, which share one
 * GarrisonDialogContext. It opens when an entity-detail event arrives for a garrison. On show it
 * loads the local garrison into the shared context, and on hide it clears it. While showing,
 * Update closes the dialog as soon as the local garrison disappears or stops being the one it was
 * opened for.
 */
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class GarrisonDialog : DialogBase
{
    public GarrisonTechView technologyView;

    public GarrisonBankView itemBankView;

    private GarrisonDialogContext _dialogContext;

    public void ShowTechnologyView()
    {
        NGUITools.SetActiveSelf(itemBankView.gameObject, false);
        NGUITools.SetActiveSelf(technologyView.gameObject, true);
    }

    public void ShowItemBankView()
    {
        NGUITools.SetActiveSelf(technologyView.gameObject, false);
        NGUITools.SetActiveSelf(itemBankView.gameObject, true);
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // Both views get the same instance, so a garrison set here is seen by both.
        _dialogContext = new GarrisonDialogContext();
        technologyView.dialogContext = _dialogContext;
        itemBankView.dialogContext = _dialogContext;

        // Removing the handler before adding it keeps a repeated OnAwake from subscribing it
        // twice.
        TibProxy.Instance.onShowEntityDetailEvent -= TibProxy_onShowEntityDetailEvent;
        TibProxy.Instance.onShowEntityDetailEvent += TibProxy_onShowEntityDetailEvent;
    }

    private void TibProxy_onShowEntityDetailEvent(object sender, ShowEntityDetailEventArgs e)
    {
        if (e.Source.Type != EntityType.Garrison)
        {
            return;
        }

        Show();
    }

    protected override void OnShow()
    {
        base.OnShow();

        _dialogContext.garrison = TibProxy.gameState.Local.Garrison;
        // Each show starts on the technology tab.
        ShowTechnologyView();
    }

    protected override void OnHide()
    {
        base.OnHide();

        // Clearing garrison also empties the context's title text.
        _dialogContext.garrison = null;
    }

    protected override void OnCleanup()
    {
        base.OnCleanup();

        TibProxy.Instance.onShowEntityDetailEvent -= TibProxy_onShowEntityDetailEvent;
    }

    protected override void OnRegisterEventHandlers()
    {

    }

    protected override void OnUnRegisterEventHandlers()
    {
        TibProxy.Instance.onShowEntityDetailEvent -= TibProxy_onShowEntityDetailEvent;
    }

    private void Update()
    {
        if (TibProxy.gameState == null ||
            TibProxy.gameState.Local.Garrison == null ||
            TibProxy.gameState.Local.Garrison != _dialogContext.garrison)
        {
            Hide();
            return;
        }
    }
}
