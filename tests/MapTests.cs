/*
 * Drives the main scene through the game's command channel ("call", "set" and "show") and checks
 * the map tiles, HUD labels, camera, course and jumps that result. Each test starts from AtEarth,
 * which logs a new account in and waits until the ship and the map camera sit at Earth. Results
 * are read either from the client's gameState or from the text dump of "show", whose sector lines
 * Line picks out. Server timings on game.scenes.server are shortened first so moves and jumps
 * finish within a few frames. Sector coordinates in the dump and in the CurrentSector label run
 * one above MyLoc's, so MyLoc 39,39 at Earth is shown as 40,40.
 */
using System;
using System.Linq;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using Xunit;

namespace Tests {
    /// <summary>
    /// The main scene's map, HUD, moves and jumps, from the start, against the server stand-in.
    /// </summary>
    public class MapTests {
        /// <summary>
        /// Logged in, jumped to Earth (40,40 as shown), with short server waits.
        /// </summary>
        private static Game AtEarth(int moveCooldownMS = 50) {
            var game = new Game().AtLogin();
            // Set before the account exists so the first moves already use this cooldown; the
            // movement test passes 300 so the button's not-ready state lasts long enough to
            // observe.
            game.scenes.server.MoveCooldownMS = moveCooldownMS;
            // Zero jump time lets the Earth jump below land without a countdown; the test that
            // needs to read the timer raises JumpMS itself.
            game.scenes.server.JumpMS = 0;
            game.CreateAccount("pilot", "secret", "secret");
            game.Until(() => game.inMainScene);
            // The Earth jump is pressed through its button, as a player would; the next waits
            // cover the arrival, the camera following and the jump timer appearing.
            game.Run("call TibButtonBuyJump[EarthJump].OnPress true");
            game.Until(() => TibProxy.gameState.MyLoc.IsSol);
            // Sector 39,39 in map coordinates is the ship's MyLoc at Earth, which the dump labels
            // 40,40.
            var earth = SectorMap.Instance.SectorCoordsToWorldCoords(39, 39);
            // Waits both for the camera to finish moving over the ship (within 0.01 world units on
            // x) and for the jump timer to be active, so every test starts with the HUD settled.
            game.Until(() => Mathf.Abs(SectorMap.Instance.controller.mapCamera.transform.position.x - earth.x) < 0.01f
                && Game.Find<TibJumpTimer>().gameObject.activeInHierarchy);
            return game;
        }

        /// <summary>
        /// Returns the first dump line that starts with start, with trailing whitespace such as a
        /// carriage return removed; when no line matches it returns an empty string, so a missing
        /// sector fails the assertion on its content instead of throwing.
        /// </summary>
        private static string Line(string shown, string start) {
            return (shown.Split('\n').FirstOrDefault(l => l.StartsWith(start)) ?? "").TrimEnd();
        }

        [Fact]
        public void MapShowsTheLayersPlayersAndTimerAroundTheShip() {
            using (var game = AtEarth()) {
                using (var bob = new Peer(game, "bob")) {
                    // The second player buys the Earth jump over its raw connection and lands in
                    // the ship's sector, so that tile gains a players list.
                    bob.Send("PURCHASE", "EarthJump");
                    game.Until(() => TibProxy.gameState.MyLoc.PlayerCount == 2);
                    // Two frames let the map redraw its tiles after the state change before the
                    // dump is taken.
                    game.Frames(2);
                    var shown = game.Run("show");
                    // The whole 40,40 line is matched: sector and border layers first, then
                    // planet, starport and the ship's own-sector marker, and after the bar the
                    // other player's name behind white colour markup.
                    Assert.Matches("^  40,40: map_sector_blue map_border_blue .* map_planet map_starport map_my_sector_a \\| players: \\[FFFFFF\\]bob$", Line(shown, "  40,40:"));
                    Assert.Contains("map_asteroid_", Line(shown, "  41,40:"));
                    // Passing the dump as the message prints it whenever the 41,41 line is missing
                    // or too short.
                    Assert.True(Line(shown, "  41,41:").Length > 10, shown);
                    // Ending in "timer:" and digits, the invasion tile carries a countdown.
                    Assert.Matches("map_invasion_pirate \\| timer: [0-9]+$", Line(shown, "  41,41:"));
                    Assert.Contains("map_border_grey", Line(shown, "  39,39:"));
                }
                // The other player logged off: gone from the sector and its list.
                game.Until(() => TibProxy.gameState.MyLoc.PlayerCount == 1);
                game.Frames(2);
                // With only the pilot left, the tile line has no players part at all.
                Assert.DoesNotContain("players:", Line(game.Run("show"), "  40,40:"));
            }
        }

