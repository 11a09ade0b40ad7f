/*
 * These tests play a single running game through GameFixture. Each test opens a level by mode and
 * number, sends taps and slides, waits on game state with WaitUntil, and reads values with Get.
 * Because xUnit builds a new ModeTests for every test, the constructor's screen reset happens
 * before each one. The "game" collection stops these tests from running in parallel, so their
 * changes to shared static game state never overlap.
 */
using Microsoft.Xna.Framework;
using Shared;
using Xunit;

namespace Game.Tests
{
    /// <summary>Each mode's own rules and the level tools, played through the running game.</summary>
    [Collection("game")]
    public class ModeTests
    {
        private readonly GameFixture game;

        public ModeTests(GameFixture fixture)
        {
            game = fixture;
            // Going back to MainPage.Instance here means no test relies on the screen the previous
            // test ended on.
            game.Run(() => ScreenManager._instance.setCurrentScreen(MainPage.Instance));
        }

        private void WaitForSummary(bool complete)
        {
            // The wait ends once the summary screen is current, and 30 is passed as its limit. The
            // flag then tells a win (true) from a failure (false).
            game.WaitUntil(() => ScreenManager.updateableGameScreen == GameSummary.Instance, 30);
            Assert.Equal(complete, game.Get(() => GameSummary.isLevelComplete));
        }

        [Fact]
        public void Star_mode_counts_the_stars_the_ball_rolls_over()
        {
            game.OpenLevel(1, 1);
            game.Slide(1, 2, 0, 2);
            WaitForSummary(true);
            // In this level, the slide from cell (1,2) to (0,2) has to pass over exactly two
            // stars.
            Assert.Equal(2, game.Get(() => GamePlay.Instance.starCount));
        }

        [Fact]
        public void Rotation_mode_turns_a_tapped_tile_a_quarter_turn()
        {
            game.OpenLevel(2, 1);
            Point cell = GameFixture.Cell(0, 1);
            game.Tap(cell.X, cell.Y);
            // After the tap, cell (0,1) becomes "MovableH" and its rotation value is 90, one
            // quarter turn.
            game.WaitUntil(() => GamePlay.virtualMatrix[0, 1] == "MovableH");
            Assert.Equal(90f, game.Get(() => GamePlay.Instance._rotationValueMatrix[0, 1]));
            WaitForSummary(true);
        }

        [Fact]
        public void Moving_mode_fails_on_a_missing_tile_and_completes_when_the_tile_comes_in_time()
        {
            game.OpenLevel(3, 1);
            // With no input the level fails by itself, so the summary shows a failure and no moves
            // are counted.
            WaitForSummary(false);
            Assert.Equal(0, game.Get(() => GamePlay.Instance.moves));

            game.Tap(312, 512);
            // Waiting for touch to be enabled and for the private _lastCol to reach 1 times the
            // slide for the moment the moving tile has arrived.
            game.WaitUntil(() => ScreenManager.updateableGameScreen == GamePlay.Instance && GamePlay.Instance.canDetectTouch);
            game.WaitForField<int>(GamePlay.Instance, "_lastCol", col => col == 1);
            game.Slide(1, 3, 0, 3, 5);
            WaitForSummary(true);
            Assert.Equal(1, game.Get(() => GamePlay.Instance.moves));
        }

        [Fact]
        public void Portal_mode_jumps_the_path_to_the_paired_portal()
        {
            game.OpenLevel(4, 1);
            game.Slide(1, 1, 2, 1);
            game.WaitUntil(() => GamePlay.Instance.isPathComplete);
            // The third block on the path is the one after the jump, so it must sit at row 2,
            // column 0.
            Assert.Equal(new Point(2, 0), game.Get(() => new Point(GamePlay.Instance._listOfBlocks[2].row, GamePlay.Instance._listOfBlocks[2].col)));
            WaitForSummary(true);
        }

