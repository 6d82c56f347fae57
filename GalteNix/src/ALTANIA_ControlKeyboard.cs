/*
 * Answers per-frame questions about the keyboard: whether the choose key, the back key or one of
 * the four arrow keys is held. The two-state overloads instead report whether that key went down
 * since the previous KeyboardState. ALTANIA_Control calls the direction methods from its Update
 * overloads. The choose and back keys are fields, so they can be reassigned, while the arrow keys
 * are fixed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GalteNix
{
    public class ALTANIA_ControlKeyboard
    {
        /// <summary>
        /// Defaults are Enter and Escape. Changing these fields changes what chooseButtonPressed
        /// and backButtonPressed test.
        /// </summary>
        public Keys chooseButton = Keys.Enter;
        public Keys backButton = Keys.Escape;

        public ALTANIA_ControlKeyboard()
        {
        }

        public bool chooseButtonPressed(KeyboardState currentState)
        {
            if (currentState.IsKeyDown(chooseButton))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when the key is down now and was up in previousState, so a held key reports
        /// once. Passing the same state twice always gives false.
        /// </summary>
        public bool chooseButtonPressed(KeyboardState currentState, KeyboardState previousState)
        {
            if (currentState.IsKeyDown(chooseButton) && previousState.IsKeyUp(chooseButton))
            {
                return true;
            }
            return false;
        }

        public bool backButtonPressed(KeyboardState currentState)
        {
            if (currentState.IsKeyDown(backButton))
            {
                return true;
            }
            return false;
        }

        public bool backButtonPressed(KeyboardState currentState, KeyboardState previousState)
        {
            if (currentState.IsKeyDown(backButton) && previousState.IsKeyUp(backButton))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The direction methods read only the arrow keys. The one-state form reports a hold, and
        /// the two-state form reports only the frame the key goes down.
        /// </summary>
        public bool left(KeyboardState currentState)
        {
            if (currentState.IsKeyDown(Keys.Left))
            {
                return true;
            }
            return false;
        }

        public bool left(KeyboardState currentState, KeyboardState previousState)
        {
            if (currentState.IsKeyDown(Keys.Left) && previousState.IsKeyUp(Keys.Left))
            {
                return true;
            }
            return false;
        }

        public bool right(KeyboardState currentState)
        {
            if (currentState.IsKeyDown(Keys.Right))
            {
                return true;
            }
            return false;
        }

        public bool right(KeyboardState currentState, KeyboardState previousState)
        {
            if (currentState.IsKeyDown(Keys.Right) && previousState.IsKeyUp(Keys.Right))
            {
                return true;
            }
            return false;
        }

        public bool up(KeyboardState currentState)
        {
            if (currentState.IsKeyDown(Keys.Up))
            {
                return true;
            }
            return false;
        }

        public bool up(KeyboardState currentState, KeyboardState previousState)
        {
            if (currentState.IsKeyDown(Keys.Up) && previousState.IsKeyUp(Keys.Up))
            {
                return true;
            }
            return false;
        }

        public bool down(KeyboardState currentState)
        {
            if (currentState.IsKeyDown(Keys.Down))
            {
                return true;
            }
            return false;
        }

        public bool down(KeyboardState currentState, KeyboardState previousState)
        {
            if (currentState.IsKeyDown(Keys.Down) && previousState.IsKeyUp(Keys.Down))
            {
                return true;
            }
            return false;
        }
    }
}