        [Fact]
        public void EachAsteroidOnTheMapIsTheAsteroidOfItsSector() {
            using (var game = AtEarth()) {
                // Waits until the asteroid entity has arrived among the local entities, then
                // checks there is exactly one and that its class is the sector's asteroid.
                game.Until(() => TibProxy.gameState.Local.Values.OfType<Asteroid>().Any());
                Assert.Equal(TibProxy.gameState.Local.Values.OfType<Asteroid>().Single().Class, TibProxy.gameState.MyLoc.Asteroid);
                var shown = game.Run("show");
                Assert.Contains("map_asteroid_metal", Line(shown, "  40,40:"));
                Assert.Contains("map_asteroid_ice", Line(shown, "  41,40:"));
                Assert.Contains("map_asteroid_darkmatter", Line(shown, "  39,40:"));
                // Sector 39,41 has no asteroid, so its line has no asteroid layer.
                Assert.DoesNotContain("map_asteroid_", Line(shown, "  39,41:"));
            }
        }

        [Fact]
        public void PlayerListCountsTheNamesItLeavesOutPerRelation() {
            using (var game = AtEarth()) {
                // The live friend list in the client's settings; adding to it here changes how the
                // players are grouped without opening the settings window.
                var friends = TibProxy.gameState.MySettings.Social.FriendList;
                // Each peer waits in its constructor until the server lists it online, so all six
                // are logged in before any of them jumps.
                var others = new[] { "f1", "f2", "f3", "f4", "n1", "n2" }.Select(n => new Peer(game, n)).ToList();
                // try/finally disposes every peer even when an assertion fails, so no connection
                // outlives the game.
                try {
                    foreach (var name in new[] { "f1", "f2", "f3", "f4" }) {
                        friends.Add(new TheInfiniteBlack.Library.Client.Settings.StringFilter { Value = name });
                    }
                    others.ForEach(o => o.Send("PURCHASE", "EarthJump"));
                    // Seven is the pilot plus the six peers.
                    game.Until(() => TibProxy.gameState.MyLoc.PlayerCount == 7);
                    game.Frames(2);
                    // Four friends fill the list's four lines; the two others are counted.
                    Assert.EndsWith(", ... 2 more", Line(game.Run("show"), "  40,40:"));
                }
                finally {
                    others.ForEach(o => o.Dispose());
                }
            }
        }

