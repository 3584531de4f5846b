/*
 * Checks the sector view and its actions end to end against the game's server: entity list cards,
 * taps and long presses, attacks, following, harvesting, repairs, levels, the action overlay, ship
 * details and portrait loading. AtEarth gives each test a logged-in pilot at Earth once every
 * expected card title appears in the show output. Tests then move ships with server.MoveTo, drive
 * the UI through game.Run, and let Peer clients such as bob act over their own connection.
 * Game.Until polls until its condition holds, so each step waits for the server's reply before the
 * next assertion.
 */
using System;
using System.IO;
using System.Linq;
using Server;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;
using UnityEngine;
using Xunit;

namespace Tests {
    /// <summary>
    /// The sector's entity lists, card taps, combat, following and repairs, with the server
    /// stand-in's Earth sector (a starport, a planet, a pirate, an asteroid, cargo) and a second
    /// player talking the protocol on its own socket.
    /// </summary>
    public class EntityTests {
        /// <summary>
        /// Logged in as pilot and moved to Earth, with quick attacks.
        /// </summary>
        private static Game AtEarth() {
            var game = new Game().AtLogin();
            // The attack cooldown is cut to 50 ms before the account exists, so the fights in
            // these tests end within a few frames.
            game.scenes.server.attackCooldownMs = 50;
            game.CreateAccount("pilot", "secret", "secret");
            game.Until(() => game.inMainScene);
            game.scenes.server.MoveTo("pilot", GameServer.EarthX, GameServer.EarthY);
            // After the move, the wait lasts until every title in Titles appears in the show
            // output, so all Earth entities have cards before a test begins.
            game.Until(() => Titles.All(game.Run("show").Contains));
            return game;
        }

        /// <summary>
        /// Each title becomes the exact show text of a card label, such as titleLabel: "Earth", so
        /// Contains matches a card's title rather than any other mention.
        /// </summary>
        private static readonly string[] Titles = new[] { "Earth", "Pirate Scout", "Earth Starport", "Metals", "Metal Asteroid" }
            .Select(t => "titleLabel: \"" + t + "\"").ToArray();

        private static T Entity<T>() where T : Entity {
            // First throws when the sector holds no entity of type T, which fails the test at
            // once.
            return TibProxy.gameState.Local.Values.OfType<T>().First();
        }

        [Fact]
        public void ListsShowTheSectorsEntitiesAndFollowArrivalsAndExits() {
            using (var game = AtEarth())
            using (var bob = new Peer(game, "bob")) {
                // List A holds six entries, the pilot's own ship plus the five Earth entities in
                // Titles, while list B stays hidden.
                Assert.Contains("ListA/ShipCard001/titleLabel: \"pilot\"", game.Run("show"));
                var list = Game.Find<PooledEntityListManager>().listA;
                Assert.Equal(6, list.data.Count);
                Assert.False(Game.Find<PooledEntityListManager>().listB.gameObject.activeSelf);

                // bob arriving at Earth adds a seventh entry, and moving him one sector east
                // removes it, so the list follows both arrivals and exits.
                game.scenes.server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                game.Until(() => game.Run("show").Contains("titleLabel: \"bob\""));
                Assert.Equal(7, list.data.Count);

                game.scenes.server.MoveTo("bob", GameServer.EarthX + 1, GameServer.EarthY);
                game.Until(() => !game.Run("show").Contains("titleLabel: \"bob\""));
                Assert.Equal(6, list.data.Count);
            }
        }

