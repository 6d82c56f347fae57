/*
 * Plays the real game through a GameDriver into a quick-start level, then steps that Level
 * directly with hand-built GameTime values. It rewrites board tiles so the car's route is known in
 * advance, and it reads private state through GameDriver.Field. The board appears to be 9 tiles
 * wide: START is tile 31 (row 3, column 4), so 4, 13 and 22 lie above it and 40 and 49 below it.
 * Each test builds and disposes its own driver, so every run starts from a fresh game and a fresh
 * storage folder.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Asphalt_Jungle;
using Xunit;

namespace AsphaltJungle.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// Steps the level as Game1 does each frame, 50 ms at a time, until the car has crashed.
        /// </summary>
        private static void driveUntilCrash(Level level)
        {
            // The total time grows by 50 ms on each step, so every GameTime carries a rising total
            // and a fixed 50 ms elapsed time.
            TimeSpan total = TimeSpan.Zero;
            TimeSpan step = TimeSpan.FromMilliseconds(50);
            // The 2000-step cap (100 s of game time) ends the loop even if the car never crashes.
            for (int i = 0; i < 2000 && !level.car.isCrashed(); i++)
            {
                total += step;
                level.Update(new GameTime(total, step));
            }
            // One more step runs after the loop ends, whether it ended on a crash or on the cap.
            level.Update(new GameTime(total + step, step));
        }

        /// <summary>
        /// Start Game and then start on the quick start screen, with the controller.
        /// </summary>
        private static Level startQuickGame(GameDriver driver)
        {
            // EnterMenu leaves the driver in the main menu; the first A chooses Start Game and the
            // second starts play from the quick start screen.
            driver.EnterMenu();
            driver.Tap(Keys.A);
            driver.Tap(Keys.A);
            return GameDriver.Field<Level>(driver.Game, "level");
        }

        /// <summary>
        /// Column 4 above and below START becomes bonus crossings: the car drives up, wraps at the
        /// top border, comes back from below and crashes into the used START tile.
        /// </summary>
        private static void driveThroughBonusCrossings(Level level)
        {
            // These five ids are column 4 above and below START at 31, each 9 apart, so the upward
            // route meets them in order and wraps from 4 to 49.
            foreach (int id in new[] { 4, 13, 22, 40, 49 })
            {
                // Each tile becomes a crossing facing up and carries a PLUS_250 bonus, so the car
                // keeps driving straight through it.
                level.fieldArray.fieldArray[id].setFieldTypeAndRotation(Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP);
                level.fieldArray.fieldArray[id].setBonusType(Field.BonusTypes.PLUS_250);
            }
            driveUntilCrash(level);
        }

        /// <summary>
        /// Because this is not inlined, the new Puzzle_Car has no live reference once the method
        /// returns, so the GC.Collect that follows can reclaim it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void initializeAnotherCar(Game game)
        {
            new Puzzle_Car().Initialize(game);
        }

        private static Color pixelAt(GameDriver driver, int x, int y)
        {
            Rectangle window = driver.Game.Window.ClientBounds;
            // The whole back buffer is copied on every call. It is stored row by row, so (x, y)
            // sits at y * width + x.
            Color[] pixels = new Color[window.Width * window.Height];
            driver.Game.GraphicsDevice.GetBackBufferData(pixels);
            return pixels[y * window.Width + x];
        }

        [Fact]
        public void ALevelStartedFromTheMenuIsPlayedToItsGoalAndTheNextLevelStarts()
        {
            using (GameDriver driver = new GameDriver())
            {
                Level level = startQuickGame(driver);
                Assert.False(level.getPause());
                float firstSpeed = level.car.getSpeed();

                // The right trigger runs the refill timer 2.5 times as fast.
                driver.Pad.keyDown(Keys.T);
                driver.Frames(1);
                double refill = GameDriver.Field<double>(level, "refillTimer");
                level.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100)));
                // With the trigger held, a 100 ms update takes 100 × 2.5 = 250 off the timer; the
                // check is exact to three decimal places.
                Assert.Equal(250, refill - GameDriver.Field<double>(level, "refillTimer"), 3);
                driver.Pad.keyUp(Keys.T);
                driver.Frames(1);

                // Another car that is collected leaves this car's textures alone.
                initializeAnotherCar(driver.Game);
                // Waiting for finalizers makes any finalizer of the other car run before the
                // texture is checked.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.False(GameDriver.Field<Texture2D>(level.car, "carTextureUp").IsDisposed);

                // The same FieldArray object is kept for checks after the next level starts, so
                // its points carry over rather than reset.
                FieldArray board = level.fieldArray;
                driveThroughBonusCrossings(level);

                // Five bonus crossings at 300 points each make 1500.
                Assert.Equal(5 * 300, board.getPoints());
                Assert.Equal(5, board.getBonusCount());
                Assert.True(board.fieldArray[31].hasBeenUsed);
                Assert.False(level.getGameOver());
                Assert.True(level.isFinished());

                // On a finished level, A starts level 2; the points stay at 1500 while START and
                // the car are reset.
                driver.Tap(Keys.A);
                Assert.Equal(2, level.getNrOfPlayedLevels());
                Assert.False(level.isFinished());
                Assert.False(level.car.isCrashed());
                Assert.Equal(1500, board.getPoints());
                Assert.False(board.fieldArray[31].hasBeenUsed);

                // Level 3 is harder; a new run from the menu starts easy again.
                level.startNextLevel(new GameTime());
                Assert.NotEqual(firstSpeed, level.car.getSpeed());
                // S and Back leave the level for the menu; A, A starts a new quick game in the
                // same Level object, which is reset to level 1.
                driver.Tap(Keys.S);
                driver.Tap(Keys.Back);
                driver.Tap(Keys.A);
                driver.Tap(Keys.A);
                Assert.Equal(1, level.getNrOfPlayedLevels());
                Assert.Equal(firstSpeed, level.car.getSpeed());
            }
        }

        /// <summary>
        /// Three finished levels reach the end of the trial. Y shows a window whose pixel at (20,
        /// 20) matches the top-left texel of the menu background, and B hides the window again.
        /// </summary>
        [Fact]
        public void YAtTheEndOfTheTrialDrawsTheNotAllowedToBuyWindowUntilB()
        {
            using (GameDriver driver = new GameDriver())
            {
                Level level = startQuickGame(driver);
                for (int i = 0; i < 3; i++)
                {
                    driveThroughBonusCrossings(level);
                    Assert.True(level.isFinished());
                    driver.Tap(Keys.A);
                }
                Assert.True(level.isEndOfTrialMode(new GameTime()));
                Color endOfTrial = pixelAt(driver, 20, 20);

                driver.Tap(Keys.Y);
                Assert.True(GameDriver.Field<bool>(driver.Game, "showNotAllowedToBuyWindowBool"));
                Color[] window = new Color[1];
                // This reads the single texel at (0, 0) of the menu's background texture.
                GameDriver.Field<Texture2D>(GameDriver.Field<Menu>(driver.Game, "menu"), "background").GetData(0, new Rectangle(0, 0, 1, 1), window, 0, 1);
                Assert.Equal(window[0], pixelAt(driver, 20, 20));
                Assert.NotEqual(endOfTrial, window[0]);

                driver.Tap(Keys.B);
                Assert.False(GameDriver.Field<bool>(driver.Game, "showNotAllowedToBuyWindowBool"));
                Assert.Equal(endOfTrial, pixelAt(driver, 20, 20));
            }
        }

        /// <summary>
        /// Tile 22 points down and tile 13 points right, so the car, driving up from START, meets a
        /// tile that does not fit its path and crashes before reaching the goal.
        /// </summary>
        [Fact]
        public void AWrongTileEndsTheGameBelowTheGoal()
        {
            using (GameDriver driver = new GameDriver())
            {
                Level level = startQuickGame(driver);
                FieldArray board = level.fieldArray;
                // A crossing's bonus stays through a change of type, and only a crossing takes a
                // new one, so it is cleared first.
                board.fieldArray[22].setBonusType(Field.BonusTypes.NOTHING);
                board.fieldArray[22].setFieldTypeAndRotation(Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.DOWN);
                board.fieldArray[13].setFieldTypeAndRotation(Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.RIGHT);
                driveUntilCrash(level);

                Assert.Equal(50, board.getPoints());
                Assert.True(level.getGameOver());
                Assert.False(level.isFinished());
            }
        }
    }
}