        [Fact]
        public void ZoomWheelPinchSwipeAndCentreMoveTheMapCamera() {
            using (var game = AtEarth()) {
                var controller = SectorMap.Instance.controller;
                var camera = controller.mapCamera;
                var size = camera.orthographicSize;
                // The zoom-in button acts while held: five frames pressed shrink the orthographic
                // size, and the release stops it.
                game.Run("call MapZoomButton[ZoomIn].OnPress true");
                game.Frames(5);
                game.Run("call MapZoomButton[ZoomIn].OnPress false");
                Assert.True(camera.orthographicSize < size);

                size = camera.orthographicSize;
                game.Run("call FallthroughNGUIEventHandler.OnScroll -0.5");
                // A scroll of -0.5 grows the size by 0.5 times scrollWheelFactor, so scrolling
                // down zooms out; compared to three decimals.
                Assert.Equal(size + 0.5f * controller.scrollWheelFactor, camera.orthographicSize, 3);

                size = camera.orthographicSize;
                // Two-finger start, pinch-in and pinch end at the same point; the 30 frames
                // between give the zoom time to apply, and pinching in zooms out.
                game.Run("call EasyTouch.Raise On_TouchStart2Fingers 640 360 2 0");
                game.Run("call EasyTouch.Raise On_PinchIn 640 360 2 10");
                game.Frames(30);
                game.Run("call EasyTouch.Raise On_PinchEnd 640 360 2 0");
                Assert.True(camera.orthographicSize > size);

                var home = camera.transform.position;
                // A one-finger swipe 300 pixels to the left drags the map, moving the camera more
                // than one world unit toward +x.
                game.Run("call EasyTouch.Raise On_SwipeStart 640 360 1 0");
                game.Run("call EasyTouch.Raise On_Swipe 340 360 1 0");
                game.Run("call EasyTouch.Raise On_SwipeEnd 340 360 1 0");
                game.Frames(10);
                Assert.True(camera.transform.position.x > home.x + 1);
                // Idle for the recenter delay: back over the ship.
                game.Frames(150);
                // Compared to one decimal only, since the camera eases back.
                Assert.Equal(home.x, camera.transform.position.x, 1);

                game.Run("call EasyTouch.Raise On_SwipeStart 640 360 1 0");
                game.Run("call EasyTouch.Raise On_Swipe 340 360 1 0");
                game.Run("call EasyTouch.Raise On_SwipeEnd 340 360 1 0");
                game.Frames(10);
                // The centre button brings the camera back sooner than the idle delay: 40 frames
                // here against 150 above.
                game.Run("call MapZoomButton[ZoomCenterMap].OnPress true");
                game.Run("call MapZoomButton[ZoomCenterMap].OnPress false");
                game.Frames(40);
                Assert.Equal(home.x, camera.transform.position.x, 1);
            }
        }

        [Fact]
        public void TapAndWaypointsKeypadSetTheCourse() {
            using (var game = AtEarth()) {
                var course = TibProxy.gameState.Course;
                // Paused so the tap and the waypoints only build the course and the ship does not
                // start moving during the checks.
                course.Pause();
                // Two tiles right of the centre of the screen: the sector east of the ship.
                var camera = SectorMap.Instance.controller.mapCamera;
                // On an orthographic camera the screen height spans twice orthographicSize world
                // units, so pixels per unit are height over that, and times tileSize give one tile
                // in pixels; a 720-pixel-high screen with size 9 and tileSize 1 gives 40, so the
                // tap lands at x 680.
                var pixels = Screen.height / (2f * camera.orthographicSize) * SectorMap.Instance.tileSize;
                game.Run($"call EasyTouch.Raise On_SimpleTap {640 + pixels} 360 1 0");
                // A single-step course to the ship's east neighbour.
                Assert.Equal(1, course.Count);
                Assert.True(course.IsInCourse(TibProxy.gameState.MyLoc.E));

                game.Run("call SBUIButton[SetCourseButton].OnPress true");
                game.Run("call SBUIButton[SetCourseButton].OnPress false");
                var dialog = DialogManager.GetDialog<WaypointsDialog>();
                Assert.True(dialog.isVisible);
                game.Run("call WaypointsDialog.OnKeypad_8");
                game.Run("call WaypointsDialog.OnKeypad_5");
                Assert.Equal("5", dialog.inputX.text);
                game.Run("call WaypointsDialog.OnKeypad_0");
                Assert.Equal("50", dialog.inputX.text);
                // Tab moves to Y; with Y empty, setting the course does nothing.
                game.Run("call Input.SetKey Tab true");
                game.Run("call Input.SetKey Tab false");
                game.Run("call WaypointsDialog.setCourseBtn.OnPress true");
                game.Run("call WaypointsDialog.setCourseBtn.OnPress false");
                Assert.True(dialog.isVisible);
                game.Run("call WaypointsDialog.OnKeypad_4");
                game.Run("call WaypointsDialog.OnKeypad_2");
                Assert.Equal("42", dialog.inputY.text);
                game.Run("call WaypointsDialog.setCourseBtn.OnPress true");
                game.Run("call WaypointsDialog.setCourseBtn.OnPress false");
                Assert.False(dialog.isVisible);
                // The waypoint 50,42 is in shown coordinates, like the dump: from 40,40 it is 10
                // and 2 sectors away, and the course takes 10 moves, the larger of the two, with
                // the first step diagonal (map_line_se_on at 40,40, map_in_course_a at 41,41).
                Assert.Equal(10, course.Count);
                game.Frames(2);
                var shown = game.Run("show");
                Assert.Contains("map_in_course_a", Line(shown, "  41,41:"));
                Assert.Contains("map_line_se_on", Line(shown, "  40,40:"));
                // The course status reads paused because Pause was called before the course was
                // set.
                Assert.Contains("FloatingStatus/courseStatus/header: \"Course paused\"", shown);
                Assert.Contains("FloatingStatus/courseStatus/status: \"Sector 50,42 (10 moves)\"", shown);
            }
        }