        [Fact]
        public void TapAttacksLongPressShowsDetailAndATapOnACoastingListOnlyStopsIt() {
            using (var game = AtEarth()) {
                var npc = Entity<Npc>();
                var list = Game.Find<PooledEntityListManager>().listA;
                // A nonzero momentum marks the list as still coasting, so a tap on a card must
                // only zero it and pick no attack target.
                list.currentMomentum = new Vector3(0f, 1f, 0f);
                game.Run("call NpcUnitCardCell.OnPress true");
                game.Run("call NpcUnitCardCell.OnPress false");
                Assert.Equal(Vector3.zero, list.currentMomentum);
                Assert.Null(TibProxy.gameState.MyAttackTarget);

                Entity shown = null;
                TibProxy.Instance.onShowEntityDetailEvent += (s, e) => shown = e.Source;
                // Holding the press for 60 frames counts as a long press: it raises the
                // show-detail event for the NPC and still sets no target.
                game.Run("call NpcUnitCardCell.OnPress true");
                game.Frames(60);
                Assert.Same(npc, shown);
                Assert.Null(TibProxy.gameState.MyAttackTarget);

                // With the list now at rest, a plain tap makes the NPC the attack target.
                game.Run("call NpcUnitCardCell.OnPress true");
                game.Run("call NpcUnitCardCell.OnPress false");
                Assert.Same(npc, TibProxy.gameState.MyAttackTarget);
            }
        }

        [Fact]
        public void AttackDestroysTheNpcAndFollowMovesWithTheTarget() {
            using (var game = AtEarth())
            using (var bob = new Peer(game, "bob")) {
                game.Run("call NpcUnitCardCell.OnPress true");
                game.Run("call NpcUnitCardCell.OnPress false");
                // Starting the attack shows the cancel attack button and a status header naming
                // the target.
                Assert.Contains("CancelActions/cancelAttackButton [button]", game.Run("show"));
                Assert.Equal("Attacking Pirate Scout", TibProxy.gameState.AttackStatusHeader);
                // The wait ends only once the server reports entity 3's hull at 0 and the NPC card
                // is gone; the target then clears, the cancel button hides, and the pilot's hull
                // stands at 84 after the exchange.
                game.Until(() => game.scenes.server.HullOfEntity(3) == 0 && !game.Run("show").Contains("NpcCard"));
                Assert.Null(TibProxy.gameState.MyAttackTarget);
                Assert.Equal(84, TibProxy.gameState.MyShip.Hull);
                Assert.DoesNotContain("cancelAttackButton [button]", game.Run("show"));

                game.scenes.server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                game.Until(() => TibProxy.gameState.Local.Values.OfType<Ship>().Count() == 2);
                var other = TibProxy.gameState.Local.Values.OfType<Ship>().First(s => s.Title == "bob");
                // DoFollow is called on the game state directly, and the wait covers both the
                // follow target being set and the cancel follow button being shown.
                TibProxy.gameState.DoFollow(other);
                game.Until(() => TibProxy.gameState.MyFollowTarget == other && game.Run("show").Contains("cancelFollowButton [button]"));
                // Moving bob one sector east takes the pilot along, the follow target survives the
                // sector change, and the follow status names the new sector.
                game.scenes.server.MoveTo("bob", GameServer.EarthX + 1, GameServer.EarthY);
                game.Until(() => TibProxy.gameState.MyLoc.X == GameServer.EarthX + 1 && TibProxy.gameState.MyFollowTarget != null);
                Assert.Equal("bob", TibProxy.gameState.MyFollowTarget.Title);
                Assert.Contains("followStatus/status: \"In Sector 41,40\"", game.Run("show"));

                // The cancel goes through the same button handler the UI uses.
                game.Run("call TibButtonCancelActiveAction.OnCancelFollow");
                game.Until(() => TibProxy.gameState.MyFollowTarget == null);
                // The server gets the cancel a moment later.
                game.Until(() => game.scenes.server.FollowTargetOf("pilot") < 0);
                // Once the server no longer has the pilot following, bob's move back is not
                // copied, and after 50 frames the pilot is still one sector east.
                game.scenes.server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                game.Frames(50);
                Assert.Equal(GameServer.EarthX + 1, TibProxy.gameState.MyLoc.X);

                // Followed by bob, the own ship's move brings him along, and he arrives as anyone does.
                Func<object[]> arrivals = () => EventLog.Instance.eventLogView.data.values.Select(c => c.cellData)
                    .Where(e => e is EntityArriveEventArgs a && a.Source.Title == "bob").ToArray();
                // Snapshots of bob's arrival entries are compared with Except, so only entries
                // logged after a snapshot count; bob first comes into the pilot's sector so that
                // his follow starts from the same place.
                var before = arrivals();
                game.scenes.server.MoveTo("bob", GameServer.EarthX + 1, GameServer.EarthY);
                game.Until(() => arrivals().Except(before).Any());
                before = arrivals();
                // bob asks the server to follow the pilot's ship by its ID, and the test waits
                // until the server records it.
                bob.Send("FOLLOW", TibProxy.gameState.MyShip.ID.ToString());
                game.Until(() => game.scenes.server.FollowTargetOf("bob") == TibProxy.gameState.MyShip.ID);
                // The West axis is pushed and then released; the pilot must reach Sol, with bob
                // logged there as a new arrival.
                game.Run("call Input.SetAxis West 1");
                game.Run("call Input.SetAxis West 0");
                game.Until(() => TibProxy.gameState.MyLoc.IsSol && arrivals().Except(before).Any());
            }
        }

