using System.Linq;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using Xunit;

namespace Tests {
    /// <summary>
    /// The ship's items: browsing, equipping, the bank, jettison and scrap, details and
    /// engineering, through the item dialogs and the server stand-in.
    /// </summary>
    public class ItemTests {
        private static Game LoggedIn() {
            var game = new Game().AtLogin();
            game.CreateAccount("pilot", "secret", "secret");
            game.Until(() => game.inMainScene && TibProxy.gameState.MyShip.Inventory.Count > 0);
            return game;
        }

        [Fact]
        public void ItemManagementListsInventoryAndEquippedItems() {
            using (var game = LoggedIn()) {
                game.Run("call ItemManagementDialog.Show TibProxy.gameState.MyShip 1");
                game.Frames(3);
                var show = game.Run("show");
                Assert.Contains("ItemManagementDialog/titleLabel: \"pilot's AXON\"", show);
                Assert.Contains("inventorySlotsLabel: \"7 of 10 Inventory Slots\"", show);
                Assert.Contains("bankSlotsLabel: \"2 of 20 Bank Slots\"", show);
                Assert.Contains("equipmentPointsLabel: \"4 of 11 EquipPoints\"", show);
                Assert.Contains("cellGrid/ItemCell004/title: \"[0070dd]Rare Hold III[-]\"", show);

                game.Run("call ItemManagementDialog.Hide");
                game.Run("call ItemManagementDialog.Show TibProxy.gameState.MyShip 0");
                game.Frames(3);
                var cells = Game.Find<GeneralEquipmentItemScrollView>().GetComponentsInChildren<GeneralEquipmentItemCell>();
                Assert.Equal(new[] { "Common Laser II", "Uncommon Plating I", "Junk Thruster" }, cells.Select(c => c.item.LongName));
                Assert.All(cells, c => Assert.True(c.isEquipped));
            }
        }
    }
}