        [Fact]
        public void MoveButtonKeysAndCourseMoveTheShipSectorBySector() {
            using (var game = AtEarth(300)) {
                var state = TibProxy.gameState;
                var button = Game.Find<MovementButton>();
                // No course: a tap asks for one.
                game.Run("call MovementButton.OnPress true");
                game.Run("call MovementButton.OnPress false");
                // The popup shows the button's own courseNeededText, and it is closed before the
                // next step.
                Assert.Equal(button.courseNeededText, Game.popup.messageText.text);
                game.Run("call PopupMessageDialog.OnCloseClicked");
                // A hold opens the waypoints dialog once; lifting the finger then opens nothing.
                game.Run("call MovementButton.OnPress true");
                // Sixty frames pressed count as a hold; the dialog is cancelled before the release
                // so that the release is checked on its own.
                game.Frames(60);
                Assert.True(DialogManager.GetDialog<WaypointsDialog>().isVisible);
                game.Run("call WaypointsDialog.DoCancel");
                game.Run("call MovementButton.OnPress false");
                Assert.False(DialogManager.GetDialog<WaypointsDialog>().isVisible);

                // Setting the East axis to 1 then 0 is one key press: one sector east, MyLoc X 39
                // to 40.
                game.Run("call Input.SetAxis East 1");
                game.Run("call Input.SetAxis East 0");
                game.Until(() => state.MyLoc.X == 40);
                game.Frames(1);
                // Right after the move the cooldown is running, so the label is not yet the ready
                // text; it turns ready once the cooldown ends.
                Assert.NotEqual(button.jumpReadyText, button.buttonLabel.text);
                game.Until(() => button.buttonLabel.text == button.jumpReadyText);

                // Two sectors east, set while paused; taps resume, pause and resume the course.
                state.Course.Pause();
                // Course.Set takes shown coordinates: 43,40 is MyLoc 42,39, two sectors east of X
                // 40.
                state.Course.Set(43, 40);
                game.Frames(20);
                // With a course set but paused, the label shows the course-ready text and the ship
                // has not moved.
                Assert.Equal(button.jumpReadyCourseSetText, button.buttonLabel.text);
                Assert.Equal(40, state.MyLoc.X);
                // The first tap resumes the course; one step taken, one step left.
                game.Run("call MovementButton.OnPress true");
                game.Run("call MovementButton.OnPress false");
                game.Until(() => state.MyLoc.X == 41);
                Assert.Equal(1, state.Course.Count);
                game.Run("call MovementButton.OnPress true");
                game.Run("call MovementButton.OnPress false");
                // The second tap pauses the course, the third resumes it and the last step empties
                // it.
                Assert.True(state.Course.Paused);
                game.Run("call MovementButton.OnPress true");
                game.Run("call MovementButton.OnPress false");
                game.Until(() => state.MyLoc.X == 42);
                Assert.Equal(0, state.Course.Count);
                game.Frames(2);
                var shown = game.Run("show");
                // MyLoc X 42 is shown as 43 both in the sector label and on the map.
                Assert.Contains("CurrentSector: \"[FFFFFF][43/40]\"", shown);
                Assert.Contains("map_my_sector_a", Line(shown, "  43,40:"));
            }
        }