        [Fact]
        public void AShipWithAHarvesterHarvestsTheAsteroidUntilItMovesOrTheHoldIsFull() {
            using (var game = AtEarth()) {
                var state = TibProxy.gameState;
                // A harvest interval of 300 ms keeps loads arriving within the test's waits.
                game.scenes.server.harvestMs = 300;
                // The item dialog opens on the pilot's ship, item cell 5 is selected and equipped,
                // and the dialog is hidden again, after which the harvest status must turn
                // nonempty.
                game.Run("call ItemManagementDialog.Show TibProxy.gameState.MyShip 1");
                game.Frames(2);
                game.Run("set GeneralEquipmentItemCell[ItemCell5]._toggle.value true");
                game.Run("call ItemManagementDialog.EquipSelectedItem");
                game.Run("call ItemManagementDialog.Hide");
                game.Until(() => state.HarvestStatus != "");
                game.Frames(2);
                var shown = game.Run("show");
                // The header gives the resource and the load size, and the asteroid card shows a
                // countdown under one second, such as 0.3.
                Assert.Contains("harvestStatus/header: \"Harvesting Metals (15 per load)\"", shown);
                Assert.Matches("AsteroidCard[0-9]+/harvestTimer: \"0\\.[0-9]\"", shown);

                // Leaving the sector clears the harvest status.
                game.scenes.server.MoveTo("pilot", GameServer.EarthX, GameServer.EarthY - 1);
                game.Until(() => state.HarvestStatus == "");
                // Back at Earth harvesting resumes with no further command; the waits see a load
                // land and then the hold full at 100 metals with the status cleared, so a full
                // hold stops harvesting.
                game.scenes.server.MoveTo("pilot", GameServer.EarthX, GameServer.EarthY);
                game.Until(() => state.MyShip.Metals == 65);
                game.Until(() => state.MyShip.Metals == 100 && state.HarvestStatus == "");
                game.Frames(2);
                // With harvesting stopped, the asteroid card's timer is gone from the output.
                Assert.DoesNotContain("harvestTimer", game.Run("show"));
            }
        }

