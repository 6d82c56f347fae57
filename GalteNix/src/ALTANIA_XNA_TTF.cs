/*
 * Draws text with SpriteFonts loaded from content into a list, where fontNr indexes fonts in the
 * order addFont added them. The WriteText overloads all pass to the sized StringBuilder form,
 * which opens and closes its own sprite batch around one DrawString. WriteText_noBE draws into a
 * batch the caller has already begun. WriteMenuText centres a string on the given point. One
 * colour applies to every call: LightGreen until setColor changes it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Text;

namespace GalteNix
{
    /// <summary>
    /// Font numbers by their use in the game's writer: the MenuFont draws centred texts and the
    /// controller font draws the button glyphs.
    /// </summary>
    public enum TextAlign { center = 1, right = 2 }

    public class ALTANIA_XNA_TTF
    {
        private List<SpriteFont> fontList;
        /// <summary>
        /// Shared scratch position, overwritten by each draw call.
        /// </summary>
        private Vector2 FontPos = Vector2.Zero;
        private Game myGame;
        private Color color;

        public ALTANIA_XNA_TTF(Game g)
        {
            this.myGame = g;
            fontList = new List<SpriteFont>();
            color = Color.LightGreen;
        }

        public ALTANIA_XNA_TTF(Game g, string fontName)
        {
            myGame = g;
            fontList = new List<SpriteFont>();
            addFont(fontName);
            color = Color.LightGreen;
        }

        public void addFont(string fontName)
        {
            fontList.Add(myGame.Content.Load<SpriteFont>(fontName));
        }

        public void setColor(Color c)
        {
            this.color = c;
        }

        public float floatBegrenzen(float f)
        {
            // Keeps two decimals, rounding half up for positive values: 1.234 becomes 1.239, then
            // 123, then 1.23, while 1.236 becomes 1.24. The int cast truncates toward zero, so
            // -1.236 gives -1.23.
            f += 0.005f;
            f = (int)(f * 100);
            f /= 100;

            return f;
        }

        public void WriteText(int x, int y, ALTANIA_StringBuilder altania_sb, SpriteBatch spriteBatch, int fontNr)
        {
            WriteText(x, y, 1.0f, altania_sb.sb, spriteBatch, fontNr);
        }

        public void WriteText(int x, int y, float size, ALTANIA_StringBuilder altania_sb, SpriteBatch spriteBatch, int fontNr = 0)
        {
            WriteText(x, y, size, altania_sb.sb, spriteBatch, fontNr);
        }

        public void WriteText(int x, int y, StringBuilder sb, SpriteBatch spriteBatch, int fontNr)
        {
            WriteText(x, y, 1.0f, sb, spriteBatch, fontNr);
        }

        public void WriteText(int x, int y, float size, StringBuilder sb, SpriteBatch spriteBatch, int fontNr)
        {
            FontPos.X = x;
            FontPos.Y = y;

            // Each call has its own Begin/End, so it must not be called inside another batch. In
            // Deferred mode the 0.5 layer depth has no effect on drawing order.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.DrawString(fontList[fontNr], sb, FontPos, color, 0, Vector2.Zero, size, SpriteEffects.None, 0.5f);
            spriteBatch.End();
        }

        /// <summary>
        /// Needs a Begin already issued by the caller, which lets several strings share one batch.
        /// </summary>
        public void WriteText_noBE(int x, int y, float size, StringBuilder sb, SpriteBatch spriteBatch, int fontNr)
        {
            FontPos.X = x;
            FontPos.Y = y;

            spriteBatch.DrawString(fontList[fontNr], sb, FontPos, color, 0, Vector2.Zero, size, SpriteEffects.None, 0.5f);
        }

        public void WriteMenuText(int x, int y, string text, SpriteBatch spriteBatch, int fontNr)
        {
            WriteMenuText(x, y, 1.0f, text, spriteBatch, fontNr);
        }

        public void WriteMenuText(int x, int y, float size, string text, SpriteBatch spriteBatch, int fontNr = 0)
        {
            FontPos.X = x;
            FontPos.Y = y;

            // Using half the measured size as the origin puts the text's centre on (x, y), and
            // scaling happens around that centre.
            Vector2 FontOrigin = fontList[fontNr].MeasureString(text) / 2;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.DrawString(fontList[fontNr], text, FontPos, color, 0, FontOrigin, size, SpriteEffects.None, 0.5f);
            spriteBatch.End();
        }

        public void WriteMenuText(int x, int y, float size, string text, SpriteBatch spriteBatch, TextAlign align)
        {
            // The enum value is passed as the font number, so center draws with fontList[1] and
            // right with fontList[2]. The text is centred either way.
            WriteMenuText(x, y, size, text, spriteBatch, (int)align);
        }

        /// <summary>
        /// Draws the same way as the sized WriteText form, with its own Begin/End pair.
        /// </summary>
        public void plainDraw(int x, int y, float size, StringBuilder sb, SpriteBatch spriteBatch, int fontNr = 0)
        {
            FontPos.X = x;
            FontPos.Y = y;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.DrawString(fontList[fontNr], sb, FontPos, color, 0, Vector2.Zero, size, SpriteEffects.None, 0.5f);

            spriteBatch.End();
        }
    }
}
