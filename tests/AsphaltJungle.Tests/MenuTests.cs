using Microsoft.Xna.Framework.Input;
using Asphalt_Jungle;
using GalteNix;
using Xunit;

namespace AsphaltJungle.Tests
{
    public class MenuTests
    {
        private static void press(GameDriver driver, Keys key, int heldFrames)
        {
            driver.SetKeyboardKey(key, true);
            driver.Frames(heldFrames);
            driver.SetKeyboardKey(key, false);
            driver.Frames(12);
        }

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
