/*
 * Shows a planet's detail dialog when an entity-detail event names a planet, switching between a
 * ship factory with its listing and a terraforming view. OnAwake hands one shared
 * PlanetDialogContext to all three views; it holds the planet, the selected ship class with its
 * cost texts, and the subtitle. Each frame, Update hides the dialog once the local planet is
 * missing or differs from the context's planet. Hiding hides the views, unloads the ship profile
 * and clears the planet.
 */
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class PlanetDialogContext
{
    private ShipClass _selectedShipClass;

    public Planet planet { get; set; }
    /// <summary>
    /// Setting a class recomputes its name and its four cost strings; for example, a credit cost of
    /// 1234567 becomes "$1,234,567". The cost texts change only through this setter.
    /// </summary>
    public ShipClass selectedShipClass
    {
        get
        {
            return _selectedShipClass;
        }
        set
        {
            _selectedShipClass = value;
            selectedShipClassName = _selectedShipClass.Name();
            selectedShipClassCreditCostText = string.Format("{0:$###,###}", _selectedShipClass.CreditCost());
            selectedShipClassBlackDollarCost = string.Format("{0:###,###}", _selectedShipClass.BlackDollarCost());
            selectedShipClassRewardPointCost = string.Format("{0:###,###}", _selectedShipClass.RewardPointCost());
            selectedShipClassCombatPointCost = string.Format("{0:###,###}", _selectedShipClass.CombatPointCost());
        }
    }
    public string dialogSubtitleText { get; set; }

    public string selectedShipClassName { get; private set; }
    public string selectedShipClassCreditCostText { get; private set; }
    public string selectedShipClassBlackDollarCost { get; private set; }
    public string selectedShipClassRewardPointCost { get; private set; }
    public string selectedShipClassCombatPointCost { get; private set; }

}

public class PlanetDialog : DialogBase
{
    public UILabel title;
    public UILabel subtitle;

    public PlanetTerraformingView terraformingView;

    public PlanetDialogShipFactoryView shipFactoryView;
    public PlanetShipListingView shipListingView;
    public ShipProfileTexture shipProfile;

    private PlanetDialogContext _dialogContext;

    /// <summary>
    /// The two modes exclude each other: each Show method hides the other mode's views before
    /// showing its own.
    /// </summary>
    public void ShowFactoryView()
    {
        terraformingView.Hide();
        shipListingView.Show();
        shipFactoryView.Show();
    }

    public void ShowTerraformingView()
    {
        shipFactoryView.Hide();
        shipListingView.Hide();
        terraformingView.Show();
    }

    protected override void OnRegisterEventHandlers()
    {
        
    }

    protected override void OnUnRegisterEventHandlers()
    {
        // Removes the handler that OnAwake adds.
        TibProxy.Instance.onShowEntityDetailEvent -= TibProxy_onShowEntityDetailEvent;
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        _dialogContext = new PlanetDialogContext();

        shipFactoryView.dialogContext = _dialogContext;
        shipListingView.dialogContext = _dialogContext;
        terraformingView.dialogContext = _dialogContext;

        NGUITools.SetActiveSelf(shipFactoryView.gameObject, false);
        NGUITools.SetActiveSelf(shipListingView.gameObject, false);
        NGUITools.SetActiveSelf(terraformingView.gameObject, false);

        // Removing the handler before adding it keeps a single subscription if OnAwake runs again.
        TibProxy.Instance.onShowEntityDetailEvent -= TibProxy_onShowEntityDetailEvent;
        TibProxy.Instance.onShowEntityDetailEvent += TibProxy_onShowEntityDetailEvent;
    }

    protected override void OnShow()
    {
        base.OnShow();
        ShowFactoryView();
    }

    protected override void OnHide()
    {
        base.OnHide();
        terraformingView.Hide();
        shipFactoryView.Hide();
        shipListingView.Hide();
        shipProfile.Unload();
        _dialogContext.planet = null;
    }

    /// <summary>
    /// Ignores entities that are not planets. For a planet, it stores it in the shared context
    /// before calling Show, so the views and Update see it.
    /// </summary>
    private void TibProxy_onShowEntityDetailEvent(object sender, ShowEntityDetailEventArgs e)
    {
        if(e.Source.Type != EntityType.Planet)
        {
            return;
        }

        _dialogContext.planet = (Planet)e.Source;
        Show();
    }

    private void Update()
    {
        // Closes the dialog when there is no game state, its local planet is null, or that planet
        // differs from the one in the context.
        if(TibProxy.gameState == null ||
            TibProxy.gameState.Local.Planet == null ||
            TibProxy.gameState.Local.Planet != _dialogContext.planet)
        {
            Hide();
            return;
        }

        // The subtitle label is refreshed from the context every frame, so the views change it by
        // setting dialogSubtitleText.
        subtitle.text = _dialogContext.dialogSubtitleText;
    }
}