        [Fact]
        public void CancelButtonsShowAgainAfterADisableAndTheStarportRepairKeyRepairsOnlyWhenUsedAtAStarport() {
            using (var game = AtEarth()) {
                var ship = TibProxy.gameState.MyShip;
                // Attacking the NPC card starts a fight; waiting until the hull drops shows the
                // NPC has hit back.
                game.Run("call NpcUnitCardCell.OnPress true");
                game.Run("call NpcUnitCardCell.OnPress false");
                game.Until(() => ship.Hull < 100);
                var cancel = Game.Find<TibButtonCancelActiveAction>();
                // Disabling and re-enabling the cancel component must show the cancel-attack
                // button again while the attack is still active.
                cancel.enabled = false;
                cancel.enabled = true;
                game.Frames(1);
                Assert.Contains("CancelActions/cancelAttackButton [button]", game.Run("show"));
                // Ends the attack so later hull checks are not disturbed by more damage.
                game.Run("call TibButtonCancelActiveAction.OnCancelAttack");

                // Pressed and released one sector east, where there is no starport: back at Earth
                // nothing is repaired until the key is used there.
                game.scenes.server.MoveTo("pilot", Server.GameServer.EarthX + 1, Server.GameServer.EarthY);
                game.Until(() => TibProxy.gameState.MyLoc.X == Server.GameServer.EarthX + 1);
                game.Run("call Input.SetAxis \"Starport Repair\" 1");
                game.Frames(1);
                game.Run("call Input.SetAxis \"Starport Repair\" 0");
                game.Frames(1);
                game.scenes.server.MoveTo("pilot", Server.GameServer.EarthX, Server.GameServer.EarthY);
                // Waits until the Earth starport is among the local entities.
                game.Until(() => TibProxy.gameState.Local.StarPort != null);
                game.Frames(2);
                // Frames, a 200 ms sleep and more frames leave time for any repair the earlier key
                // press could have caused; the hull must still be damaged.
                System.Threading.Thread.Sleep(200);
                game.Frames(2);
                Assert.True(ship.Hull < 100);
                game.Run("call Input.SetAxis \"Starport Repair\" 1");
                game.Frames(1);
                game.Run("call Input.SetAxis \"Starport Repair\" 0");
                // Used at Earth, the same key repairs the hull to 100.
                game.Until(() => ship.Hull == 100);
            }
        }

        [Fact]
        public void JumpsChargeBlackDollarsAndAreRefusedWithoutThem() {
            using (var game = AtEarth()) {
                var state = TibProxy.gameState;
                // A new account starts with 20 BlackDollars; the rift jump below takes 10 and the
                // Earth jump 5, leaving 5, less than another rift jump costs.
                Assert.Equal(20, state.Bank.BlackDollars);
                // A 1500 ms jump keeps the countdown up long enough to read it; the label shows
                // 01.
                game.scenes.server.JumpMS = 1500;
                game.Run("call TibButtonBuyJump[RiftJump].OnPress true");
                game.Until(() => !state.EarthJumpTime.IsFinished);
                game.Frames(1);
                Assert.Equal("01", Game.Find<TibJumpTimer>().GetComponent<UILabel>().text);
                Assert.Equal(10, state.Bank.BlackDollars);
                game.Until(() => state.MyLoc.Rift);
                // The rift jump keeps the X coordinate, MyLoc 39 as at Earth.
                Assert.Equal(39, state.MyLoc.X);

                // The Earth jump key, back to normal space.
                game.scenes.server.JumpMS = 0;
                // A frame between setting and clearing the axis lets the key be read as pressed.
                Input.SetAxis("Earth Jump", 1);
                game.Frames(1);
                Input.SetAxis("Earth Jump", 0);
                game.Until(() => state.MyLoc.IsSol);
                Assert.Equal(5, state.Bank.BlackDollars);

                game.Run("call TibButtonBuyJump[RiftJump].OnPress true");
                // Refused: a popup names the cost, the balance stays at 5, the ship stays in
                // normal space and the HUD label shows the same 5.
                game.Until(() => Game.popup.isVisible);
                Assert.Equal("Not enough BlackDollars: the jump costs 10.", Game.popup.messageText.text);
                Assert.Equal(5, state.Bank.BlackDollars);
                Assert.True(state.MyLoc.IsSol);
                Assert.Contains("blackDollarsLabel: \"5\"", game.Run("show"));
            }
        }

