/*
 * Draws a rectangular outline as a screen-area guide. Initialize builds two solid white textures,
 * a 650 by 4 bar and a 4 by 484 bar. Draw places them as the four sides, tinted with the colour
 * set through setColor (red by default).
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GalteNix
{
    public class ALTANIA_SafeArea
    {
        private Game myGame;
        private Texture2D textureX;
        private Texture2D textureY;
        private Vector2 position;
        private Vector2 position2;
        private Vector2 position3;
        private Vector2 position4;
        private Color color = Color.Red;

        public void Initialize(Game g)
        {
            myGame = g;
            // Filled white so that the colour passed to SpriteBatch.Draw becomes the bar's colour
            // unchanged.
            textureX = new Texture2D(myGame.GraphicsDevice, 650, 4);
            Color[] colors = new Color[textureX.Width * textureX.Height];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.White;
            }
            textureX.SetData(colors);

            // The top and left bars share the corner (74, 55). The bottom bar starts at y 539,
            // where the 484-pixel left bar ends, and the right bar starts at x 720. The outline
            // therefore covers x 74 to 724 and y 55 to 543.
            position = new Vector2(74, 55);
            position2 = new Vector2(74, 55);
            position3 = new Vector2(74, 539);
            position4 = new Vector2(720, 55);

            textureY = new Texture2D(myGame.GraphicsDevice, 4, 484);
            Color[] colors2 = new Color[textureY.Width * textureY.Height];
            for (int i = 0; i < colors2.Length; i++)
            {
                colors2[i] = Color.White;
            }
            textureY.SetData(colors2);
        }

        public void setColor(Color c)
        {
            this.color = c;
        }

        /// <summary>
        /// Opens and closes its own sprite batch, so it must be called outside any other Begin/End
        /// pair.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(textureX, position, color);
            spriteBatch.Draw(textureY, position2, color);
            spriteBatch.Draw(textureX, position3, color);
            spriteBatch.Draw(textureY, position4, color);
            spriteBatch.End();
        }
    }
}
