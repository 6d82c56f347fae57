/*
 * Draws a non-negative integer as a row of digit sprites, using one texture for each digit 0 to 9
 * loaded from the content pipeline. Construction loads the ten textures and sets a cell rectangle
 * that every digit is drawn into. Draw splits the number into digits from the most significant
 * down and places each cell one cell width to the right of the previous one. The setters change
 * the cell size and tint used by later Draw calls.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Asphalt_Jungle
{
    public class ALTANIA_Numbers
    {
        private Texture2D number_0;
        private Texture2D number_1;
        private Texture2D number_2;
        private Texture2D number_3;
        private Texture2D number_4;
        private Texture2D number_5;
        private Texture2D number_6;
        private Texture2D number_7;
        private Texture2D number_8;
        private Texture2D number_9;

        private Game myGame;
        private Rectangle posRect;

        private Color textColor = Color.DarkGoldenrod;
        private Rectangle tempPosRect;

        public ALTANIA_Numbers(Game g, int posX, int posY)
        {
            myGame = g;

            load();
            
            posRect.X = posX;
            posRect.Y = posY;
            posRect.Width = 60;
            posRect.Height = 75;

            load();
        }

        /// <summary>
        /// load runs before the size is assigned because load overwrites Width and Height with the
        /// number_9 texture size; assigning afterwards lets the given width and height take effect.
        /// </summary>
        public ALTANIA_Numbers(Game g, int posX, int posY, int width, int height)
        {
            myGame = g;

            load();

            posRect.X = posX;
            posRect.Y = posY;
            posRect.Width = width;
            posRect.Height = height;
        }

        private void load()
        {
            number_0 = myGame.Content.Load<Texture2D>("graphics/numbers/number_0");
            number_1 = myGame.Content.Load<Texture2D>("graphics/numbers/number_1");
            number_2 = myGame.Content.Load<Texture2D>("graphics/numbers/number_2");
            number_3 = myGame.Content.Load<Texture2D>("graphics/numbers/number_3");
            number_4 = myGame.Content.Load<Texture2D>("graphics/numbers/number_4");
            number_5 = myGame.Content.Load<Texture2D>("graphics/numbers/number_5");
            number_6 = myGame.Content.Load<Texture2D>("graphics/numbers/number_6");
            number_7 = myGame.Content.Load<Texture2D>("graphics/numbers/number_7");
            number_8 = myGame.Content.Load<Texture2D>("graphics/numbers/number_8");
            number_9 = myGame.Content.Load<Texture2D>("graphics/numbers/number_9");

            // The same rectangle is used for every digit, so any digit texture of another size is
            // stretched to the number_9 size when drawn.
            posRect.Width = number_9.Width;
            posRect.Height = number_9.Height;
        }

        public void setWidth(int width)
        {
            posRect.Width = width;
        }

        public void setHeight(int height)
        {
            posRect.Height = height;
        }

        public void setColor(Color c)
        {
            textColor = c;
        }
        /// <summary>
        /// Draws at the tempPosRect field that Draw advances for each digit, tinted with textColor.
        /// Any value outside 1 to 9, including 0, negatives and quotients of 10 or more, falls to
        /// the default case and draws the 0 texture.
        /// </summary>
        private void DrawDigit(int digit, Rectangle pos, SpriteBatch spriteBatch)
        {
            switch (digit)
            {
                case 1:
                    spriteBatch.Draw(number_1, tempPosRect, textColor);
                    break;
                case 2:
                    spriteBatch.Draw(number_2, tempPosRect, textColor);
                    break;
                case 3:
                    spriteBatch.Draw(number_3, tempPosRect, textColor);
                    break;
                case 4:
                    spriteBatch.Draw(number_4, tempPosRect, textColor);
                    break;
                case 5:
                    spriteBatch.Draw(number_5, tempPosRect, textColor);
                    break;
                case 6:
                    spriteBatch.Draw(number_6, tempPosRect, textColor);
                    break;
                case 7:
                    spriteBatch.Draw(number_7, tempPosRect, textColor);
                    break;
                case 8:
                    spriteBatch.Draw(number_8, tempPosRect, textColor);
                    break;
                case 9:
                    spriteBatch.Draw(number_9, tempPosRect, textColor);
                    break;

                default:        //draw 0
                    spriteBatch.Draw(number_0, tempPosRect, textColor);
                    break;
            }
        }

        /// <summary>
        /// Counts decimal digits by comparing against powers of ten from the top, e.g. 0 gives 1,
        /// 99 gives 2, 100 gives 3 and int.MaxValue gives 10. Negative input returns 0, so Draw
        /// then draws nothing.
        /// </summary>
        private int calculateNrOfDigits(int nr)
        {
            if (nr >= 1000000000)
                return 10;
            if (nr >= 100000000)
                return 9;
            if (nr >= 10000000)
                return 8;
            if (nr >= 1000000)
                return 7;
            if (nr >= 100000)
                return 6;
            if (nr >= 10000)
                return 5;
            if (nr >= 1000)
                return 4;
            if (nr >= 100)
                return 3;
            if (nr >= 10)
                return 2;
            if (nr >= 0)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Draws exactly as many digits as the number has, with no leading zeros.
        /// </summary>
        public void Draw(int nr, SpriteBatch spriteBatch)
        {
            Draw(nr, calculateNrOfDigits(nr), spriteBatch);
        }

        /// <summary>
        /// nrOfDigits sets the field width. With more digits than needed the top quotients are 0,
        /// so 42 with 4 digits draws 0042. With fewer, the first quotient is above 9 and draws as
        /// 0, so 305 with 2 digits draws 05.
        /// </summary>
        public void Draw(int nr, int nrOfDigits, SpriteBatch spriteBatch)
        {
            tempPosRect = posRect;
            // Example for 305 with 3 digits: decimalPlace starts at 100, 305/100 = 3.05 truncates
            // to 3 and leaves 5, then 5/10 = 0.5 gives 0, then 5/1 gives 5, so 3, 0 and 5 are
            // drawn.
            double sum = nr;
            double decimalPlace = Math.Pow(10, nrOfDigits - 1);
            double remainder = 0;
            // Begin and End bracket the whole number, so the caller must not already have Begin
            // open on this SpriteBatch, because XNA throws on a nested Begin.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            for (int i = 0; i < nrOfDigits; i++)
            {
                remainder = sum / decimalPlace;
                DrawDigit((int)remainder, tempPosRect, spriteBatch);
                sum = sum - ((int)remainder) * decimalPlace;
                decimalPlace = decimalPlace / 10;
                // Cells sit edge to edge, one cell width apart with no spacing, and Y never
                // changes.
                tempPosRect.X += posRect.Width;
            }
            spriteBatch.End();
        }
    }
}
