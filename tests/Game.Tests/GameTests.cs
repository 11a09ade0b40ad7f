/*
 * Plays the shared running game as a player would, with taps and tile slides on the 480x800 window
 * and every read or change of state run on the game loop. Each test starts from the main page set
 * by the constructor; since one game and one save serve the whole collection, tests that change
 * saved values put them back or check only what holds after any earlier test.
 */
using System;
using Microsoft.Xna.Framework;
using MyCamera;
using MyCamera.ViewportAdapters;
using Shared;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game, driven through its running window as a player drives it.</summary>
    [Collection("game")]
    public class GameTests
    {
        private readonly GameFixture game;

        public GameTests(GameFixture fixture)
        {
            game = fixture;
            game.Run(() => ScreenManager._instance.setCurrentScreen(MainPage.Instance));
        }

        [Fact]
        public void Start_reaches_the_main_page_with_every_sheet_loaded()
        {
            Assert.Same(MainPage.Instance, game.Get(() => ScreenManager.updateableGameScreen));
            Assert.True(game.Get(() => GamePlay.Instance._sprites.ContainsKey("FixedLUDR") && GamePlay.Instance._sprites.ContainsKey("ball_0") && GamePlay.Instance._assets[22] != null));
            Assert.Equal("Classic", game.Get(() => MainPage.Instance.wordsList[0]));
            Assert.NotNull(game.Get(() => AudioManager.Instance["click"]));

            // Shown again, the splash loads its sheets once more and moves on to the main page.
            game.Run(() =>
            {
                // LoadContent runs again before the splash is made current; the splash must then
                // move on by itself with the sprite sheets still present.
                SplashScreen.Instance.LoadContent();
                ScreenManager._instance.setCurrentScreen(SplashScreen.Instance);
            });
            game.WaitUntil(() => ScreenManager.updateableGameScreen == MainPage.Instance);
            Assert.True(game.Get(() => GamePlay.Instance._sprites.ContainsKey("FixedLUDR")));
        }

        [Fact]
        public void A_wrapped_passage_keeps_every_line_whole_and_its_blank_lines()
        {
            // AutoAdjustmentOfText rewrites the current screen's wordsList in place, so the list
            // is swapped for one passage and restored within a single call on the game loop.
            var lines = game.Get(() =>
            {
                var words = ScreenManager.updateableGameScreen.wordsList;
                var saved = new System.Collections.Generic.List<string>(words);
                words.Clear();
                // Four lines, the second with leading spaces and the last only spaces; the result
                // must keep 4 entries, with "ab cd" and "ghij" unchanged in first and third place.
                words.Add("ab cd\n  ef\nghij\n   ");
                var help = new System.Collections.Generic.List<int>();
                ScreenManager.AutoAdjustmentOfText(0, 480, 1f, ref help);
                var wrapped = words.ToArray();
                words.Clear();
                words.AddRange(saved);
                return wrapped;
            });
            Assert.Equal(4, lines.Length);
            Assert.Equal("ab cd", lines[0]);
            Assert.Equal("ghij", lines[2]);
        }

        [Fact]
        public void A_mode_its_pack_and_a_level_open_the_board()
        {
            game.Tap(140, 290);
            Assert.Same(CastleScreen.Instance, game.Get(() => ScreenManager.updateableGameScreen));
            game.Tap(240, 245);
            Assert.Same(LevelPage.Instance, game.Get(() => ScreenManager.updateableGameScreen));
            game.Tap(80, 190);
            Assert.Same(GamePlay.Instance, game.Get(() => ScreenManager.updateableGameScreen));
            Assert.Equal("StartCR", game.Get(() => GamePlay.virtualMatrix[0, 0]));
        }

        [Fact]
        public void The_sound_switch_stays_changed_after_a_restart()
        {
            int before = game.Get(() => MainPage.settingArray[0]);
            // The switch flips settingArray[0] between 0 and 1, hence 1 - before; GetCScoreList
            // must restore the flipped value, and the second tap flips it back for later tests.
            game.Tap(75, 735);
            game.Run(() => { MainPage.settingArray[0] = before; MainPage.GetCScoreList(); });
            Assert.Equal(1 - before, game.Get(() => MainPage.settingArray[0]));
            game.Tap(75, 735);
        }

        [Fact]
        public void The_back_key_on_the_main_page_asks_to_quit_and_No_returns()
        {
            game.Run(() => ScreenManager._instance.onBackKey());
            Assert.Same(MessageBox.Instance, game.Get(() => ScreenManager.updateableGameScreen));
            game.Tap(240, 490);
            Assert.Same(MainPage.Instance, game.Get(() => ScreenManager.updateableGameScreen));
        }

        [Fact]
        public void A_classic_level_solved_by_a_drag_ends_in_the_summary_and_opens_the_next_level()
        {
            game.OpenLevel(0, 1);
            // One slide up column 2 is expected to solve level 1 for 3 stars; LevelNumber[0] need
            // only be at least 2 because progress lasts the whole run, and GetCScoreList must
            // restore it after it is set to 1.
            game.Slide(1, 2, 0, 2);
            game.WaitUntil(() => ScreenManager.updateableGameScreen == GameSummary.Instance);
            Assert.True(game.Get(() => GameSummary.isLevelComplete));
            Assert.Equal(3, game.Get(() => GamePlay.Instance.starCount));
            int reached = game.Get(() => MainPage.LevelNumber[0]);
            Assert.True(reached >= 2);
            game.Run(() => { MainPage.LevelNumber[0] = 1; MainPage.GetCScoreList(); });
            Assert.Equal(reached, game.Get(() => MainPage.LevelNumber[0]));
        }

        [Fact]
        public void Next_on_the_last_level_of_a_mode_returns_to_the_packs()
        {
            game.OpenLevel(1, 3);
            // Each wait needs the move counted and either the board taking touches again or the
            // path complete, since the last slide may end the level instead.
            for (int i = 0; i < 2; i++)
            {
                game.Slide(3, 2 * i, 2, 2 * i);
                int done = i + 1;
                game.WaitUntil(() => GamePlay.Instance.moves == done && (GamePlay.Instance.canDetectTouch || GamePlay.Instance.isPathComplete));
            }
            game.WaitUntil(() => ScreenManager.updateableGameScreen == GameSummary.Instance, 30);
            game.WaitForField<bool>(GameSummary.Instance, "canDetectTouch", ready => ready);
            // Next on level 3 of mode 1 must go back to CastleScreen and leave actual_level at 3.
            game.Tap(355, 620);
            game.WaitUntil(() => ScreenManager.updateableGameScreen == CastleScreen.Instance);
            Assert.Equal(3, game.Get(() => GamePlay.actual_level));
        }

        [Fact]
        public void Undo_puts_the_slid_tile_back()
        {
            game.OpenLevel(0, 2);
            game.Slide(1, 0, 1, 1);
            game.WaitUntil(() => GamePlay.Instance.moves == 1 && GamePlay.Instance.canDetectTouch);
            Assert.Equal("None", game.Get(() => GamePlay.virtualMatrix[1, 0]));
            // The tap at (445, 690) is expected to undo the slide, moving MovableH back from (1,
            // 1) to (1, 0) and the move count back to 0.
            game.Tap(445, 690);
            Assert.Equal("MovableH", game.Get(() => GamePlay.virtualMatrix[1, 0]));
            Assert.Equal("None", game.Get(() => GamePlay.virtualMatrix[1, 1]));
            Assert.Equal(0, game.Get(() => GamePlay.Instance.moves));
        }

        [Fact]
        public void More_moves_than_the_level_asks_earn_fewer_stars()
        {
            game.OpenLevel(0, 2);
            // The first two slides cancel out and the third repeats the first, so the level ends
            // after four moves, two of them wasted, which must give 2 stars.
            int[][] slides = { new[] { 1, 0, 1, 1 }, new[] { 1, 1, 1, 0 }, new[] { 1, 0, 1, 1 }, new[] { 1, 1, 0, 1 } };
            for (int i = 0; i < slides.Length; i++)
            {
                game.Slide(slides[i][0], slides[i][1], slides[i][2], slides[i][3]);
                int done = i + 1;
                game.WaitUntil(() => GamePlay.Instance.moves == done && (GamePlay.Instance.canDetectTouch || GamePlay.Instance.isPathComplete));
            }
            game.WaitUntil(() => ScreenManager.updateableGameScreen == GameSummary.Instance);
            Assert.Equal(2, game.Get(() => GamePlay.Instance.starCount));
        }

        [Fact]
        public void The_trace_follows_every_tile_kind_and_stops_at_a_closed_side()
        {
            // The route runs from StartCR at (0, 0) along row 0 to FixedLD, down through MovableV
            // to MovableLUDR, left to FixedDR, down to FixedUR, then right through MovableCross to
            // EndCR at (3, 3): nine cells, the count asserted below.
            string[,] board =
            {
                { "StartCR", "FixedH", "FixedLD", "None" },
                { "None", "None", "MovableV", "None" },
                { "None", "FixedDR", "MovableLUDR", "None" },
                { "None", "FixedUR", "MovableCross", "EndCR" }
            };
            game.Run(() =>
            {
                GamePlay.virtualMatrix = new string[4, 4];
                LevelMatrix.Level(1, board);
                GamePlay.Instance.TracePath();
            });
            Assert.True(game.Get(() => GamePlay.Instance.isPathComplete));
            Assert.Equal(9, game.Get(() => GamePlay.Instance._listOfBlocks.Count));
            // MovableH at (1, 2) cuts the route where it turns down from FixedLD, so the trace
            // must stop after the three cells of row 0.
            game.Run(() => { GamePlay.virtualMatrix[1, 2] = "MovableH"; GamePlay.Instance.TracePath(); });
            Assert.False(game.Get(() => GamePlay.Instance.isPathComplete));
            Assert.Equal(3, game.Get(() => GamePlay.Instance._listOfBlocks.Count));
        }

        [Fact]
        public void ScreenToWorld_maps_a_pillarboxed_window_back_onto_the_virtual_screen()
        {
            Vector2[] world = game.Get(() =>
            {
                // For a 480x800 virtual screen in a 960x400 window the scale is the smaller of
                // 960/480 = 2 and 400/800 = 0.5, giving a 240x400 picture with 360-pixel bars each
                // side; so screen (360, 0) is world (0, 0) and (480, 200) is ((480 - 360) / 0.5,
                // 200 / 0.5) = (240, 400).
                var adapter = new BoxingViewportAdapter(ScreenManager._instance.Game.Window, ScreenManager._instance.GraphicsDevice, 480, 800);
                adapter.Reset(960, 400);
                var camera = new Camera2D(adapter);
                // BoxingMode rides in a third vector so one call on the game loop returns all
                // three results.
                return new[] { camera.ScreenToWorld(new Vector2(360, 0)), camera.ScreenToWorld(new Vector2(480, 200)), new Vector2((int)adapter.BoxingMode, 0) };
            });
            Assert.Equal(new Vector2(0, 0), world[0]);
            Assert.Equal(new Vector2(240, 400), world[1]);
            Assert.Equal((int)BoxingMode.Pillarbox, (int)world[2].X);
        }
    
        [Fact]
        public void Saved_progress_keeps_the_best_stars_and_fewest_moves_and_a_new_start_keeps_saved_values()
        {
            var database = new DBHelper.DatabaseHelperClass();
            database.CreateDatabase();
            Assert.Null(database.GetLevelScore("Test", 1));
            // The best stars, 3, come from the second call and the fewest moves, 4, from the
            // third, so each best is kept on its own.
            database.StoreLevelScore("Test", 1, 2, 5);
            database.StoreLevelScore("Test", 1, 3, 7);
            database.StoreLevelScore("Test", 1, 1, 4);
            DBHelper.LevelScore score = database.GetLevelScore("Test", 1);
            Assert.Equal(3, score.Stars);
            Assert.Equal(4, score.BestMoves);

            string coins = database.GetAllInfo()["coins"];
            database.UpdateNewInfo("coins", "7");
            // Creating the database again must keep saved values such as the coins set to 7; the
            // original coins are written back afterwards.
            database.CreateDatabase();
            Assert.Equal("7", database.GetAllInfo()["coins"]);
            database.UpdateNewInfo("coins", coins);
        }
    }
}
