using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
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
        /// A second player: a raw protocol client on its own socket.
        /// </summary>
        private sealed class OtherPlayer : IDisposable {
            private readonly TcpClient _client;
            private readonly StreamWriter _writer;

            public OtherPlayer(Game game, string name, bool hardcore) {
                _client = new TcpClient("127.0.0.1", game.scenes.server.Port);
                _writer = new StreamWriter(_client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                Send("CREATE\t0\t" + name + "\tpw\t" + (hardcore ? "1" : "0") + "\tv");
                game.Until(() => game.scenes.server.IsOnline(name));
            }

            public void Send(string line) {
                _writer.WriteLine(line);
            }

            public void Dispose() {
                _client.Close();
            }
        }

        /// <summary>
        /// Logged in as pilot and moved to Earth, with quick attacks.
        /// </summary>
        private static Game AtEarth() {
            var game = new Game().AtLogin();
            game.scenes.server.attackCooldownMs = 50;
            game.CreateAccount("pilot", "secret", "secret");
            game.Until(() => game.inMainScene);
            game.scenes.server.MoveTo("pilot", GameServer.EarthX, GameServer.EarthY);
            game.Until(() => Titles.All(game.Run("show").Contains));
            return game;
        }

        private static readonly string[] Titles = new[] { "Earth", "Pirate Scout", "Earth Starport", "Metals", "Metal Asteroid" }
            .Select(t => "titleLabel: \"" + t + "\"").ToArray();

        private static T Entity<T>() where T : Entity {
            return TibProxy.gameState.Local.Values.OfType<T>().First();
        }

        [Fact]
        public void ListsShowTheSectorsEntitiesAndFollowArrivalsAndExits() {
            using (var game = AtEarth())
            using (var bob = new OtherPlayer(game, "bob", false)) {
                Assert.Contains("ListA/ShipCard001/titleLabel: \"pilot\"", game.Run("show"));
                var list = Game.Find<PooledEntityListManager>().listA;
                Assert.Equal(6, list.data.Count);
                Assert.False(Game.Find<PooledEntityListManager>().listB.gameObject.activeSelf);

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
                list.currentMomentum = new Vector3(0f, 1f, 0f);
                game.Run("call NpcUnitCardCell.OnPress true");
                game.Run("call NpcUnitCardCell.OnPress false");
                Assert.Equal(Vector3.zero, list.currentMomentum);
                Assert.Null(TibProxy.gameState.MyAttackTarget);

                Entity shown = null;
                TibProxy.Instance.onShowEntityDetailEvent += (s, e) => shown = e.Source;
                game.Run("call NpcUnitCardCell.OnPress true");
                game.Frames(60);
                Assert.Same(npc, shown);
                Assert.Null(TibProxy.gameState.MyAttackTarget);

                game.Run("call NpcUnitCardCell.OnPress true");
                game.Run("call NpcUnitCardCell.OnPress false");
                Assert.Same(npc, TibProxy.gameState.MyAttackTarget);
            }
        }

        [Fact]
        public void AttackDestroysTheNpcAndFollowMovesWithTheTarget() {
            using (var game = AtEarth())
            using (var bob = new OtherPlayer(game, "bob", false)) {
                game.Run("call NpcUnitCardCell.OnPress true");
                game.Run("call NpcUnitCardCell.OnPress false");
                Assert.Contains("CancelActions/cancelAttackButton [button]", game.Run("show"));
                Assert.Equal("Attacking Pirate Scout", TibProxy.gameState.AttackStatusHeader);
                game.Until(() => game.scenes.server.HullOfEntity(3) == 0 && !game.Run("show").Contains("NpcCard"));
                Assert.Null(TibProxy.gameState.MyAttackTarget);
                Assert.Equal(84, TibProxy.gameState.MyShip.Hull);
                Assert.DoesNotContain("cancelAttackButton [button]", game.Run("show"));

                game.scenes.server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                game.Until(() => TibProxy.gameState.Local.Values.OfType<Ship>().Count() == 2);
                var other = TibProxy.gameState.Local.Values.OfType<Ship>().First(s => s.Title == "bob");
                TibProxy.gameState.DoFollow(other);
                game.Until(() => TibProxy.gameState.MyFollowTarget == other && game.Run("show").Contains("cancelFollowButton [button]"));
                game.scenes.server.MoveTo("bob", GameServer.EarthX + 1, GameServer.EarthY);
                game.Until(() => TibProxy.gameState.MyLoc.X == GameServer.EarthX + 1 && TibProxy.gameState.MyFollowTarget != null);
                Assert.Equal("bob", TibProxy.gameState.MyFollowTarget.Title);

                game.Run("call TibButtonCancelActiveAction.OnCancelFollow");
                game.Until(() => TibProxy.gameState.MyFollowTarget == null);
                game.scenes.server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                game.Frames(50);
                Assert.Equal(GameServer.EarthX + 1, TibProxy.gameState.MyLoc.X);
            }
        }

        [Fact]
        public void RepairsRestoreHullAndAreRefusedWithoutTheMeans() {
            using (var game = AtEarth())
            using (var bob = new OtherPlayer(game, "bob", false)) {
                var ship = TibProxy.gameState.MyShip;
                game.Run("call TibButtonMetalRepair.OnPress true");
                game.Until(() => Game.popup.isVisible);
                Assert.Equal("The hull is already full.", Game.popup.messageText.text);
                game.Run("call PopupMessageDialog.closeButton.OnClick");

                game.scenes.server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                Action hit = () => {
                    var hull = ship.Hull;
                    bob.Send("ATTACK\t" + ship.ID);
                    game.Until(() => ship.Hull < hull);
                    bob.Send("ATTACK\t-1");
                };
                hit();
                game.Run("call TibButtonMetalRepair.OnPress true");
                game.Until(() => ship.Hull == ship.MaxHull);

                hit();
                game.Run("call TibButtonStarportRepair.OnPress true");
                game.Until(() => ship.Hull == ship.MaxHull);

                hit();
                game.Run("call TibButtonBlackDollarRepair.OnPress true");
                game.Until(() => ship.Hull == ship.MaxHull && !TibProxy.gameState.RepairCooldown.IsFinished);
                game.Frames(2);
                Assert.Contains("BlackDollarRepairButton/repairTimer: \"29\"", game.Run("show"));
                hit();
                game.Run("call TibButtonBlackDollarRepair.OnPress true");
                game.Until(() => Game.popup.isVisible && Game.popup.messageText.text == "Full repair is not ready yet.");
                Assert.True(ship.Hull < ship.MaxHull);
            }
        }

        [Fact]
        public void HitsOnTheOwnShipFlashInTheAttacksColour() {
            using (var game = AtEarth())
            using (var bob = new OtherPlayer(game, "bob", false)) {
                game.scenes.server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                var flash = Game.Find<DamageFlash>().GetComponent<TweenAlpha>();
                var types = new System.Collections.Generic.List<TheInfiniteBlack.Library.AttackEventType>();
                TibProxy.Instance.onCombatFlashEvent += (s, e) => types.Add(e.AttackType);
                bob.Send("ATTACK\t" + TibProxy.gameState.MyShip.ID);
                game.Until(() => types.Count > 0);
                bob.Send("ATTACK\t-1");
                Assert.Equal(TheInfiniteBlack.Library.AttackEventType.Hit, types[0]);
                Assert.True(flash.enabled);
            }
        }
    }
}
