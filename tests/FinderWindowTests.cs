/*
 * The window's jobs, run through the plug-in's frames: the hotkey, the list and its refresh, the
 * kind and status filters, the target, the star-map box, closing, placement and scale, and the
 * row cap.
 */
using System.Reflection;
using FlotsamForager.Example;
using UnityEngine;
using Xunit;

namespace FlotsamForager.Tests
{
    /// <summary>
    /// Each test leans on Game for a fresh save and plug-in with the window closed, so one Hotkey
    /// call opens the window and the example save's counts hold: eight live objects, four of them
    /// found.
    /// </summary>
    public class FinderWindowTests : Game
    {
        [Fact]
        public void Hotkey_opens_and_closes_the_window_only_in_a_running_game_with_a_player()
        {
            // With the game not running, the hotkey frame must leave the window shut.
            GameMain.isRunning = false;
            Hotkey();
            Assert.False(FinderWindow.Open);
            GameMain.isRunning = true;
            // The player is kept aside to be put back; a null main player must also leave the
            // hotkey idle.
            var player = GameMain.data.mainPlayer;
            GameMain.data.mainPlayer = null;
            Hotkey();
            Assert.False(FinderWindow.Open);

            GameMain.data.mainPlayer = player;
            Hotkey();
            Assert.True(FinderWindow.Open);
            Assert.Contains("Found 4 of 8.", Drawn);
            // A second press closes it, and a closed window draws nothing in that frame, so
            // GUI.Drawn is empty.
            Hotkey();
            Assert.False(FinderWindow.Open);
            Assert.Empty(GUI.Drawn);
        }

        [Fact]
        public void List_shows_each_live_object_nearest_first_with_its_state_distance_star_and_collect_time()
        {
            // Rows are sorted by distance: the last AU reading, 5.1 AU, sits above the first
            // light-year one, 0.11 LY, because readings switch at six AU, which reads 0.10 LY.
            Hotkey();
            Assert.Equal(new[]
            {
                "[Go] | Drifting stump | found | 0.3 AU | Cinder Reach (1.3 AU) | collect now",
                "[Go] | Drifting stump | found | 2.0 AU | Cinder Reach (3.0 AU) | in 3 min",
                "[Go] | Ice floe | not found | 3.3 AU | Cinder Reach (2.3 AU) | ready",
                "[Go] | Ice floe | detected | 5.1 AU | Cinder Reach (5.0 AU) | ready",
                "[Go] | Drifting stump | detected | 0.11 LY | Tollan Vey (2.8 AU) | in 1 h 30 min",
                "[Go] | Ice floe | found | 0.15 LY | Tollan Vey (2.0 AU) | collected",
                "[Go] | Void shell | not found | 0.40 LY | Tollan Vey (0.25 LY) | ready",
                "[Go] | Void shell | found | 1.95 LY | Orrin's Lamp (2.0 AU) | collect now",
            }, Rows());
            Assert.Contains("Found 4 of 8.", Drawn);
            // The footer gives the row count and the collect range.
            Assert.Contains("8 shown, nearest first. Collect within 500 m. | [Close]", Drawn);
        }

        [Fact]
        public void At_most_200_rows_are_drawn_and_a_filter_that_matches_none_says_so()
        {
            // Slot 0 stays empty and slots 1 to 250 each hold a kind-3 object 100 m further along
            // x than the one before, so the survey finds 250 objects and the cap keeps the nearest
            // 200.
            var pool = new DoodadData[251];
            for (var i = 1; i < pool.Length; i++)
                pool[i] = new DoodadData { protoId = 3, uPosition = new VectorLF3(AU + i * 100, 0, 0) };
            GameMain.gameScenario.doodadManager.doodadObjPool = pool;
            Hotkey();
            Assert.Equal(200, Rows().Count);
            Assert.Contains("Showing the nearest 200 of 250.", Drawn);

            // None of these objects is marked found, so the Found filter leaves no rows and the
            // window says so instead.
            Program.Click("Found");
            Assert.Empty(Rows());
            Assert.Contains("Nothing matches.", Drawn);
        }

