/*
 * Starts the game with GameDriver and checks the opening screen and the path into the menu. The
 * first test adds a component that counts its updates and then inspects the back buffer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Asphalt_Jungle;
using Xunit;

namespace AsphaltJungle.Tests
{
    public class StartTests
    {
        /// <summary>
        /// This component counts how often the game calls its Update.
        /// </summary>
        private class UpdateCounter : GameComponent
        {
            public int Updates;

            public UpdateCounter(Game game) : base(game)
            {
            }

            public override void Update(GameTime gameTime)
            {
                this.Updates++;
            }
        }

        [Fact]
        public void OpeningScreenDrawsShippedContent()
        {
            using (GameDriver driver = new GameDriver())
            {
                UpdateCounter counter = new UpdateCounter(driver.Game);
                driver.Game.Components.Add(counter);
                // Five frames must give at least five updates; the frame run in GameDriver's
                // constructor happened before the counter was added.
                driver.Frames(5);
                // The game's components run on the opening screen as well.
                Assert.True(counter.Updates >= 5);
                // Under Xvfb, with no window manager, the full-screen window keeps its first size.
                Rectangle window = driver.Game.Window.ClientBounds;
                Color[] pixels = new Color[window.Width * window.Height];
                driver.Game.GraphicsDevice.GetBackBufferData(pixels);

                // The opening picture and its text: neither black nor one flat colour.
                int middle = window.Height / 2 * window.Width;
                Assert.NotEqual(Color.Black, pixels[middle + 100]);
                // Some pixel must differ both from that sample and from black, so the screen is
                // not one flat colour.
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
