using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Asphalt_Jungle;
using Xunit;

namespace AsphaltJungle.Tests
{
    public class StartTests
    {
        [Fact]
        public void OpeningScreenDrawsShippedContent()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.Frames(5);
                // Under Xvfb, with no window manager, the full-screen window keeps its first size.
                Rectangle window = driver.Game.Window.ClientBounds;
                Color[] pixels = new Color[window.Width * window.Height];
                driver.Game.GraphicsDevice.GetBackBufferData(pixels);

                // The opening picture and its text: neither black nor one flat colour.
                int middle = window.Height / 2 * window.Width;
                Assert.NotEqual(Color.Black, pixels[middle + 100]);
                Assert.Contains(pixels, p => p != pixels[middle + 100] && p != Color.Black);
            }
        }

        [Fact]
        public void StartOnTheControllerLeadsThroughLoadingIntoTheMenu()
        {
            using (GameDriver driver = new GameDriver())
            {
                Menu menu = driver.EnterMenu();

                Assert.False(GameDriver.Field<bool>(driver.Game, "openingMenu"));
                Assert.True(menu.getActive());
                Assert.Equal(Menu.MenuType.START_CAREER, menu.getMenuType());
            }
        }
    }
}
