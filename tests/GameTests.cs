/*
 * One test for each thing a player does in the game, then the rules that those rest on. Each runs
 * the game from its start, through GameSession and Level as the program joins them.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using DangerousDaveLib;
using DirectXRuntimeComponent;
using Windows.Storage;
using Xunit;

namespace Tests
{
    public class Gameplay
    {
        [Fact]
        public void StartShowsTheTitleWithMusicAndEnterOpensTheMainMenu()
        {
            using (var run = new Run())
            {
                Assert.Equal(-1, run.Index);
                // Before any key, no level is being played (Index is -1), the level shows scene 1
                // and the menu music is already playing.
                Assert.Equal(1, run.Level.currentScene);
                Assert.Equal(MediaState.Playing, Sounds.MenuSound.State);
                run.Key(Keys.Enter);
                Assert.Equal(2, run.Level.currentScene);
            }
        }

        [Fact]
        public void MainMenuButtonsOpenControlsStartAGameAndExit()
        {
            using (var run = new Run())
            {
                // The form is shown so that the exit button's result can be read from its Visible
                // flag at the end.
                run.Form.Show();
                run.Key(Keys.Enter);
                // Presses arrive on the input thread while the game polls; each reaches it once.
                int presses = 50000, seen = 0, wait = 0;
                var input = new Thread(() => { for (int i = 0; i < presses; i++) run.Panel.Press(); });
                input.Start();
                do
                {
                    // While presses are still coming in, the loop only yields. Once the thread
                    // ends, each pass waits 20 ms so that queued presses can be drained.
                    Thread.Sleep(input.IsAlive ? 0 : 20);
                    run.Session.Update(0.02);
                    seen += GameSession.PointerState.Count;
                } while (input.IsAlive || (seen < presses && ++wait < 500));
                Assert.Equal(presses, seen);
                // The click at (320, 240) must open scene 3, and Escape then returns to the menu,
                // scene 2.
                run.Click(320, 240);
                Assert.Equal(3, run.Level.currentScene);
                run.Key(Keys.Escape);
                Assert.Equal(2, run.Level.currentScene);
                // The click at (320, 190) starts play at level index 0. Escape leaves it, and
                // (320, 308) is the exit button.
                run.Click(320, 190);
                Assert.Equal(0, run.Index);
                run.Key(Keys.Escape);
                run.Click(320, 308);
                // A close posted with BeginInvoke, as Windows.UI.Xaml Application.Exit posts it,
                // runs only when messages are pumped, so DoEvents is needed before Visible can be
                // false.
                Application.DoEvents();
                Assert.False(run.Form.Visible);
            }
        }

        [Fact]
        public void GemsScoreTheExitNeedsTheCupAndThenOpensTheNextLevel()
        {
            using (var run = new Run().Play())
            {
                // Score steps: the first gem gives 100, walking on reaches 1150 (1050 more), and
                // the exit adds 2000, giving 3150, then opens index 1 paused.
                run.Key(Keys.Right, 1.5);
                Assert.Equal(0, run.Index);
                Assert.Equal(100, Level.Score);
                run.Key(Keys.Right, 2.5);
                Assert.Equal(1150, Level.Score);
                run.Key(Keys.Left, 2.5);
                Assert.Equal(1, run.Index);
                Assert.True(run.Paused);
                Assert.Equal(3150, Level.Score);
            }
        }

        [Fact]
        public void StatusBarIsDrawnInLevelsAndTwentyThousandPointsGiveALifeBelowThree()
        {
            using (var run = new Run())
            {
                // Before play, the top 18 rows hold no bright pixels, so the status bar is absent
                // from the menu. After Play they hold over 100.
                Assert.Equal(0, WhitePixels(run, 18));
                run.Play();
                Assert.True(WhitePixels(run, 18) > 100);
                Level.Daves = 2;
                // With 2 lives and 19950 on Score_C, the 100-point gem brings it to 20050. A life
                // is added and Score_C keeps only the 50 past 20000.
                Level.Score_C = 19950;
                run.Key(Keys.Right, 1.5);
                Assert.Equal(3, Level.Daves);
                Assert.Equal(50, Level.Score_C);
                // At 3 lives, crossing 20000 again adds no life.
                Level.Score_C = 19990;
                run.Key(Keys.Right, 2.5);
                Assert.Equal(3, Level.Daves);
            }
        }

        /// <summary>
        /// Counts pixels whose red channel is above 200 in the top height rows and first 580
        /// columns of the back buffer.
        /// </summary>
        static int WhitePixels(Run run, int height)
        {
            int white = 0;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < 580; x++)
                    if (run.Device.Target.Bitmap.GetPixel(x, y).R > 200) white++;
            return white;
        }

        [Fact]
        public void ReachingAnExitSavesProgressToTheSettingsFile()
        {
            using (var run = new Run().Play())
            {
                run.Key(Keys.Right, 1.5);
                run.Finish();
                var file = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LocalSettings.txt"));
                // Each line follows the PropertySet layout of key, type full name and value,
                // separated by tabs. The score 2100 is the 100-point gem plus the 2000-point exit.
                Assert.Contains("levelIndex\tSystem.Int32\t1", file);
                Assert.Contains("Score\tSystem.Int32\t2100", file);
                Assert.Contains("Daves\tSystem.Int32\t3", file);
            }
            // Score is cleared first, so 2100 after the resumed start can only come from the
            // settings file.
            Level.Score = 0;
            using (var run = new Run(resume: true))
            {
                Assert.Equal(1, run.Index);
                Assert.Equal(2100, Level.Score);
            }
        }

        [Fact]
        public void NewLevelStartsPausedAndEscapeParksItForContinue()
        {
            using (var run = new Run())
            {
                run.Key(Keys.Enter);
                run.Click(320, 190);
                Assert.True(run.Paused);
                var start = run.Player.Position;
                // While the new level is paused, holding Right must not move the player.
                run.Key(Keys.Right, 0.5);
                Assert.Equal(start, run.Player.Position);
                run.Key(Keys.Enter);
                run.Key(Keys.Right, 0.5);
                var parked = run.Level;
                var where = parked.Player.Position;
                run.Key(Keys.Escape);
                Assert.Equal(-1, run.Index);
                Assert.Equal(2, run.Level.currentScene);
                // The click at (320, 164) must bring back the very same Level object and the
                // player's X, compared after rounding to whole units.
                run.Click(320, 164);
                Assert.Same(parked, run.Level);
                Assert.Equal(where.X, run.Player.Position.X, 0);
                run.Key(Keys.J);
                Assert.True(run.Player.isJetOn);
            }
        }

        [Fact]
        public void NoLivesLeftShowsGameOverAndTheLastExitShowsCongratulation()
        {
            using (var run = new Run().Play())
            {
                run.Finish();
                Level.Daves = 0;
                // With no lives left, the fire death near tile 7 leads after about a second to
                // scene 4 with no level index. Enter returns to the menu.
                run.Stand(7);
                run.Key(Keys.Right, 0.6);
                run.Frames(1.1);
                Assert.Equal(-1, run.Index);
                Assert.Equal(4, run.Level.currentScene);
                run.Key(Keys.Enter);
                Assert.Equal(2, run.Level.currentScene);

                run.Click(320, 190);
                run.Key(Keys.Enter);
                // Nine exits are taken, then Finish(false) for the tenth. The run must end on
                // scene 5 with no level index.
                for (int i = 0; i < 9; i++)
                    run.Finish();
                run.Finish(false);
                Assert.Equal(-1, run.Index);
                Assert.Equal(5, run.Level.currentScene);
                run.Key(Keys.Enter);
                Assert.Equal(2, run.Level.currentScene);
            }
        }

        [Fact]
        public void ScoreScreenShowsTheStoredScoresOrNoneAndEscapeReturnsToTheMenu()
        {
            var folder = ApplicationData.Current.LocalFolder.Path;
            using (var run = new Run())
            {
                run.Level.currentScene = 6;
                run.Frames(0.1);
                // Without Score.xml, the level's scoreDoc has a root with no elements.
                Assert.Empty(run.Field<XDocument>("scoreDoc", run.Level).Root.Elements());
                run.Key(Keys.Escape);
                Assert.Equal(2, run.Level.currentScene);
            }
            try
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "Score.xml"), "<Scores><Entry Name=\"A\" Score=\"100\" /></Scores>");
                using (var run = new Run())
                {
                    run.Level.currentScene = 6;
                    run.Frames(0.1);
                    Assert.Single(run.Field<XDocument>("scoreDoc", run.Level).Root.Elements());
                }
            }
            finally
            {
                // The folder is removed even on failure, so later runs start with no stored
                // scores.
                Directory.Delete(folder, true);
            }
        }
    }

    public class Rules
    {
        [Fact]
        public void ACircleWhoseCentreLiesInARectangleIntersectsIt()
        {
            Assert.True(new Circle(new Vector2(5, 5), 2).Intersects(new Rectangle(0, 0, 10, 10)));
            // A centre at (20, 5) lies 10 from the right edge of the 10 by 10 rectangle, which is
            // more than the radius 2.
            Assert.False(new Circle(new Vector2(20, 5), 2).Intersects(new Rectangle(0, 0, 10, 10)));
        }

        [Fact]
        public void MapsWithAnUnknownCharacterOrRaggedLinesAreRefused()
        {
            var levels = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DangerousDaveLib", "Content", "Levels");
            var map = Path.Combine(levels, "42.txt");
            try
            {
                // The unknown character '?' must raise NotSupportedException.
                File.WriteAllText(map, "..\n.?\n");
                using (new Run())
                    Assert.Throws<NotSupportedException>(() => new Level(42));
                // The second line is one character shorter than the first.
                // Assert.Throws<Exception> needs that exact type, not a derived one.
                File.WriteAllText(map, "..\n.\n");
                using (new Run())
                    Assert.Throws<Exception>(() => new Level(42));
            }
            finally
            {
                File.Delete(map);
            }
        }

        [Fact]
        public void FireKillsAndALifeLaterThePlayerStartsAgainInTheFirstScene()
        {
            using (var run = new Run().Play())
            {
                run.Finish();
                run.Stand(7);
                run.Key(Keys.Right, 0.6);
                Assert.False(run.Player.IsAlive);
                // One life is lost, from 3 to 2. After about a second the player respawns alive in
                // scene 1 at X 60.
                Assert.Equal(2, Level.Daves);
                run.Frames(1.1);
                Assert.True(run.Player.IsAlive);
                Assert.Equal(1, run.Level.currentScene);
                Assert.Equal(60, run.Player.Position.X);
            }
        }

        [Fact]
        public void WalkingOffAnEdgeMovesTheViewOneSceneAndBack()
        {
            using (var run = new Run().Play())
            {
                run.Finish();
                run.Stand(17);
                run.Key(Keys.Right, 0.2);
                Assert.Equal(2, run.Level.currentScene);
                // Stepping right off scene 1 must show scene 2 with the player between 120 and
                // 160. Stepping left goes back to between 640 and 680.
                Assert.InRange(run.Player.Position.X, 120, 160);
                run.Stand(20);
                run.Key(Keys.Left, 0.8);
                Assert.Equal(1, run.Level.currentScene);
                Assert.InRange(run.Player.Position.X, 640, 680);
            }
        }

        [Fact]
        public void UpClimbsOnClimbTilesAndTheJetpackFliesOnceTakenAndSwitchedOn()
        {
            using (var run = new Run().Play())
            {
                var first = run.Player;
                run.Finish();
                run.Finish();
                run.Stand(23);
                run.Key(Keys.Up, 1);
                Assert.InRange(run.Player.Position.Y, 100, 200);
                run.Finish();
                run.Stand(4);
                run.Key(Keys.Right, 0.4);
                Assert.True(run.Player.HasJetpack);
                run.Key(Keys.J);
                // J is checked on the player of the current level, so the player object from the
                // first level stays unchanged.
                Assert.False(first.isJetOn);
                run.Key(Keys.Up, 1.5);
                // Flying up on the jetpack uses gas, so it drops below 400, and lifts the player
                // above Y 200.
                Assert.True(run.Player.Gas < 400);
                Assert.True(run.Player.Position.Y < 200);
            }
        }

        [Fact]
        public void TheGunIsNeededToShootAndAShotEnemyScoresByLevel()
        {
            using (var run = new Run().Play())
            {
                run.Finish();
                run.Stand(35);
                run.Key(Keys.Space);
                run.Frames(2);
                // Without the gun, Space scores nothing and the score stays at 2000 from the exit.
                Assert.Equal(2000, Level.Score);
                run.Level.GunCollected = true;
                // Up to 20 tries, each after a respawn pause, until a shot lands. On this level
                // the shot adds exactly 200.
                for (int i = 0; i < 20 && Level.Score == 2000; i++)
                {
                    run.Frames(1.1);
                    run.Stand(35);
                    run.Key(Keys.Right, 0.02);
                    run.Key(Keys.Space);
                    run.Frames(0.5);
                }
                Assert.Equal(2200, Level.Score);
            }
        }
    }
}
