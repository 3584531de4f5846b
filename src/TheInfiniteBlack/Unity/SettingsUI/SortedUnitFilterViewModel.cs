/*
 * Spreads a SortedUnitFilter over one SortedToggleFilterViewModel per unit category. Ships,
 * fighters and repair drones each have four children, for self, friend, enemy and neutral.
 * Planets, garrisons, intradictors, defense platforms, mines, NPCs, star ports, capture points,
 * cargo and asteroids have one child each, twenty-two children in all. BindData binds each child
 * to the matching member of mData and UnBindData unbinds them all. The children own their switch
 * callbacks, so this class adds none of its own.
 */
using UnityEngine;

using TheInfiniteBlack.Library.Client.Settings;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class SortedUnitFilterViewModel : DataBindingBase<SortedUnitFilter>
    {
        /// <summary>
        /// Relational categories: each unit type is split by whose unit it is.
        /// </summary>
        public SortedToggleFilterViewModel shipSelf;
        public SortedToggleFilterViewModel shipFriend;
        public SortedToggleFilterViewModel shipEnemy;
        public SortedToggleFilterViewModel shipNeutral;

        public SortedToggleFilterViewModel fighterSelf;
        public SortedToggleFilterViewModel fighterFriend;
        public SortedToggleFilterViewModel fighterEnemy;
        public SortedToggleFilterViewModel fighterNeutral;

        public SortedToggleFilterViewModel repairDroneSelf;
        public SortedToggleFilterViewModel repairDroneFriend;
        public SortedToggleFilterViewModel repairDroneEnemy;
        public SortedToggleFilterViewModel repairDroneNeutral;

        /// <summary>
        /// Categories with a single filter each, with no self, friend, enemy or neutral split.
        /// </summary>
        public SortedToggleFilterViewModel planet;
        public SortedToggleFilterViewModel garrison;
        public SortedToggleFilterViewModel intradictor;
        public SortedToggleFilterViewModel defensePlatform;
        public SortedToggleFilterViewModel mines;
        public SortedToggleFilterViewModel npc;
        public SortedToggleFilterViewModel starPort;
        public SortedToggleFilterViewModel capturePoint;
        public SortedToggleFilterViewModel cargo;
        public SortedToggleFilterViewModel asteroid;

        /// <summary>
        /// Each child reads and shows its own filter. This class only hands out the members and
        /// does not touch their values.
        /// </summary>
        protected override void BindData()
        {
            shipSelf.Bind(mData.ShipSelf);
            shipFriend.Bind(mData.ShipFriend);
            shipEnemy.Bind(mData.ShipEnemy);
            shipNeutral.Bind(mData.ShipNeutral);

            fighterSelf.Bind(mData.FighterSelf);
            fighterFriend.Bind(mData.FighterFriend);
            fighterEnemy.Bind(mData.FighterEnemy);
            fighterNeutral.Bind(mData.FighterNeutral);

            repairDroneSelf.Bind(mData.RepairDroneSelf);
            repairDroneFriend.Bind(mData.RepairDroneFriend);
            repairDroneEnemy.Bind(mData.RepairDroneEnemy);
            repairDroneNeutral.Bind(mData.RepairDroneNeutral);

            planet.Bind(mData.Planet);
            garrison.Bind(mData.Garrison);
            intradictor.Bind(mData.Intradictor);
            defensePlatform.Bind(mData.DefensePlatform);
            mines.Bind(mData.Mines);

            npc.Bind(mData.NPC);
            starPort.Bind(mData.StarPort);
            capturePoint.Bind(mData.CapturePoint);
            cargo.Bind(mData.Cargo);
            asteroid.Bind(mData.Asteroid);
        }

        protected override void UnBindData()
        {
            // RemoveDelegates is empty in this class, so this call does something only if a
            // subclass overrides it.
            RemoveDelegates();

            shipSelf.UnBind();
            shipFriend.UnBind();
            shipEnemy.UnBind();
            shipNeutral.UnBind();

            fighterSelf.UnBind();
            fighterFriend.UnBind();
            fighterEnemy.UnBind();
            fighterNeutral.UnBind();

            repairDroneSelf.UnBind();
            repairDroneFriend.UnBind();
            repairDroneEnemy.UnBind();
            repairDroneNeutral.UnBind();

            planet.UnBind();
            garrison.UnBind();
            intradictor.UnBind();
            defensePlatform.UnBind();
            mines.UnBind();

            npc.UnBind();
            starPort.UnBind();
            capturePoint.UnBind();
            cargo.UnBind();
            asteroid.UnBind();
        }

        /// <summary>
        /// No callbacks of its own: each child view model registers its switch callback in its own
        /// AddDelegates.
        /// </summary>
        protected override void AddDelegates()
        {

        }

        protected override void RemoveDelegates()
        {

        }


    }
}