        [Fact]
        public void RepairsRestoreHullAndAreRefusedWithoutTheMeans() {
            using (var game = AtEarth())
            using (var bob = new Peer(game, "bob")) {
                var ship = TibProxy.gameState.MyShip;
                // A metal repair at full hull is refused with a popup, which is closed before the
                // damage begins.
                game.Run("call TibButtonMetalRepair.OnPress true");
                game.Until(() => Game.popup.isVisible);
                Assert.Equal("The hull is already full.", Game.popup.messageText.text);
                game.Run("call PopupMessageDialog.closeButton.OnClick");

                game.scenes.server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                // hit records the hull, has bob attack the pilot's ship until the hull drops, then
                // sends ATTACK with -1 so the attack stops; each repair below therefore starts
                // from a damaged hull.
                Action hit = () => {
                    var hull = ship.Hull;
                    bob.Send("ATTACK\t" + ship.ID);
                    game.Until(() => ship.Hull < hull);
                    bob.Send("ATTACK\t-1");
                };
                hit();
                // The metal repair and, after the next hit, the starport repair must each restore
                // the hull to its maximum.
                game.Run("call TibButtonMetalRepair.OnPress true");
                game.Until(() => ship.Hull == ship.MaxHull);

                hit();
                game.Run("call TibButtonStarportRepair.OnPress true");
                game.Until(() => ship.Hull == ship.MaxHull);

                hit();
                // The black dollar repair restores the hull and starts the repair cooldown, and
                // its button then shows 29 as the time left.
                game.Run("call TibButtonBlackDollarRepair.OnPress true");
                game.Until(() => ship.Hull == ship.MaxHull && !TibProxy.gameState.RepairCooldown.IsFinished);
                game.Frames(2);
                Assert.Contains("BlackDollarRepairButton/repairTimer: \"29\"", game.Run("show"));
                hit();
                // A second full repair while the cooldown runs is refused with a popup, and the
                // hull stays damaged.
                game.Run("call TibButtonBlackDollarRepair.OnPress true");
                game.Until(() => Game.popup.isVisible && Game.popup.messageText.text == "Full repair is not ready yet.");
                Assert.True(ship.Hull < ship.MaxHull);
            }
        }

        [Fact]
        public void AFullRepairAtFullHullIsRefusedAndChargesNothing() {
            using (var game = AtEarth()) {
                // At full hull the black dollar repair is refused: the balance stays at 25 and no
                // cooldown starts.
                game.Run("call TibButtonBlackDollarRepair.OnPress true");
                game.Until(() => Game.popup.isVisible);
                Assert.Equal("The hull is already full.", Game.popup.messageText.text);
                Assert.Equal(25, TibProxy.gameState.Bank.BlackDollars);
                Assert.True(TibProxy.gameState.RepairCooldown.IsFinished);
            }
        }

        [Fact]
        public void TheLevelRisesAt100XpAndTheOverlayShowsTheNextLevelsXp() {
            using (var game = AtEarth()) {
                // The sector one east of Earth holds the Mines and a Fighter; each is attacked in
                // turn, and the loop waits for the target to clear before moving on.
                game.scenes.server.MoveTo("pilot", GameServer.EarthX + 1, GameServer.EarthY);
                game.Until(() => game.Run("show").Contains("MinesCard"));
                foreach (var card in new[] { "MinesUnitCardCell", "FighterUnitCardCell" }) {
                    game.Run($"call {card}.OnPress true");
                    game.Run($"call {card}.OnPress false");
                    game.Until(() => TibProxy.gameState.MyAttackTarget == null);
                }
                // These kills take the pilot to level 2, and the overlay on the own ship then
                // shows 300 XP to the next level.
                game.Until(() => TibProxy.gameState.MyShip.Level == 2f);
                game.Run("call PlayerShipUnitCardCell.OnPress true");
                game.Frames(60);
                Assert.Equal("300 XP to Level 3", Game.Find<ActionOverlayDialog>().levelProgress.text);
            }
        }

