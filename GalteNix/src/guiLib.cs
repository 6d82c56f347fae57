/*
 * Provides a screen button and an input binding holder. ALTANIA_TouchUIButton keeps a position, a
 * size, up to two textures and an optional text label. Draw picks the primary or the alternate
 * texture by showAlternateButton and writes the label on top with ALTANIA_XNA_TTF, while
 * hasBeenClicked tests a point against the stored position and size. ALTANIA_ControlAction gathers
 * the keyboard keys and gamepad buttons bound to one action. An Initialize overload must run
 * before textures are loaded or text is set, since those use the stored Game.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using System.Text;

namespace GalteNix
{
    public class ALTANIA_TouchUIButton
    {
        Game myGame;
        ALTANIA_XNA_TTF textWriter;
        /// <summary>
        /// Hit-test size, taken from the texture when one is loaded. It stays zero after the
        /// text-only Initialize until setWidthAndHeight or loadTexture sets it, and hasBeenClicked
        /// never returns true while it is zero.
        /// </summary>
        public int width;
        public int height;

        Texture2D texture;
        Texture2D texture2;
        public bool showAlternateButton;
        Vector2 texturePos = Vector2.Zero;
        StringBuilder buttonName;
        bool showButtonText = false;
        int offsetX;
        int offsetY;
        float textSize = 0.5f;

        /// <summary>
        /// Text-only setup: no texture is loaded and the position stays at the origin. The font
        /// writer is created only when the label is shown, and setButtonText creates it later if
        /// needed.
        /// </summary>
        public void Initialize(Game g, string _buttonName, bool _showButtonText)
        {
            myGame = g;
            buttonName = new StringBuilder(_buttonName);
            showButtonText = _showButtonText;
            if (showButtonText == true)
            {
                textWriter = new ALTANIA_XNA_TTF(myGame, "MenuFont");
            }
        }

        /// <summary>
        /// Texture-based setup: the content path also becomes buttonName, but this overload does
        /// not turn the label on.
        /// </summary>
        public void Initialize(Game g, String path, int x, int y)
        {
            myGame = g;        
            buttonName = new StringBuilder(path);
            texture = myGame.Content.Load<Texture2D>(path);
            setPosition(x, y);
            width = texture.Width;
            height = texture.Height;
        }

        /// <summary>
        /// Switch which button is displayed
        /// </summary>
        public void switchButtonGraphic()
        {
            showAlternateButton = !showAlternateButton;
        }

        /// <summary>
        /// Set bool. Decide which button is displayed
        /// </summary>
        /// <param name="b"></param>
        public void setAlternateButtonBool(bool b)
        {
            showAlternateButton = b;
        }

        public void loadAlternateTexture(String path)
        {
            texture2 = myGame.Content.Load<Texture2D>(path);
        }

        /// <summary>
        /// Keeps the current position and label flag but overwrites buttonName with the path, so a
        /// label shown earlier would now draw the path text; call setButtonText afterwards.
        /// </summary>
        public void loadTexture(String path)
        {
            buttonName = new StringBuilder(path);
            texture = myGame.Content.Load<Texture2D>(path);
            width = texture.Width;
            height = texture.Height;
        }

        public void setPosition(int _x, int _y)
        {
            texturePos = new Vector2(_x, _y);
        }

        public void setPosition(Vector2 pos)
        {
            texturePos = pos;
        }

        public void setWidthAndHeight(int w, int h)
        {
            width = w;
            height = h;
        }
        /// <summary>
        /// Keeps the earlier offsets and size. textWriter is created here when the text-only
        /// Initialize skipped it, so Draw can rely on it whenever showButtonText is true.
        /// </summary>
        public void setButtonText(String text)
        {
            showButtonText = true;
            buttonName = new StringBuilder(text);

            if (textWriter == null)
            {
                textWriter = new ALTANIA_XNA_TTF(myGame, "MenuFont");
            }
        }

        public void setButtonText(String text, int _offsetX, int _offsetY, float _textSize)
        {
            showButtonText = true;
            buttonName = new StringBuilder(text);
            offsetX = _offsetX;
            offsetY = _offsetY;
            textSize = _textSize;
            if (textWriter == null)
            {
                textWriter = new ALTANIA_XNA_TTF(myGame, "MenuFont");
            }
        }

        /// <summary>
        /// Check whether the button has been clicked or not
        /// </summary>
        /// <param name="mouseX"></param>
        /// <param name="mouseY"></param>
        /// <returns></returns>
        public bool hasBeenClicked(int mouseX, int mouseY)
        {
            // Half-open bounds: with position (100, 50) and width 40, x = 139 hits and x = 140
            // misses. Only the stored position counts, not a position passed to Draw.
            if (mouseX >= texturePos.X && mouseY >= texturePos.Y && mouseX < texturePos.X + width && mouseY < texturePos.Y + height)
            {
                return true;
            }           
            return false;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            Draw(spriteBatch, texturePos);
        }

        public void Draw(SpriteBatch spriteBatch, int x, int y)
        {
            Draw(spriteBatch, new Vector2(x, y));
        }

        /// <summary>
        /// Each texture gets its own Begin/End pair, so call this outside any open batch on the
        /// same SpriteBatch. If the chosen texture is null no image is drawn, yet the label is
        /// still written, offset from pos.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 pos)
        {
            if (showAlternateButton == false)
            {
                if (texture != null)
                {
                    spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
                    spriteBatch.Draw(texture, pos, Color.White);
                    spriteBatch.End();
                }
            }
            else
            {
                if (texture2 != null)
                {
                    spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
                    spriteBatch.Draw(texture2, pos, Color.White);
                    spriteBatch.End();
                }
            }
            if (showButtonText == true)
            {
                textWriter.setColor(Color.Black);
                textWriter.plainDraw((int)pos.X + offsetX, (int)pos.Y + offsetY, 
                    textSize, buttonName, 
                    spriteBatch);
            }        
        }
    }

    /// <summary>
    /// The lists are public and start empty; the three-argument constructor seeds each with one
    /// entry, and more can be added to bind alternative keys or buttons.
    /// </summary>
    public class ALTANIA_ControlAction
    {
        private string actionName = "";
        public List<Keys> keys;
        public List<Buttons> buttons;

        public ALTANIA_ControlAction() 
        {
            keys = new List<Keys>();
            buttons = new List<Buttons>();
        }

        public ALTANIA_ControlAction(Buttons b, Keys k, string name)
        {
            keys = new List<Keys>();
            buttons = new List<Buttons>();
            actionName = name;
            keys.Add(k);
            buttons.Add(b);
        }
    }
}
