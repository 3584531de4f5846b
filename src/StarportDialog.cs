/*
 * Runs the starport dialog. It opens when a StarPort entity's detail is shown and closes when that
 * starport leaves or drops out of the location's entity list. One StarportDialogContext, created
 * in OnAwake, is shared with both market views. OnShow hands the context to the views before the
 * resource view is drawn, since that view returns early without a context. Exit and location
 * handlers live only between OnShow and OnHide, while the show-detail handler lasts from OnAwake
 * to OnCleanup.
 */
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;

public class StarportDialog : DialogBase
{
    public UILabel title;
    public ResourceMarketView resourceMarketView;
    public ItemMarketView itemMarketView;

    private StarportDialogContext _dialogContext;

    /// <summary>
    /// Switches to item trading, with the resource view deactivated while the item view is shown.
    /// </summary>
    public void ShowItemMarketView()
    {
        title.text = "StarPort Item Market";
        NGUITools.SetActiveSelf(resourceMarketView.gameObject, false);
        itemMarketView.Show();
    }

    public void ShowResourceMarketView()
    {
        title.text = "StarPort Resource Market";
        itemMarketView.Hide();
        NGUITools.SetActiveSelf(resourceMarketView.gameObject, true);
        // The resource view is redrawn here because otherwise it redraws only on resource change
        // events, so reopening would show stale rows.
        resourceMarketView.UpdateVisuals();
    }

    public void DoStarportRepair()
    {
        // Uses the starport stored by the show-detail handler; OnHide sets it to null.
        TibProxy.gameState.DoRepairWith(_dialogContext.starport);
    }

    protected override void OnRegisterEventHandlers()
    {

    }
    
    protected override void OnUnRegisterEventHandlers()
    {
        // Removes all three handlers, including the exit and location ones that OnShow adds.
        TibProxy.Instance.onShowEntityDetailEvent -= TibProxy_onShowEntityDetailEvent;
        TibProxy.Instance.onEntityExitEvent -= TibProxy_onEntityExitEvent; 
        TibProxy.Instance.onLocationChangedEvent -= TibProxy_onLocationChangedEvent;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        // The one context object for the dialog's lifetime; only its starport field changes
        // between showings.
        _dialogContext = new StarportDialogContext();

        // Subscribed here rather than in OnShow, because this event is what opens the dialog.
        TibProxy.Instance.onShowEntityDetailEvent -= TibProxy_onShowEntityDetailEvent;
        TibProxy.Instance.onShowEntityDetailEvent += TibProxy_onShowEntityDetailEvent;
    }

    protected override void OnCleanup()
    {
        base.OnCleanup();
        TibProxy.Instance.onShowEntityDetailEvent -= TibProxy_onShowEntityDetailEvent;
    }

    protected override void OnShow()
    {
        base.OnShow();

        // Assigned before ShowResourceMarketView so UpdateVisuals finds a context.
        resourceMarketView.context = _dialogContext;
        itemMarketView.context = _dialogContext;
        
        ShowResourceMarketView();

        // Each handler is removed before being added, so repeated shows register it only once.
        TibProxy.Instance.onEntityExitEvent -= TibProxy_onEntityExitEvent;
        TibProxy.Instance.onEntityExitEvent += TibProxy_onEntityExitEvent;
        TibProxy.Instance.onLocationChangedEvent -= TibProxy_onLocationChangedEvent;
        TibProxy.Instance.onLocationChangedEvent += TibProxy_onLocationChangedEvent;
    }

    protected override void OnHide()
    {
        base.OnHide();
        // Cleared so a later exit or location event cannot match a starport that is no longer
        // shown.
        _dialogContext.starport = null;
        TibProxy.Instance.onEntityExitEvent -= TibProxy_onEntityExitEvent;
        TibProxy.Instance.onLocationChangedEvent -= TibProxy_onLocationChangedEvent;
    }

    void TibProxy_onLocationChangedEvent(object sender, LocationChangedEventArgs e)
    {
        // The dialog closes when the new location's entity list no longer holds the current
        // starport.
        if (!e.Entites.Contains(_dialogContext.starport))
        {
            Hide();
        }
    }

    void TibProxy_onShowEntityDetailEvent(object sender, ShowEntityDetailEventArgs e)
    {
        if (e.Source.Type != TheInfiniteBlack.Library.Entities.EntityType.StarPort)
        {
            return;
        }
        // The stored starport is set before Show, so OnShow and repair calls see it.
        _dialogContext.starport = (TheInfiniteBlack.Library.Entities.StarPort)e.Source;
        Show();
    }

    void TibProxy_onEntityExitEvent(object sender, EntityExitEventArgs e)
    {
        if (e.Source.Type != TheInfiniteBlack.Library.Entities.EntityType.StarPort)
        {
            return;
        }
        // Only the starport this dialog shows closes it; other starports leaving are ignored.
        if (e.Source == _dialogContext.starport)
        {
            Hide();
        }
    }
}