        [Fact]
        public void Refresh_surveys_again_once_a_second_while_open()
        {
            Hotkey();
            // The object in slot 1 is made not found and moved to x = 1.5 AU while the window
            // stays open.
            var first = GameMain.gameScenario.doodadManager.doodadObjPool[1];
            first.founded = false;
            first.uPosition = new VectorLF3(1.5 * AU, 0, 0);
            // Thirty frames are too few for a new survey, so the old count still shows.
            for (var i = 0; i < 30; i++) Program.Frame();
            Assert.Contains("Found 4 of 8.", Drawn);
            // After 31 more the refresh has run: the count drops to 3 and the moved object leads
            // the list at 0.5 AU.
            for (var i = 0; i < 31; i++) Program.Frame();
            Assert.Contains("Found 3 of 8.", Drawn);
            Assert.Equal("[Go] | Drifting stump | not found | 0.5 AU | Cinder Reach (1.5 AU) | collect now", Rows()[0]);

            // Closed, it surveys nothing: a survey now would fail on the missing table and log it.
            Hotkey();
            LDB.doodads.dataArray = null;
            // These 61 frames are as many as brought a refresh above, so an empty log shows that
            // no survey ran while the window was closed.
            Assert.Equal("", Logged(61));
        }

        [Fact]
        public void Kind_filter_keeps_one_kind_saves_it_and_tells_what_a_collection_gives()
        {
            Hotkey();
            // Picking a kind writes its name to the saved setting and keeps only the three stumps.
            Program.Click("Drifting stump");
            Assert.Equal("Drifting stump", Plugin.KindFilter.Value);
            Assert.Equal(3, Rows().Count);
            Assert.All(Rows(), r => Assert.Contains("| Drifting stump |", r));
            // The gives line follows the chosen kind and states its repeat rule: a cooldown time,
            // once only, or no cooldown.
            Assert.Contains("Each collection gives: 2 Sweetroot, 1 Foldedbark (again after 1 h 30 min).", Drawn);
            Program.Click("Ice floe");
            Assert.Contains("Each collection gives: 3 Rimefern (once only).", Drawn);
            Program.Click("Void shell");
            Assert.Contains("Each collection gives: 1 Glasscap (no cooldown).", Drawn);
            // All is saved as an empty string and brings back all eight rows.
            Program.Click("All");
            Assert.Equal("", Plugin.KindFilter.Value);
            Assert.Equal(8, Rows().Count);

            // A saved kind that the survey lacks shows everything and stays saved.
            Plugin.KindFilter.Value = "Comet tail";
            // A frame is needed for Drawn to show the window with the changed setting.
            Program.Frame();
            Assert.Equal(8, Rows().Count);
            // The angle brackets mark the choice in force, here All.
            Assert.Contains("<All> / Drifting stump / Ice floe / Void shell", Drawn);
            Assert.Equal("Comet tail", Plugin.KindFilter.Value);
        }

        [Fact]
        public void Status_filter_keeps_rows_by_state_saves_it_and_clamps_a_saved_value()
        {
            // Slot 7 gets 600 cooldown ticks before the first survey, so the Ready to collect
            // filter meets an object with a cooldown set.
            GameMain.gameScenario.doodadManager.doodadObjPool[7].cooldownTicks = 600;
            Hotkey();
            Program.Click("Not found");
            // Status choices are stored by position: All 0, Not found 1, Found 2, Ready to collect
            // 3.
            Assert.Equal(1, Plugin.StatusFilter.Value);
            // Four of the eight are not found and four are found, as the two counts show.
            Assert.Equal(4, Rows().Count);
            Assert.All(Rows(), r => Assert.DoesNotContain("| found |", r));
            Program.Click("Found");
            Assert.Equal(4, Rows().Count);
            Assert.All(Rows(), r => Assert.Contains("| found |", r));
            // Ready to collect keeps the rows with no time left, even against the game's own answer.
            Program.Click("Ready to collect");
            Assert.Equal(4, Rows().Count);
            Assert.All(Rows(), r => Assert.True(r.EndsWith("| ready") || r.EndsWith("| collect now")));

            // A saved 9 lies past the last choice, so it is clamped to 3, Ready to collect, and
            // the rows match that filter.
            Plugin.StatusFilter.Value = 9;
            Program.Frame();
            Assert.Contains("All / Not found / Found / <Ready to collect>", Drawn);
            Assert.Equal(4, Rows().Count);
        }

