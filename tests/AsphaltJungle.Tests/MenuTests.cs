/*
 * Drives the main menu through the window keyboard and the controller, and steps Menu.Update
 * directly to move its idle timer without running real frames. Each test reaches the menu with
 * GameDriver.EnterMenu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Asphalt_Jungle;
using GalteNix;
using Xunit;

namespace AsphaltJungle.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// The key is held for heldFrames and then released, followed by 12 frames so the next
        /// press falls outside the menu's wait after a choice.
        /// </summary>
        private static void press(GameDriver driver, Keys key, int heldFrames)
        {
            driver.SetKeyboardKey(key, true);
            driver.Frames(heldFrames);
            driver.SetKeyboardKey(key, false);
            driver.Frames(12);
        }

        /// <summary>
        /// Steps the menu alone, as Game1 does each frame, in 10 s steps.
        /// </summary>
        private static void idle(Menu menu, int seconds)
        {
            // Integer division drops the remainder: 170 gives 17 steps of 10 s, and 25 would give
            // 2.
            TimeSpan step = TimeSpan.FromSeconds(10);
            for (int i = 0; i < seconds / 10; i++)
            {
                menu.Update(new GameTime(step * (i + 1), step));
            }
        }

        /// <summary>
        /// After a 170 s idle, the trigger resets the count; another 170 s stays in the menu, and
        /// 20 s more (190 s since the reset) returns to the opening screen with the menu inactive.
        /// </summary>
        [Fact]
        public void ThreeMinutesWithoutInputReturnToTheOpeningScreenAndATriggerStartsTheCountAgain()
        {
            using (GameDriver driver = new GameDriver())
            {
                Menu menu = driver.EnterMenu();
                idle(menu, 170);
                Assert.True(menu.getTimePassedWithoutInput() >= 170000);

                driver.Pad.keyDown(Keys.T);
                driver.Frames(1);
                Assert.True(menu.getTimePassedWithoutInput() < 1000);
                idle(menu, 170);
                driver.Frames(1);
                Assert.False(GameDriver.Field<bool>(driver.Game, "openingMenu"));

                idle(menu, 20);
                driver.Frames(1);
                Assert.True(GameDriver.Field<bool>(driver.Game, "openingMenu"));
                Assert.False(menu.getActive());
            }
        }

        /// <summary>
        /// Enter opens quick start and switches the menu to keyboard play. Space held 20 frames
        /// moves the difficulty by one step only, Escape goes back, and two Enters start a career
        /// at starting difficulty 2.
        /// </summary>
        [Fact]
        public void EnterEscapeAndSpaceChooseInTheMenuOncePerPress()
        {
            using (GameDriver driver = new GameDriver())
            {
                Menu menu = driver.EnterMenu();

                press(driver, Keys.Enter, 2);
                Assert.Equal(Menu.MenuType.QUICKSTART, menu.getMenuType());
                Assert.True(GameDriver.Field<bool>(menu, "isPlayingWithKeyboard"));

                Assert.Equal(DifficultyLevels.DIFFICULTY.NORMAL, menu.getDifficultySettings());
                press(driver, Keys.Space, 20);
                Assert.Equal(DifficultyLevels.DIFFICULTY.HARD, menu.getDifficultySettings());

                press(driver, Keys.Escape, 2);
                Assert.Equal(Menu.MenuType.START_CAREER, menu.getMenuType());

                press(driver, Keys.Enter, 2);
                press(driver, Keys.Enter, 2);
                Assert.False(menu.getActive());
                Assert.Equal(2, GameDriver.Field<Level>(driver.Game, "level").getStartingDifficulty());
            }
        }
    }
}