        /// <summary>
        /// Followed into the next sector, bob keeps his card, which shows the Pirate Frigate's hits
        /// and his level-up.
        /// </summary>
        [Fact]
        public void AFollowedPilotsHitsAndLevelUpShowOnItsCardAndOverlay() {
            using (var game = AtEarth())
            using (var bob = new Peer(game, "bob")) {
                game.scenes.server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                game.Until(() => game.Run("show").Contains("titleLabel: \"bob\""));
                // The pilot follows bob, and the wait is on the server's record of that follow, so
                // bob's next move takes the pilot along.
                TibProxy.gameState.DoFollow(TibProxy.gameState.Local.Values.OfType<Ship>().First(s => s.Title == "bob"));
                game.Until(() => game.scenes.server.FollowTargetOf("pilot") >= 0);
                game.scenes.server.MoveTo("bob", GameServer.EarthX + 1, GameServer.EarthY);
                game.Until(() => game.Run("show").Contains("MinesCard") && game.Run("show").Split('\n').Any(l => l.EndsWith("titleLabel: \"bob\"")));
                // bob's card line is found by its title, and the fourth slash-separated segment of
                // that line is kept as the card's name, used below as the prefix for its hull and
                // level labels.
                var card = game.Run("show").Split('\n').First(l => l.EndsWith("titleLabel: \"bob\"")).Split('/')[3];
                // After bob attacks entity 6, his card's hull label must read 96.
                bob.Send("ATTACK", "6");
                game.Until(() => game.Run("show").Contains(card + "/hullLabel: \"96\""));
                // bob destroys the Mines, then the Fighter: 100 XP, level 2.
                foreach (var id in new[] { 12, 10 }) {
                    bob.Send("ATTACK", id.ToString());
                    game.Until(() => game.scenes.server.HullOfEntity(id) == 0);
                }
                game.Until(() => game.Run("show").Contains(card + "/levelLabel: \"Lv 2.00\""));
                // A long press on bob's card opens the overlay with his level and the XP he needs
                // for level 3.
                game.Run($"call PlayerShipUnitCardCell[{card}].OnPress true");
                game.Frames(60);
                Assert.Equal("LVL 2.00", Game.Find<ActionOverlayDialog>().level.text);
                Assert.Equal("300 XP to Level 3", Game.Find<ActionOverlayDialog>().levelProgress.text);
            }
        }

        [Fact]
        public void HitsOnTheOwnShipFlashInTheAttacksColour() {
            using (var game = AtEarth())
            using (var bob = new Peer(game, "bob")) {
                game.scenes.server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                // The DamageFlash's TweenAlpha is kept to check its state, and the attack type of
                // every combat flash event is collected.
                var flash = Game.Find<DamageFlash>().GetComponent<TweenAlpha>();
                var types = new System.Collections.Generic.List<TheInfiniteBlack.Library.AttackEventType>();
                TibProxy.Instance.onCombatFlashEvent += (s, e) => types.Add(e.AttackType);
                // bob attacks until the first flash event and then stops; that flash must be a
                // Hit, with the tween running.
                bob.Send("ATTACK\t" + TibProxy.gameState.MyShip.ID);
                game.Until(() => types.Count > 0);
                bob.Send("ATTACK\t-1");
                Assert.Equal(TheInfiniteBlack.Library.AttackEventType.Hit, types[0]);
                Assert.True(flash.enabled);
                // The corners flash in the hit's colour, and the flash fades out in half a second.
                Assert.Equal(new Color(1f, 0f, 0f), flash.transform.Find("corners").GetComponent<UISprite>().color);
                Assert.True(flash.value > 0.9f);
                // Sixty frames later the alpha must have faded to 0.
                game.Frames(60);
                Assert.Equal(0f, flash.value);
            }
        }
        /// <summary>
        /// Returns the texts of the overlay's active buttons in grid order, row 1 then row 2, so
        /// hidden buttons leave no gap in the result.
        /// </summary>
        private static string[] OverlayLabels() {
            var overlay = Game.Find<ActionOverlayDialog>();
            return new[] { overlay.button_1_1, overlay.button_1_2, overlay.button_1_3, overlay.button_2_1, overlay.button_2_2, overlay.button_2_3 }
                .Where(b => b.gameObject.activeSelf).Select(b => b.text).ToArray();
        }

