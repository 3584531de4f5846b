/*
 * Binds a UnitFilter to the settings UI. Eight relationship-filter child views bind to the
 * matching sub-filters, and five switches mirror boolean flags. The base Bind calls
 * RemoveDelegates first, then BindData copies the data into the controls, then AddDelegates
 * attaches onChange callbacks. Those callbacks copy each switch value back into the bound object,
 * so edits flow from the UI into the data.
 */
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class UnitFilterViewModel : DataBindingBase<UnitFilter>
    {
        public RelationshipFilterViewModel ship;
        public RelationshipFilterViewModel fighter;
        public RelationshipFilterViewModel repairDrone;
        public RelationshipFilterViewModel planet;
        public RelationshipFilterViewModel garrison;
        public RelationshipFilterViewModel intradictor;
        public RelationshipFilterViewModel defensePlatform;
        public RelationshipFilterViewModel mines;

        public UISwitchControl npcSwitch;
        public UISwitchControl starPortSwitch;
        public UISwitchControl capturePointSwitch;
        public UISwitchControl cargoSwitch;
        public UISwitchControl asteroidSwitch;

        private EventDelegate.Callback _npcCallback;
        private EventDelegate.Callback _starPortCallback;
        private EventDelegate.Callback _capturePointCallback;
        private EventDelegate.Callback _cargoCallback;
        private EventDelegate.Callback _asteroidCallback;

        /// <summary>
        /// The switch values are set here, before AddDelegates attaches the callbacks, so this
        /// first copy runs only from data to controls.
        /// </summary>
        protected override void BindData()
        {
            ship.Bind(mData.Ship);
            fighter.Bind(mData.Fighter);
            repairDrone.Bind(mData.RepairDrone);
            planet.Bind(mData.Planet);
            garrison.Bind(mData.Garrison);
            intradictor.Bind(mData.Intradictor);
            defensePlatform.Bind(mData.DefensePlatform);
            mines.Bind(mData.Mines);

            npcSwitch.value = mData.NPC;
            starPortSwitch.value = mData.StarPort;
            capturePointSwitch.value = mData.CapturePoint;
            cargoSwitch.value = mData.Cargo;
            asteroidSwitch.value = mData.Asteroid;
        }

        /// <summary>
        /// Callbacks are detached first, so switch changes after this point no longer write into
        /// the object the base class is about to drop. The child views unbind their own
        /// sub-filters.
        /// </summary>
        protected override void UnBindData()
        {
            RemoveDelegates();

            ship.UnBind();
            fighter.UnBind();
            repairDrone.UnBind();
            planet.UnBind();
            garrison.UnBind();
            intradictor.UnBind();
            defensePlatform.UnBind();
            mines.UnBind();
        }

        /// <summary>
        /// New closures are made on each bind and stored, so RemoveDelegates can pass the same
        /// instances to EventDelegate.Remove. Each closure reads mData when it runs, not when it is
        /// created.
        /// </summary>
        protected override void AddDelegates()
        {
            _npcCallback = () =>
                {
                    mData.NPC = npcSwitch.value;
                };

            _starPortCallback = () =>
                {
                    mData.StarPort = starPortSwitch.value;
                };

            _capturePointCallback = () =>
                {
                    mData.CapturePoint = capturePointSwitch.value;
                };

            _cargoCallback = () =>
                {
                    mData.Cargo = cargoSwitch.value;
                };

            _asteroidCallback = () =>
                {
                    mData.Asteroid = asteroidSwitch.value;
                };

            EventDelegate.Add(npcSwitch.onChange, _npcCallback);
            EventDelegate.Add(starPortSwitch.onChange, _starPortCallback);
            EventDelegate.Add(capturePointSwitch.onChange, _capturePointCallback);
            EventDelegate.Add(cargoSwitch.onChange, _cargoCallback);
            EventDelegate.Add(asteroidSwitch.onChange, _asteroidCallback);
        }

        /// <summary>
        /// The null checks cover the first Bind, which calls this method before any callback
        /// exists. The fields are not cleared afterwards, so later calls remove the same closures
        /// again.
        /// </summary>
        protected override void RemoveDelegates()
        {
            if (_npcCallback != null)
                EventDelegate.Remove(npcSwitch.onChange, _npcCallback);

            if (_starPortCallback != null)
                EventDelegate.Remove(starPortSwitch.onChange, _starPortCallback);

            if (_capturePointCallback != null)
                EventDelegate.Remove(capturePointSwitch.onChange, _capturePointCallback);

            if (_cargoCallback != null)
                EventDelegate.Remove(cargoSwitch.onChange, _cargoCallback);

            if (_asteroidCallback != null)
                EventDelegate.Remove(asteroidSwitch.onChange, _asteroidCallback);
        }
    }
}
