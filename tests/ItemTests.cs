/*
 * Drives the game client through its command runner (game.Run with "call", "set" and "show")
 * against a local game server, then checks dialog labels and the client's game state after each
 * round trip. Each test logs in a fresh account with LoggedIn, opens an item list, and selects a
 * cell by its ItemCell number. It then taps a button through Tap, which hands the release to Do.
 * Do snapshots the inventory list and the bank's change flag before the command and waits until
 * both have changed. The expected names, slot counts, points and balances are those of the account
 * the server creates.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Server;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using Xunit;

namespace Tests {
    /// <summary>
    /// The ship's items: browsing, equipping, the bank, jettison and scrap, details and
    /// engineering, through the item dialogs and the server stand-in.
    /// </summary>
    public class ItemTests {
        /// <summary>
        /// Waits for the inventory as well as the main scene, so tests that pick cells by position
        /// start with the items in place.
        /// </summary>
        private static Game LoggedIn() {
            var game = new Game().AtLogin();
            game.CreateAccount("pilot", "secret", "secret");
            game.Until(() => game.inMainScene && TibProxy.gameState.MyShip.Inventory.Count > 0);
            return game;
        }

        /// <summary>
        /// The own ship's inventory in the item dialog, as the action overlay opens it.
        /// </summary>
        private static void ShowInventory(Game game) {
            // Hiding first makes Show build the dialog again rather than reuse what an earlier
            // step left open. The argument 1 gives the inventory view with slot counts, while 0
            // lists only the equipped items.
            game.Run("call ItemManagementDialog.Hide");
            game.Run("call ItemManagementDialog.Show TibProxy.gameState.MyShip 1");
            // Three frames let the dialog create its cells before a caller selects or reads them.
            game.Frames(3);
        }

        /// <summary>
        /// The cell whose item is the n-th of the list is selected, as a tap on it does.
        /// </summary>
        private static void Select(Game game, int n) {
            // A cell shows (and keeps a selection) from its second frame on.
            game.Frames(2);
            // Cells are named by number in list order, so with the starting inventory Select(game,
            // 4) picks Rare Hold III and Select(game, 7) picks Junk Railgun XIV.
            game.Run($"set GeneralEquipmentItemCell[ItemCell{n}]._toggle.value true");
        }

        /// <summary>
        /// Runs the line and waits for the server's new inventory and bank.
        /// </summary>
        private static void Do(Game game, string line) {
            // Keeps the list reference, not its contents: the wait ends only when the game state
            // holds a different list object, so an update that edited the old list in place would
            // not end it.
            var inventory = TibProxy.gameState.MyShip.Inventory;
            // Both this flag and the inventory must change before Do returns, so a command
            // answered with only one of them keeps Until waiting.
            var bank = TibProxy.gameState.Bank.LastChangeFlagID;
            game.Run(line);
            game.Until(() => TibProxy.gameState.MyShip.Inventory != inventory && TibProxy.gameState.Bank.LastChangeFlagID != bank);
            game.Frames(3);
        }

        /// <summary>
        /// A tap on one of the item dialog's buttons, waiting for the server's answer.
        /// </summary>
        private static void Tap(Game game, string button) {
            // Press and release come as two calls, as a finger gives them; only the release goes
            // through Do, because that is the step whose server answer the test waits for.
            game.Run($"call SBUIButton[{button}].OnPress true");
            Do(game, $"call SBUIButton[{button}].OnPress false");
        }

        /// <summary>
        /// A tap on a control with no server answer to wait for (SBUITab[repair], SBUIButton[details]).
        /// </summary>
        private static void Press(Game game, string control) {
            // The same press and release as Tap, without waiting, for controls that only change
            // the view.
            game.Run($"call {control}.OnPress true");
            game.Run($"call {control}.OnPress false");
        }

        /// <summary>
        /// Gives null once no item of that name is left, which tests use to confirm an item was
        /// banked, jettisoned, scrapped or deconstructed.
        /// </summary>
        private static EquipmentItem Item(string name) {
            return TibProxy.gameState.MyShip.Inventory.FirstOrDefault(i => i.LongName == name);
        }

        [Fact]
        public void ItemManagementListsInventoryAndEquippedItems() {
            using (var game = LoggedIn()) {
                // The starting account fills 7 of 10 inventory slots, 2 of 20 bank slots and 4 of
                // 11 equip points, as the asserts below read them.
                game.Run("call ItemManagementDialog.Show TibProxy.gameState.MyShip 1");
                game.Frames(3);
                var show = game.Run("show");
                Assert.Contains("ItemManagementDialog/titleLabel: \"pilot's AXON\"", show);
                Assert.Contains("inventorySlotsLabel: \"7 of 10 Inventory Slots\"", show);
                Assert.Contains("bankSlotsLabel: \"2 of 20 Bank Slots\"", show);
                Assert.Contains("equipmentPointsLabel: \"4 of 11 EquipPoints\"", show);
                Assert.Contains("cellGrid/ItemCell4/title: \"[0070dd]Rare Hold III[-]\"", show);

                game.Run("call ItemManagementDialog.Hide");
                // With 0 the list holds only the three equipped items, in the order asserted
                // below.
                game.Run("call ItemManagementDialog.Show TibProxy.gameState.MyShip 0");
                game.Frames(3);
                var cells = Game.Find<GeneralEquipmentItemScrollView>().GetComponentsInChildren<GeneralEquipmentItemCell>();
                Assert.Equal(new[] { "Common Laser II", "Uncommon Plating I", "Junk Thruster" }, cells.Select(c => c.item.LongName));
                Assert.All(cells, c => Assert.True(c.isEquipped));
                game.Run("call ItemManagementDialog.Hide");

                // Another ship in the sector: its items, read only.
                using (var other = new TcpClient("127.0.0.1", game.scenes.server.Port)) {
                    var state = TibProxy.gameState;
                    // Logs a second account in over a raw socket with one tab-separated,
                    // newline-ended CREATE line; AutoFlush sends it at once.
                    new StreamWriter(other.GetStream()) { NewLine = "\n", AutoFlush = true }.WriteLine("CREATE\t0\tother\tpw\t0\ttest");
                    game.Until(() => game.scenes.server.IsOnline("other"));
                    // Moving the other player into the pilot's sector is what brings its ship into
                    // state.Local.
                    game.scenes.server.MoveTo("other", state.MyLoc.X, state.MyLoc.Y);
                    Ship ship = null;
                    // The lambda assigns ship as it tests, so the loop ends holding a foreign ship
                    // whose inventory has arrived.
                    game.Until(() => (ship = state.Local.Values.OfType<Ship>().FirstOrDefault(s => s != state.MyShip && s.Inventory.Count > 0)) != null);

                    // Show takes an object array: here the foreign ship with the same view
                    // argument 1.
                    DialogManager.GetDialog<ItemManagementDialog>().Show(new object[] { ship, 1 });
                    game.Frames(3);
                    show = game.Run("show");
                    Assert.Contains("ItemManagementDialog/titleLabel: \"other's AXON\"", show);
                    // For a ship that is not the player's own, the slot label gives only an item
                    // count, the bank filter is absent, and every cell collider is off, so no item
                    // can be tapped.
                    Assert.Contains("inventorySlotsLabel: \"7 Items\"", show);
                    Assert.DoesNotContain("bankFilterToggle", show);
                    Assert.All(Game.Find<GeneralEquipmentItemScrollView>().GetComponentsInChildren<BoxCollider>(), c => Assert.False(c.enabled));
                }
            }
        }

        [Fact]
        public void EquipWithinTheEquipPointsAndUnequip() {
            using (var game = LoggedIn()) {
                var ship = TibProxy.gameState.MyShip;
                ShowInventory(game);
                Select(game, 7);
                Tap(game, "equipButton");
                // Cell 7, the railgun, needs 17 equip points against the ship's 11, so equipping
                // it ends in this popup.
                Assert.Equal("Not enough equip points: Junk Railgun XIV needs 17 of 11.", Game.popup.messageText.text);
                Assert.Null(ship.GetEquippedItem(ItemType.Storage));

                ShowInventory(game);
                Select(game, 4);
                Tap(game, "equipButton");
                // The hold takes the used points from 4 to 5 of 11, so it costs one point.
                Assert.Same(Item("Rare Hold III"), ship.GetEquippedItem(ItemType.Storage));
                Assert.Contains("equipmentPointsLabel: \"5 of 11 EquipPoints\"", game.Run("show"));

                // With the equipped filter on, cell 3 is the hold, as the unequip result below
                // shows.
                game.Run("call ItemManagementDialog.equippedFilterToggle.Set true");
                Select(game, 3);
                Tap(game, "unequipButton");
                Assert.Null(ship.GetEquippedItem(ItemType.Storage));
                // Unequipping gives back the hold's point, returning the used total to 4.
                Assert.Equal(4, ship.UsedEP);
            }
        }

        [Fact]
        public void ItemsMoveToTheBankAndBack() {
            using (var game = LoggedIn()) {
                ShowInventory(game);
                // Cell 5 is Common Drill; banking it raises the bank from 2 to 3 of 20 slots.
                Select(game, 5);
                Tap(game, "toBankButton");
                Assert.Contains("bankSlotsLabel: \"3 of 20 Bank Slots\"", game.Run("show"));
                Assert.Null(Item("Common Drill"));

                game.Run("call ItemManagementDialog.Hide");
                game.Run("call BankManagementDialog.Show");
                // The harvester filter lists the banked drill; its card's toInventory button is
                // pressed, and the release runs through Do.
                game.Run("call BankManagementDialog.ShowHarvesters");
                Assert.Equal("pilot's Bank", Game.Find<BankManagementDialog>().title.text);
                Assert.Equal("3 of 20 bank slots used", Game.Find<BankManagementDialog>().space.text);
                game.Run("call GeneralItemCard.toInventory.OnPress true");
                Do(game, "call GeneralItemCard.toInventory.OnPress false");
                Assert.NotNull(Item("Common Drill"));
                // With the drill back in the inventory, the harvester list has no cards left.
                Assert.Empty(Game.Find<BankItemScrollView>().GetComponentsInChildren<GeneralItemCard>());

                // The banked cloak does not drop, so it cannot be auctioned: its card says so.
                game.Run("call BankManagementDialog.ShowSpecials");
                Assert.Equal("ITEM CANNOT BE AUCTIONED", Game.Find<GeneralItemCard>().specialNote.text);
                Assert.True(Game.Find<GeneralItemCard>().specialNote.gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void JettisonDropsCargoAndScrapSellsAtAStarport() {
            using (var game = LoggedIn()) {
                var state = TibProxy.gameState;
                ShowInventory(game);
                // Cell 6 is Uncommon Targeting; jettisoning it leaves a cargo entity of that title
                // in the sector.
                Select(game, 6);
                Tap(game, "jettisonButton");
                Assert.Null(Item("Uncommon Targeting"));
                Assert.Contains(state.Local.Values, e => e is CargoEntity && e.Title == "Uncommon Targeting");

                game.scenes.server.MoveTo("pilot", GameServer.EarthX, GameServer.EarthY);
                // Scrapping needs a starport, so the test waits for the client to see Earth's
                // before it scraps.
                game.Until(() => state.Local.StarPort != null);
                ShowInventory(game);
                Select(game, 4);
                Tap(game, "scrapButton");
                Assert.Null(Item("Rare Hold III"));
                // The scrapped hold is paid in credits, leaving the bank at 2000.
                Assert.Equal(2000, state.Bank.Credits);
            }
        }

        [Fact]
        public void ItemDetailsShowRankAndRarityVariants() {
            using (var game = LoggedIn()) {
                ShowInventory(game);
                // The popup opens on cell 7's railgun at rank 14, its XIV, with the title in the
                // junk colour tag.
                game.Run("call ItemDetailsPopup.Show GeneralEquipmentItemCell[ItemCell7].item");
                game.Frames(2);
                var popup = Game.Find<ItemDetailsPopup>();
                Assert.Equal(14, popup.context.selectedRank);
                Assert.Equal("[9d9d9d]Junk Railgun XIV[-]", popup.itemDetails.title.text);
                Assert.Equal("Railgun", Game.Find<ItemDetailsItemCard>().text.text);

                game.Run("call ItemDetailsRarityCard[3-Rare].OnClick");
                game.Frames(2);
                Assert.Equal("[0070dd]Rare Railgun XIV[-]", popup.itemDetails.title.text);
                // The rare railgun needs 12 equip points, where the junk one needs 17.
                Assert.Equal("12", popup.itemDetails.equipPoints.text);

                // A tap on a rarity, then another item set at the end of that frame, after the cards drew.
                popup.StartCoroutine(AtFrameEnd(() => popup.context.baseItem = Item("Rare Hold III")));
                game.Run("call ItemDetailsRarityCard[3-Rare].OnClick");
                game.Frames(2);
                Assert.Equal("[0070dd]Rare Hold III[-]", popup.itemDetails.title.text);
                var rare = popup.GetComponentsInChildren<ItemDetailsRarityCard>().Single(c => c.rarity == ItemRarity.Rare);
                // The card's texture name is the items folder plus the icon the context gives for
                // that rarity.
                Assert.Equal("items/" + popup.context.GetBaseItemIconAtRarity(ItemRarity.Rare), rare.icon.mainTexture.name);

                // Switched off and on with the context unchanged, the details draw again.
                popup.itemDetails.gameObject.SetActive(false);
                // No context change happens here, so only re-enabling the details can redraw them.
                popup.itemDetails.gameObject.SetActive(true);
                game.Frames(1);
                Assert.Equal("[0070dd]Rare Hold III[-]", popup.itemDetails.title.text);
            }
        }

        /// <summary>
        /// WaitForEndOfFrame resumes after the frame has rendered, so the change lands after that
        /// frame's cards have drawn.
        /// </summary>
        private static IEnumerator AtFrameEnd(Action change) {
            yield return new WaitForEndOfFrame();
            change();
        }

        [Fact]
        public void TwoPreviewsInOneFrameShowTheLastOneOnly() {
            using (var game = LoggedIn()) {
                ShowInventory(game);
                Select(game, 7);
                Press(game, "SBUIButton[engineerButton]");
                var view = Game.Find<ItemEngineeringView>();
                // Both previews run in one frame, rank up then rank down. The card shows rank XIII
                // with the rank-down details, so only the later request is drawn.
                view.ShowRankUpResults();
                view.ShowRankDownResults();
                game.Frames(5);
                Assert.Equal("[9d9d9d]Junk Railgun XIII[-]", view.engineeredItemCard.title.text);
                Assert.Equal("[00ff00]+390 Damage\n[ff4400]-78 Evasion\n", view.engineeredItemCard.detailsTextList.textLabel.text);
            }
        }

        [Fact]
        public void EngineeringByTapsPreviewsCancelsExecutesAndDeconstructsAtOnce() {
            using (var game = LoggedIn()) {
                var state = TibProxy.gameState;
                ShowInventory(game);
                Select(game, 5);
                Press(game, "SBUIButton[engineerButton]");
                // The engineer button opens the engineering view for cell 5's drill; the repair
                // tab prices the repair at 3 BlackDollars.
                Press(game, "SBUITab[repair]");
                var view = Game.Find<ItemEngineeringView>();
                Assert.Equal("3 BlackDollars", view.engineeringCostLabel.text);
                Press(game, "SBUIButton[cancelEngineering]");
                // Cancelling removes the cost label from the view.
                Assert.DoesNotContain("engineeringCostLabel", game.Run("show"));
                Press(game, "SBUIButton[details]");
                game.Frames(2);
                var popup = Game.Find<ItemDetailsPopup>();
                Assert.Equal("[ffffff]Common Drill[-]", popup.itemDetails.title.text);
                Press(game, "SBUIButton[close]");
                // The details button opens the popup on the drill itself, and close hides it
                // again.
                Assert.False(popup.isVisible);
                Press(game, "SBUITab[repair]");
                Tap(game, "execute");
                // Inventory index 4 is the fifth item, the drill shown in ItemCell5; the 3
                // BlackDollars paid leave 22.
                Assert.Equal(100, state.MyShip.Inventory[4].Durability);
                Assert.Equal(22, state.Bank.BlackDollars);

                ShowInventory(game);
                Select(game, 7);
                Press(game, "SBUIButton[engineerButton]");
                // Deconstruct removes the railgun with no confirming step between the tap and the
                // server's answer.
                Tap(game, "deconstruct");
                Assert.Null(Item("Junk Railgun XIV"));
            }
        }
    
        [Fact]
        public void AnEquippedItemIsEngineeredAndStaysEquipped() {
            using (var game = LoggedIn()) {
                // In the equipped list, cell 1 is Common Laser II.
                game.Run("call ItemManagementDialog.Show TibProxy.gameState.MyShip 0");
                Select(game, 1);
                game.Run("call ItemManagementDialog.UpgradeSelectedItem");
                game.Run("call ItemEngineeringView.ShowRankUpResults");
                // Upgrade, rank-up preview and execute run as direct calls; only execute waits for
                // the server.
                Do(game, "call ItemEngineeringView.ExecuteEngineering");
                Assert.Equal("Common Laser III", TibProxy.gameState.MyShip.GetEquippedItem(ItemType.Weapon).LongName);
                // The laser keeps its weapon slot at rank III, and one BlackDollar fewer remains
                // than after the repair test's payment.
                Assert.Equal(21, TibProxy.gameState.Bank.BlackDollars);
            }
        }

        [Fact]
        public void ARarityUpgradeWithoutTheBlackDollarsAndAScrapAwayFromAStarportSayWhy() {
            using (var game = LoggedIn()) {
                // One sector east of Earth: the test waits until the client is there, a place with
                // no starport.
                game.scenes.server.MoveTo("pilot", GameServer.EarthX + 1, GameServer.EarthY);
                game.Until(() => TibProxy.gameState.MyLoc.X == GameServer.EarthX + 1);
                ShowInventory(game);
                Select(game, 5);
                game.Run("call ItemManagementDialog.UpgradeSelectedItem");
                game.Run("call ItemEngineeringView.ShowRarityResults");
                // A rarity upgrade of the drill costs 45 BlackDollars, more than the account
                // holds, so execute ends in this popup.
                game.Run("call ItemEngineeringView.ExecuteEngineering");
                Assert.True(Game.popup.isVisible);
                Assert.Equal("Not enough BlackDollars: engineering costs 45.", Game.popup.messageText.text);
                game.Run("call PopupMessageDialog.closeButton.OnClick");

                ShowInventory(game);
                Select(game, 5);
                // The popup is checked right after the call, with no wait for the server.
                game.Run("call ItemManagementDialog.ScrapSelectedItem");
                Assert.True(Game.popup.isVisible);
                Assert.Equal("There is no starport here.", Game.popup.messageText.text);
            }
        }
    
        [Fact]
        public void ShipDetailsSlotsShowTheEquippedItems() {
            using (var game = LoggedIn()) {
                // A long press on the own ship opens the action overlay, whose button_2_1 opens
                // the ship details.
                game.Run("call TibProxy.gameState.MyShip.OnLongPress");
                game.Frames(2);
                game.Run("call ActionOverlayDialog.button_2_1.OnPress true");
                game.Run("call ActionOverlayDialog.button_2_1.OnPress false");
                var show = game.Run("show");
                Assert.Contains("ShipDetailsDialog/WeaponSlot/label: \"[ffffff]Common Laser II[-]\"", show);
                Assert.Contains("ShipDetailsDialog/StorageSlot/label: \"Storage\"", show);
                // An equipped slot keeps its collider on, so the weapon slot can be tapped; an
                // empty slot shows only its type name.
                Assert.True(DialogManager.GetDialog<ShipDetailsDialog>().transform.Find("WeaponSlot").GetComponent<BoxCollider>().enabled);
            }
        }
    }
}
