/*
 * Lets the player reorder the 22 entity categories of a SortedUnitFilter by moving a selected cell
 * up or down a UIGrid. Awake gathers the inspector-assigned cells into _cells in a fixed order,
 * Bind hands each cell its matching filter entry and snaps the grid into place, and SetSelected
 * tracks the one cell the move buttons act on. A move swaps sortOrder values between the selected
 * cell and the cell currently at the neighbouring position, then asks the grid to reposition with
 * animation.
 */
using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library.Client.Settings;
using UnityEngine;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class EntityListSortController : MonoBehaviour
    {
        public UIGrid listRoot;
        public EntityListSortCell cellPrefab;

        /// <summary>
        /// Cell the move buttons act on; while it is null, both move handlers return without doing
        /// anything.
        /// </summary>
        private EntityListSortCell _selectedCell;

        public EntityListSortCell shipSelf;
        public EntityListSortCell shipFriend;
        public EntityListSortCell shipEnemy;
        public EntityListSortCell shipNeutral;
        public EntityListSortCell fighterSelf;
        public EntityListSortCell fighterFriend;
        public EntityListSortCell fighterEnemy;
        public EntityListSortCell fighterNeutral;
        public EntityListSortCell repairDroneSelf;
        public EntityListSortCell repairDroneFriend;
        public EntityListSortCell repairDroneEnemy;
        public EntityListSortCell repairDroneNeutral;
        public EntityListSortCell asteroid;
        public EntityListSortCell capturePoint;
        public EntityListSortCell cargo;
        public EntityListSortCell defensePlatform;
        public EntityListSortCell garrison;
        public EntityListSortCell intradictor;
        public EntityListSortCell mines;
        public EntityListSortCell npc;
        public EntityListSortCell planet;
        public EntityListSortCell starPort;

        /// <summary>
        /// Built in Awake; UnBind and both move handlers read it, so they need Awake to have run
        /// first.
        /// </summary>
        private List<EntityListSortCell> _cells;

        public void Bind(SortedUnitFilter filter)
        {
            shipSelf.Bind(filter.ShipSelf);
            shipFriend.Bind(filter.ShipFriend);
            shipEnemy.Bind(filter.ShipEnemy);
            shipNeutral.Bind(filter.ShipNeutral);
            fighterSelf.Bind(filter.FighterSelf);
            fighterFriend.Bind(filter.FighterFriend);
            fighterEnemy.Bind(filter.FighterEnemy);
            fighterNeutral.Bind(filter.FighterNeutral);
            repairDroneSelf.Bind(filter.RepairDroneSelf);
            repairDroneFriend.Bind(filter.RepairDroneFriend);
            repairDroneEnemy.Bind(filter.RepairDroneEnemy);
            repairDroneNeutral.Bind(filter.RepairDroneNeutral);
            asteroid.Bind(filter.Asteroid);
            capturePoint.Bind(filter.CapturePoint);
            cargo.Bind(filter.Cargo);
            defensePlatform.Bind(filter.DefensePlatform);
            garrison.Bind(filter.Garrison);
            intradictor.Bind(filter.Intradictor);
            mines.Bind(filter.Mines);
            npc.Bind(filter.NPC);
            planet.Bind(filter.Planet);
            starPort.Bind(filter.StarPort);

            // Snaps the grid to the freshly bound order instead of animating the rebuild.
            listRoot.animateSmoothly = false;
            listRoot.repositionNow = true;
        }

        public void UnBind()
        {
            foreach (var cell in _cells)
            {
                cell.UnBind();
            }
        }

        public void SetSelected(EntityListSortCell cell)
        {
            // Only the previous cell is told it lost selection; passing the current cell again
            // deselects it first, and passing null clears the selection.
            if (_selectedCell != null)
            {
                _selectedCell.OnCellDeSelected();
            }

            _selectedCell = cell;
        }

        public void OnMoveUpClicked()
        {
            if (_selectedCell == null || _selectedCell.sortOrder == 0)
                return;

            // The neighbour is found by index in the sortOrder ordering, which holds only while
            // sortOrder values are exactly 0 to Count - 1. Example: selected at 3 gives
            // nextPosition 2; the cell at index 2 takes 3 and the selected cell takes 2.
            var nextPosition = _selectedCell.sortOrder - 1;

            var otherCell = _cells.OrderBy(c => c.sortOrder).ElementAt(nextPosition);

            otherCell.sortOrder = _selectedCell.sortOrder;
            _selectedCell.sortOrder = nextPosition;
            // This single swap animates, unlike the snap used by Bind and OnEnable.
            listRoot.animateSmoothly = true;
            listRoot.repositionNow = true;
        }

        public void OnMoveDownClicked()
        {
            // The last position is _cells.Count - 1, which is 21 for the 22 cells; moving down
            // from there does nothing.
            if (_selectedCell == null || _selectedCell.sortOrder == _cells.Count - 1)
                return;

            var nextPosition = _selectedCell.sortOrder + 1;

            var otherCell = _cells.OrderBy(c => c.sortOrder).ElementAt(nextPosition);

            otherCell.sortOrder = _selectedCell.sortOrder;
            _selectedCell.sortOrder = nextPosition;
            listRoot.animateSmoothly = true;
            listRoot.repositionNow = true;
        }

        void Awake()
        {
            InitializeCellList();
        }

        void OnEnable()
        {
            listRoot.animateSmoothly = false;
            // Lays the grid out at once, without animation, each time the controller becomes
            // active.
            listRoot.Reposition();
        }

        void InitializeCellList()
        {
            _cells = new List<EntityListSortCell>()
            {
                shipSelf,
                shipFriend,
                shipEnemy,
                shipNeutral,
                fighterSelf,
                fighterFriend,
                fighterEnemy,
                fighterNeutral,
                repairDroneSelf,
                repairDroneFriend,
                repairDroneEnemy,
                repairDroneNeutral,
                asteroid,
                capturePoint,
                cargo,
                defensePlatform,
                garrison,
                intradictor,
                mines,
                npc,
                planet,
                starPort
            };
        }
    }
    
}