        [Fact]
        public void HudShowsMoneyCargoHullSectorAndPing() {
            using (var game = AtEarth()) {
                var shown = game.Run("show");
                // Starting balances: 1,000 credits with a thousands separator and 20 BlackDollars;
                // metals and ping are compared with the live state values rather than fixed
                // numbers.
                Assert.Contains("InfoBar/creditsLabel: \"1,000\"", shown);
                Assert.Contains("InfoBar/blackDollarsLabel: \"20\"", shown);
                Assert.Contains($"InfoBar/metalsLabel: \"{TibProxy.gameState.MyShip.Metals}\"", shown);
                Assert.Contains("InfoBar/hullLabel: \"100\"", shown);
                // At full hull the hull label is white.
                Assert.Equal(Color.white, Game.Find<InfoBar>().hullLabel.color);
                Assert.Contains($"Ping: \"{TibProxy.gameState.Net.Ping}ms\"", shown);
                // A new screen size gets its best-fit height, and later changes still apply.
                Screen.SetResolution(768, 1024, false);
                game.Frames(1);
                // Picks the UI root that manages its own scale; its manualHeight is recomputed
                // within one frame for the new portrait resolution.
                Assert.Equal(1280, UnityEngine.Object.FindObjectsOfType<SBUIRoot>(false).First(r => r.managedScale).manualHeight);
                // These two checks read the dump taken before the resolution change: Earth shown
                // as 40/40 in white, and no course status with no course set.
                Assert.Contains("CurrentSector: \"[FFFFFF][40/40]\"", shown);
                Assert.DoesNotContain("courseStatus", shown);

                game.Run("call TibButtonBuyJump[RiftJump].OnPress true");
                game.Until(() => TibProxy.gameState.MyLoc.Rift);
                game.Frames(1);
                // The rift label colour is the component's riftSpace colour in NGUI's hex markup;
                // the coordinates stay 40/40 because the rift jump keeps them.
                var rift = NGUIText.EncodeColor(Game.Find<CurrentSectorText>().riftSpace);
                Assert.Contains($"CurrentSector: \"[{rift}][40/40]\"", game.Run("show"));
            }
        }

        [Fact]
        public void RiftViewTogglesTheMapAndSkyboxAndReturns() {
            using (var game = AtEarth()) {
                var skybox = SkyboxManager.Instance;
                // The rift view button switches the map to rift space and the skybox to its rift
                // material although the ship is in normal space.
                game.Run("call SBUIButton[RiftViewButton].OnPress true");
                game.Run("call SBUIButton[RiftViewButton].OnPress false");
                Assert.True(SectorMap.Instance.riftSpace);
                Assert.Same(skybox.riftSkyboxMaterial, skybox.skybox.material);
                // The ship is in normal space: the view comes back after the recenter delay.
                game.Frames(200);
                Assert.False(SectorMap.Instance.riftSpace);
                Assert.Same(skybox.normalSkyboxMaterial, skybox.skybox.material);

                // SaveAll applies the system settings at once: with the background off the skybox
                // becomes a solid colour and its renderer is disabled.
                TibProxy.accountManager.systemSettings.Background = false;
                TibProxy.accountManager.SaveAll();
                Assert.Equal(SkyboxManager.SkyboxStyle.SolidColor, skybox.style);
                Assert.False(skybox.skybox.enabled);
            }
        }