        [Fact]
        public void Go_sets_the_navigation_target_and_Target_or_Clear_takes_it_back()
        {
            Hotkey();
            // The second argument picks which matching button: the second Go, on the row at 2.0
            // AU, whose object id is 2.
            Program.Click("Go", 2);
            Assert.Equal(2, Objects.Target);
            // The header names the target with its distance and adds a Clear button, and the
            // targeted row trades Go for Target.
            Assert.Contains("Found 4 of 8. | Target: Drifting stump, 2.0 AU | [Clear]", Drawn);
            Assert.StartsWith("[Target] | Drifting stump | found | 2.0 AU", Rows()[1]);
            // Clicking Target on the targeted row sets the target back to 0.
            Program.Click("Target");
            Assert.Equal(0, Objects.Target);
            Assert.DoesNotContain("Target:", Drawn);

            Program.Click("Go", 3);
            // The third row's object id is 9, so ids do not follow list order.
            Assert.Equal(9, Objects.Target);
            Program.Click("Clear");
            // Clear resets the player's navigation indicator itself to 0.
            Assert.Equal(0, GameMain.mainPlayer.navigation.indicatorDoodadObjId);
        }

        [Fact]
        public void Star_map_box_switches_between_all_and_planets_only()
        {
            Hotkey();
            // From the save's All mode, the first click sets planets only and the second goes back
            // to All.
            Program.Click("Star map: show all detected small celestial bodies");
            Assert.Equal(EStarmapDoodadDisplayMode.OnlyPlanetStaticDoodad, GameMain.data.preferences.starmapDoodadDisplayMode);
            Program.Click("Star map: show all detected small celestial bodies");
            Assert.Equal(EStarmapDoodadDisplayMode.All, GameMain.data.preferences.starmapDoodadDisplayMode);
        }

        [Fact]
        public void Close_and_escape_close_the_window_but_escape_is_left_alone_when_closed_or_paused()
        {
            Hotkey();
            Program.Click("Close");
            Assert.False(FinderWindow.Open);

            // While the window is closed, it leaves Escape to the game, so VFInput.escape stays
            // set after the frame.
            Program.Frame(KeyCode.Escape);
            Assert.True(VFInput.escape);
            Hotkey();
            // While the window is open, Escape closes it and is taken: VFInput.escape reads false
            // after the frame.
            Program.Frame(KeyCode.Escape);
            Assert.False(FinderWindow.Open);
            Assert.False(VFInput.escape);

            Hotkey();
            // While the game is paused, the window ignores Escape and leaves it set.
            GameMain.isPaused = true;
            Program.Frame(KeyCode.Escape);
            Assert.True(FinderWindow.Open);
            Assert.True(VFInput.escape);
        }

        [Fact]
        public void Window_is_scaled_centred_once_dragged_kept_inside_and_drawn_only_in_game()
        {
            // The private static placed flag survives between tests, so it is cleared to make this
            // open place the window afresh.
            typeof(FinderWindow).GetField("placed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Scale.Value = 2f;
            // The skin and matrix are kept to check that drawing leaves them as they were.
            var skin = GUI.skin;
            var matrix = GUI.matrix;
            Hotkey();
            // 1920 x 1080 at scale 2 is 960 x 540 in window units.
            Assert.StartsWith("== Flotsam Forager: small celestial bodies (50, ", GUI.Drawn[0]);
            // The window is centred: (960 - 860) / 2 = 50, the x the header shows.
            Assert.EndsWith(", 860 x 500) ==", GUI.Drawn[0]);
            Assert.Same(skin, GUI.skin);
            Assert.Equal(matrix, GUI.matrix);

            // A drag of 60 moves the window 30 units, from 50 to 80, which is the drag divided by
            // the scale of 2.
            GUI.Drag = new Vector2(60f, 0f);
            Program.Frame();
            Assert.StartsWith("== Flotsam Forager: small celestial bodies (80, ", GUI.Drawn[0]);
            // A drag of 200 would pass the right edge; x stops at 960 - 860 = 100 and stays there
            // over two frames.
            GUI.Drag = new Vector2(200f, 0f);
            Program.Frame();
            Program.Frame();
            Assert.StartsWith("== Flotsam Forager: small celestial bodies (100, ", GUI.Drawn[0]);
            // Closing and reopening keeps the dragged place rather than centring the window again.
            Hotkey();
            Hotkey();
            Assert.StartsWith("== Flotsam Forager: small celestial bodies (100, ", GUI.Drawn[0]);

            // With the game interface inactive, the window draws nothing even though it is open.
            UIRoot.instance.uiGame.active = false;
            Program.Frame();
            Assert.Empty(GUI.Drawn);
        }
    }
}