        [Fact]
        public void TheOverlayShowsEachRelationsButtonsAndTheyAct() {
            using (var game = AtEarth())
            using (var bob = new Peer(game, "bob", true))
            using (var carl = new Peer(game, "carl")) {
                // A long press on the own ship shows its name, level 1, 100 XP to level 2, 50
                // metals and the five own-ship buttons.
                game.Run("call PlayerShipUnitCardCell.OnPress true");
                game.Frames(60);
                var overlay = Game.Find<ActionOverlayDialog>();
                Assert.True(overlay.isVisible);
                Assert.Equal("pilot", overlay.title.text);
                Assert.Equal("LVL 1.00", overlay.level.text);
                Assert.Equal("100 XP to Level 2", overlay.levelProgress.text);
                Assert.Equal("50", overlay.metals.text);
                Assert.Equal(new[] { "REPAIR", "INVENTORY", "MY INFO", "AUCTION", "JETTISON" }, OverlayLabels());
                // button_2_3 is the last active button, JETTISON, and pressing it opens the
                // jettison dialog.
                game.Run("call ActionOverlayDialog.button_2_3.OnPress true");
                game.Run("call ActionOverlayDialog.button_2_3.OnPress false");
                Assert.True(Game.Find<JettisonResourcesDialog>().isVisible);

                game.scenes.server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                game.scenes.server.MoveTo("carl", GameServer.EarthX, GameServer.EarthY);
                game.Until(() => TibProxy.gameState.Local.Values.OfType<Ship>().Count() == 3);
                var ships = TibProxy.gameState.Local.Values.OfType<Ship>().ToDictionary(s => s.Title);

                // For bob the overlay offers ATTACK first; selecting button_1_1 makes him the
                // attack target until his hull drops, and deselecting it clears the target.
                ships["bob"].OnLongPress();
                game.Frames(2);
                Assert.Equal(new[] { "ATTACK", "FOLLOW", "REPAIR", "INFO", "TRANSFER", "TRADE" }, OverlayLabels());
                game.Run("set ActionOverlayDialog.button_1_1.isSelected true");
                Assert.Same(ships["bob"], TibProxy.gameState.MyAttackTarget);
                game.Until(() => ships["bob"].Hull < ships["bob"].MaxHull);
                game.Run("set ActionOverlayDialog.button_1_1.isSelected false");
                Assert.Null(TibProxy.gameState.MyAttackTarget);

                // carl's overlay has no REPAIR; button_1_2 makes the pilot follow him, and
                // button_2_2 opens the transfer dialog.
                ships["carl"].OnLongPress();
                game.Frames(2);
                Assert.Equal(new[] { "ATTACK", "FOLLOW", "INFO", "TRANSFER", "TRADE" }, OverlayLabels());
                game.Run("set ActionOverlayDialog.button_1_2.isSelected true");
                game.Until(() => TibProxy.gameState.MyFollowTarget == ships["carl"]);
                game.Run("call ActionOverlayDialog.button_2_2.OnPress true");
                game.Run("call ActionOverlayDialog.button_2_2.OnPress false");
                Assert.True(Game.Find<TransferResourcesDialog>().isVisible);

                // Once carl is on the friend list, his overlay shows REPAIR in place of ATTACK,
                // and the follow button stays selected because the pilot still follows him.
                TibProxy.mySettings.Social.FriendList.Add(new TheInfiniteBlack.Library.Client.Settings.StringFilter { Value = "carl" });
                ships["carl"].OnLongPress();
                game.Frames(2);
                Assert.Equal(new[] { "REPAIR", "FOLLOW", "INFO", "TRANSFER", "TRADE" }, OverlayLabels());
                Assert.True(overlay.button_1_2.isSelected);
            }
        }

        [Fact]
        public void ShipDetailsShowTheStatsAndTheInventoryKeepsTheMapControlsOff() {
            using (var game = AtEarth()) {
                var ship = TibProxy.gameState.MyShip;
                ship.OnLongPress();
                game.Frames(2);
                // On the own ship's overlay, button_2_1 opens its details dialog.
                game.Run("call ActionOverlayDialog.button_2_1.OnPress true");
                game.Run("call ActionOverlayDialog.button_2_1.OnPress false");
                var details = Game.Find<ShipDetailsDialog>();
                Assert.True(details.isVisible);
                Assert.Equal("pilot", details.title.text);
                Assert.Equal("AXON", details.shipClass.text);
                // The equip points line uses the ship's own UsedEP and MaxEP values, and the ship
                // image is a texture 256 pixels wide.
                Assert.Equal($"{ship.UsedEP} of {ship.MaxEP} Equip Points", details.equipPoints.text);
                Assert.StartsWith("Level: 1.00\nWeapon: ", details.offensiveStats.text);
                Assert.StartsWith("Hull: 100 / 100\nArmor: ", details.defensiveStats.text);
                Assert.Equal(256, details.image.mainTexture.width);

                // ShowInventory swaps the details dialog for the item dialog and turns off the
                // sector map's control events.
                details.ShowInventory();
                game.Frames(2);
                Assert.False(details.isVisible);
                Assert.True(Game.Find<ItemManagementDialog>().isVisible);
                Assert.False(TheInfiniteBlack.Unity.Map.SectorMap.Instance.controller.mapControlEventsEnabled);
            }
        }