        [Fact]
        public void Combine_mode_takes_the_top_tile_of_a_plate_and_undo_puts_it_back()
        {
            game.OpenLevel(5, 3);
            game.Slide(1, 1, 0, 1);
            game.WaitUntil(() => GamePlay.Instance.moves == 1);
            // The tap at (375, 690) brings moves back to 0 before the plate is used.
            game.Tap(375, 690);
            game.WaitUntil(() => GamePlay.Instance.moves == 0 && GamePlay.Instance.canDetectTouch);
            game.Slide(1, 1, 1, 0);
            game.WaitUntil(() => GamePlay.Instance.moves == 1 && GamePlay.Instance.canDetectTouch);
            Assert.Equal("MovableH", game.Get(() => GamePlay.virtualMatrix[1, 0]));
            Assert.Equal(1, game.Get(() => GamePlay.Instance._listOfPlates[0].overLapped_count()));
            // The tap at (445, 690) puts the tile back at once: the cell is empty again and the
            // plate goes back to two tiles.
            game.Tap(445, 690);
            Assert.Equal("None", game.Get(() => GamePlay.virtualMatrix[1, 0]));
            Assert.Equal(2, game.Get(() => GamePlay.Instance._listOfPlates[0].overLapped_count()));
            game.Slide(1, 1, 0, 1);
            WaitForSummary(true);
        }

        private void WaitForPauseMenu()
        {
            // The menu is treated as ready once the fifth button's tween has reached a scale of
            // 0.6.
            game.WaitForField<TweenAccesors.TweenTexture2D[]>(MessageBox.Instance, "_tweenAnimations", buttons => buttons[4].getScale() == new Vector2(0.6f, 0.6f));
        }

        [Fact]
        public void The_pause_menu_switches_the_sound_continues_and_goes_to_the_menu()
        {
            game.OpenLevel(0, 1);
            game.Run(() => ScreenManager._instance.onBackKey());
            Assert.Same(MessageBox.Instance, game.Get(() => ScreenManager.updateableGameScreen));
            WaitForPauseMenu();
            int sound = game.Get(() => MainPage.settingArray[0]);
            game.Tap(200, 315);
            Assert.Equal(1 - sound, game.Get(() => MainPage.settingArray[0]));
            // A second tap sets the sound back to its old value, so later tests find the setting
            // unchanged, and (200, 525) then resumes play.
            game.Tap(200, 315);
            game.Tap(200, 525);
            game.WaitUntil(() => ScreenManager.updateableGameScreen == GamePlay.Instance);

            game.Run(() => ScreenManager._instance.onBackKey());
            WaitForPauseMenu();
            // This time the menu button at (200, 385) is used, and the test expects the main page.
            game.Tap(200, 385);
            game.WaitUntil(() => ScreenManager.updateableGameScreen == MainPage.Instance);
        }
    
        [Fact]
        public void The_level_editor_paints_and_stars_cells_and_the_save_strip_writes_the_board_and_clears_it()
        {
            game.OpenLevel(0, 1);
            game.Run(() => GamePlay.isLevelEditor = true);
            var console = new System.IO.StringWriter();
            System.IO.TextWriter standardOutput = System.Console.Out;
            try
            {
                // The tap at (90, 90) selects what gets painted; the two cells in row 2 then
                // become "FixedH".
                game.Tap(90, 90);
                foreach (int col in new[] { 1, 2 })
                {
                    Point cell = GameFixture.Cell(2, col);
                    game.Tap(cell.X, cell.Y);
                }
                Assert.Equal("FixedH", game.Get(() => GamePlay.virtualMatrix[2, 1]));
                game.Tap(400, 220);
                Point starred = GameFixture.Cell(3, 0);
                game.Tap(starred.X, starred.Y);
                // Output is redirected only just before the save tap, so the writer captures only
                // the saved board.
                game.Run(() => System.Console.SetOut(console));
                game.Tap(240, 760);
                Assert.Equal("None", game.Get(() => GamePlay.virtualMatrix[0, 0]));
            }
            finally
            {
                // Resetting both inside finally means a failed assertion cannot leave the shared
                // game in editor mode or writing to the test's writer.
                game.Run(() => { System.Console.SetOut(standardOutput); GamePlay.isLevelEditor = false; });
            }
            // Rows are split by '#' and cells by ','. Row 2 holds the two painted cells, and
            // "~3,0" records the starred cell (3, 0).
            Assert.Contains("StartCR,FixedH,None,EndCR#None,None,MovableH,None#None,FixedH,FixedH,None#None,None,None,None~3,0#" + System.Environment.NewLine, console.ToString());
        }
    }
}