        [Fact]
        public void GridLinesEveryFiveSectorsHalvedWhenZoomedOutAndSwitchedBySetting() {
            using (var game = AtEarth()) {
                var grid = Game.Find<MapGrid>();
                // Thirty grid lines, each carrying 15 coordinate labels.
                Assert.Equal(30, grid.lines.Count);
                Assert.All(grid.lines, l => Assert.Equal(15, l.text.Count));
                var x5 = grid.lines.First(l => l.name == "X:5");
                var x10 = grid.lines.First(l => l.name == "X:10");
                Assert.True(x5.gameObject.activeSelf);

                // Past halfDetailViewThreshold the grid halves after one frame: X:5 hides while
                // X:10 stays.
                SectorMap.Instance.controller.mapCamera.orthographicSize = grid.halfDetailViewThreshold + 1;
                game.Frames(1);
                Assert.False(x5.gameObject.activeSelf);
                Assert.True(x10.gameObject.activeSelf);

                // With Gridlines off and saved, the whole grid object is inactive.
                TibProxy.accountManager.systemSettings.Gridlines = false;
                TibProxy.accountManager.SaveAll();
                Assert.False(grid.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ListsHideWhileTheMapIsDraggedAndDelayedHudShowsAfterItsFrames() {
            // Starts without AtEarth because the delayed HUD must be watched from the moment it
            // appears, before the main scene has settled.
            using (var game = new Game().AtLogin()) {
                game.CreateAccount("pilot", "secret", "secret");
                game.Until(() => Game.Find<ActivateAfterDelay>() != null);
                game.Frames(2);
                var delayed = Game.Find<ActivateAfterDelay>();
                // Two frames after it appears the targets are still inactive; after delayFrames
                // more they are all active.
                Assert.All(delayed.targets, t => Assert.False(t.activeSelf));
                game.Frames(delayed.delayFrames);
                Assert.All(delayed.targets, t => Assert.True(t.activeSelf));
                game.Until(() => game.inMainScene);

                var panels = Engine.AllObjects.First(o => o.name == "Panels");
                // With HideOnMapScroll on, the Panels object hides for a swipe and returns at its
                // end; with it off, a swipe leaves it shown.
                TibProxy.mySettings.EntityList.HideOnMapScroll = true;
                game.Run("call EasyTouch.Raise On_SwipeStart 640 360 1 0");
                Assert.False(panels.activeSelf);
                game.Run("call EasyTouch.Raise On_SwipeEnd 640 360 1 0");
                Assert.True(panels.activeSelf);
                TibProxy.mySettings.EntityList.HideOnMapScroll = false;
                game.Run("call EasyTouch.Raise On_SwipeStart 640 360 1 0");
                Assert.True(panels.activeSelf);

                // Logging off deactivates the delayed targets again.
                TibProxy.Instance.Disconnect("User Logoff", true);
                Assert.All(delayed.targets, t => Assert.False(t.activeSelf));
            }
        }

        [Fact]
        public void TheGarrisonsCorporationOwnsItsSectorItsAllianceHasItsHomeThereAndAFightMarksAnEngagement() {
            using (var game = AtEarth()) {
                // MoveTo puts the ship one sector east of Earth, MyLoc 40,39, shown as 41,40.
                game.scenes.server.MoveTo("pilot", Server.GameServer.EarthX + 1, Server.GameServer.EarthY);
                game.Until(() => TibProxy.gameState.MyLoc.X == Server.GameServer.EarthX + 1);
                game.Frames(2);
                // Before any alliance the garrison's sector is red and has no planet layer.
                Assert.Matches("^  41,40: map_sector_red .* map_garrison", Line(game.Run("show"), "  41,40:"));
                Assert.DoesNotContain("map_planet", Line(game.Run("show"), "  41,40:"));

                // The garrison's corporation founds an alliance: the sector is its home, with the planet.
                game.Run("call SBUIButton[ChatButton].OnPress true");
                game.Run("call SBUIButton[ChatButton].OnPress false");
                // Chat commands typed into the chat input create a corporation and then an
                // alliance; the wait ends once the player's alliance is set.
                game.Run("set ChatDialog.chatInput.value :corp Earth Guard");
                game.Run("call ChatDialog.chatInput.Submit");
                game.Run("set ChatDialog.chatInput.value :alliance Guards");
                game.Run("call ChatDialog.chatInput.Submit");
                game.Until(() => TibProxy.gameState.MyPlayer.MyAlliance != null);

                // Attacking the NPC card marks the sector with an engagement, which clears once
                // the attack is cancelled.
                game.Run("call NpcUnitCardCell.OnPress true");
                game.Run("call NpcUnitCardCell.OnPress false");
                game.Until(() => Line(game.Run("show"), "  41,40:").Contains("map_engagement"));
                game.Run("call TibButtonCancelActiveAction.OnCancelAttack");
                game.Until(() => !Line(game.Run("show"), "  41,40:").Contains("map_engagement"));
                // With the alliance in place the sector turns orange and shows the planet with the
                // garrison.
                Assert.Matches("^  41,40: map_sector_orange .* map_planet map_garrison", Line(game.Run("show"), "  41,40:"));
            }
        }
    }
}