        [Fact]
        public void PortraitsLoadBySizeShowTheDefaultWhenOffAndLoadAfterAFailure() {
            // A fresh web root in the temp folder gets the motd and server info files plus a 64
            // folder holding one pilot.png copied from the 128 stubs, so a load at size 64 returns
            // a texture 128 pixels wide.
            var web = Path.Combine(Path.GetTempPath(), "game-tests-web-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(web, "portraits", "64"));
            foreach (var file in new[] { "motd.txt", "serverInfo.txt" }) {
                File.Copy(Path.Combine(Start.StartSettings.ProjectRoot(), "stubs", "web", file), Path.Combine(web, file));
            }
            File.Copy(Path.Combine(Start.StartSettings.ProjectRoot(), "stubs", "web", "portraits", "128", "pilot.png"), Path.Combine(web, "portraits", "64", "pilot.png"));
            try {
                using (var game = new Game(null, s => s.settings.webRoot = web).AtLogin()) {
                    var manager = PortraitManager.Instance;
                    // With an expire time of 0, ann loads once her file is copied in, even though
                    // the earlier attempt failed.
                    manager.defaultCacheExpireTime = 0f;
                    var portrait = new GameObject("portrait", typeof(UITexture)).GetComponent<UITexture>();
                    // load clears the texture, runs LoadPortrait wrapped in Then so that a flag is
                    // set when it ends, waits for the flag and returns whatever texture was
                    // assigned; null means nothing loaded.
                    Func<string, int, Texture> load = (name, size) => {
                        portrait.mainTexture = null;
                        var done = false;
                        manager.StartCoroutine(Then(manager.LoadPortrait(name, size, portrait), () => done = true));
                        game.Until(() => done);
                        return portrait.mainTexture;
                    };

                    Assert.Equal(128, load("pilot", 64).width);
                    Assert.Null(load("ann", 64));
                    File.Copy(Path.Combine(web, "portraits", "64", "pilot.png"), Path.Combine(web, "portraits", "64", "ann.png"));
                    Assert.Equal(128, load("ann", 64).width);

                    // In a full cache, a portrait just shown is kept and the least recently shown one
                    // makes room.
                    Directory.CreateDirectory(Path.Combine(web, "portraits", "32"));
                    foreach (var name in new[] { "a", "b", "c" }) {
                        File.Copy(Path.Combine(web, "portraits", "64", "pilot.png"), Path.Combine(web, "portraits", "32", name + ".png"));
                    }
                    manager.defaultCacheExpireTime = 1000f;
                    // With a two-entry cache, a and b fill it and a is shown again, so loading c
                    // drops b as the least recently shown, and a still comes back as the same
                    // texture object.
                    manager.defaultMaxCacheSize = 2;
                    var a = load("a", 32);
                    load("b", 32);
                    Assert.Same(a, load("a", 32));
                    load("c", 32);
                    Assert.Same(a, load("a", 32));

                    // With portraits turned off in the system settings, even a portrait that
                    // exists yields the first cache definition's default texture.
                    TibProxy.accountManager.systemSettings.ShowPortraits = false;
                    Assert.Same(manager.cacheDefinitions[0].defaultTexture, load("pilot", 128));
                }
            }
            finally {
                // The temporary web root is removed even when an assertion fails.
                Directory.Delete(web, true);
            }
        }

        /// <summary>
        /// Yielding the inner enumerator makes Unity run that coroutine to its end before then is
        /// called, which tells the caller when LoadPortrait has finished.
        /// </summary>
        private static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, Action then) {
            yield return routine;
            then();
        }
    }
}
