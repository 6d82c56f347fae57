/*
 * Shows the credits screen over a full background picture. Initialize creates a text writer with
 * one font and loads the background texture, and Draw needs both, so Initialize must run first.
 * Draw paints the background in its own sprite batch pass, then writes colored lines of text at
 * fixed positions on top of it.
 */
namespace Asphalt_Jungle
{
    using GalteNix;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    internal class Credits
    {
        private ALTANIA_XNA_TTF textWriter;
        private Game myGame;
        private Texture2D backgroundTexture;
        private Vector2 backgroundTexturePosition = Vector2.Zero;
        /// <summary>
        /// Makes Initialize run only once, so a repeated call keeps the first game, writer and
        /// texture instead of loading them again.
        /// </summary>
        private bool isInitialized = false;

        public void Initialize(Game g)
        {
            if (!this.isInitialized)
            {
                this.isInitialized = true;
                this.myGame = g;
                this.textWriter = new ALTANIA_XNA_TTF(this.myGame);
                this.textWriter.addFont("Font1");
                this.backgroundTexture = this.myGame.Content.Load<Texture2D>("graphics/highscoreBackground");
            }
        }

        /// <summary>
        /// Needs Initialize to have run first, because the writer and the background texture are
        /// only set there.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // The background gets its own Begin/End pass that ends before any text is written, so
            // the text is drawn after it and appears on top.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            spriteBatch.Draw(this.backgroundTexture, this.backgroundTexturePosition, Color.White);
            spriteBatch.End();
            // Headings use light cyan and the lines under them light green. The color stays set
            // until the next setColor call, so each change covers all the lines that follow it.
            this.textWriter.setColor(Color.LightCyan);
            this.textWriter.WriteMenuText(400, 150, 1.5f, "Developed by", spriteBatch);
            this.textWriter.setColor(Color.LightGreen);
            this.textWriter.WriteMenuText(400, 200, 1.5f, "Lindenfeld Games", spriteBatch);
            this.textWriter.WriteMenuText(400, 250, 1.5f, "Tom Brenner", spriteBatch);
            this.textWriter.WriteMenuText(400, 300, 1.5f, "support@lindenfeld.example", spriteBatch);
            this.textWriter.setColor(Color.LightCyan);
            this.textWriter.WriteMenuText(400, 350, 1.5f, "Additional Testing", spriteBatch);
            this.textWriter.setColor(Color.LightGreen);
            this.textWriter.WriteMenuText(400, 410, 1.5f, "Max Kessler", spriteBatch);
            this.textWriter.WriteMenuText(400, 450, 1.5f, "pixelrunner", spriteBatch);
        }

        /// <summary>
        /// The finalizer disposes the background texture if it was loaded and not already disposed.
        /// </summary>
        ~Credits()
        {
            if (this.backgroundTexture != null && !this.backgroundTexture.IsDisposed)
            {
                this.backgroundTexture.Dispose();
            }
        }
    }
}
