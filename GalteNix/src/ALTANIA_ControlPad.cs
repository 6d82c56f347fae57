/*
 * Answers per-frame questions about one gamepad: the choose button, the back button set and the
 * four directions. Each comes in a held form taking one GamePadState and a fresh-press form that
 * also takes the previous state. A direction counts from the D-pad, or from the left thumbstick
 * once it passes 0.25 on the matching axis. ALTANIA_Control uses the direction methods in its
 * Update overloads.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace GalteNix
{
    public class ALTANIA_ControlPad
    {
        /// <summary>
        /// A single button, tested directly with IsButtonDown. Defaults to A.
        /// </summary>
        public Buttons chooseButton = Buttons.A;
        /// <summary>
        /// A flag combination. Each flag counts on its own, so B or Back alone is the back button.
        /// </summary>
        public Buttons backButton = Buttons.B | Buttons.Back;

        public ALTANIA_ControlPad()
        {
        }

        public bool chooseButtonPressed(GamePadState currentState)
        {
            if (currentState.IsButtonDown(chooseButton))
            {
                return true;
            }
            return false;
        }

        public bool chooseButtonPressed(GamePadState currentState, GamePadState previousState)
        {
            if (currentState.IsButtonDown(chooseButton) && previousState.IsButtonUp(chooseButton))
            {
                return true;
            }
            return false;
        }

        public bool backButtonPressed(GamePadState currentState)
        {
            // Walks every value of the Buttons enum, keeps those whose bit is set in backButton
            // and tests each one alone. The first held one returns true.
            foreach (Buttons button in Enum.GetValues(typeof(Buttons)))
            {
                if ((backButton & button) != 0 && currentState.IsButtonDown(button))
                {
                    return true;
                }
            }
            return false;
        }

        public bool backButtonPressed(GamePadState currentState, GamePadState previousState)
        {
            foreach (Buttons button in Enum.GetValues(typeof(Buttons)))
            {
                // Per-button edge: pressing B counts even while Back is already held, since each
                // flag compares its own current and previous state.
                if ((backButton & button) != 0 && currentState.IsButtonDown(button) && previousState.IsButtonUp(button))
                {
                    return true;
                }
            }
            return false;
        }

        public bool left(GamePadState currentState)
        {
            // Stick dead zone of 0.25: an X of -0.3 counts as left, while -0.2 does not. The D-pad
            // and the stick are alternatives.
            if (currentState.ThumbSticks.Left.X < -0.25f || currentState.DPad.Left == ButtonState.Pressed)
            {
                return true;
            }
            return false;
        }

        public bool left(GamePadState currentState, GamePadState previousState)
        {
            // The stick part fires when X crosses below -0.25 between the two states. For example,
            // -0.2 then -0.3 gives true, but -0.3 then -0.4 gives false. The D-pad part fires on a
            // change from Released to Pressed.
            if ((currentState.ThumbSticks.Left.X < -0.25f && previousState.ThumbSticks.Left.X >= -0.25f) 
                || (currentState.DPad.Left == ButtonState.Pressed && previousState.DPad.Left == ButtonState.Released))
            {
                return true;
            }
            return false;
        }

        public bool right(GamePadState currentState)
        {
            if (currentState.ThumbSticks.Left.X > 0.25f || currentState.DPad.Right == ButtonState.Pressed)
            {
                return true;
            }
            return false;
        }

        public bool right(GamePadState currentState, GamePadState previousState)
        {
            if ((currentState.ThumbSticks.Left.X > 0.25f && previousState.ThumbSticks.Left.X <= 0.25f)
                || (currentState.DPad.Right == ButtonState.Pressed && previousState.DPad.Right == ButtonState.Released))
            {
                return true;
            }
            return false;
        }

        public bool up(GamePadState currentState)
        {
            // Positive Y on the left stick is up, so up tests Y above 0.25 and down tests Y below
            // -0.25.
            if (currentState.ThumbSticks.Left.Y > 0.25f || currentState.DPad.Up == ButtonState.Pressed )
            {
                return true;
            }
            return false;
        }

        public bool up(GamePadState currentState, GamePadState previousState)
        {
            if ((currentState.ThumbSticks.Left.Y > 0.25f && previousState.ThumbSticks.Left.Y <= 0.25f)
                || (currentState.DPad.Up == ButtonState.Pressed && previousState.DPad.Up == ButtonState.Released))
            {
                return true;
            }
            return false;
        }

        public bool down(GamePadState currentState)
        {
            if (currentState.ThumbSticks.Left.Y < -0.25f || currentState.DPad.Down == ButtonState.Pressed)
            {
                return true;
            }
            return false;
        }

        public bool down(GamePadState currentState, GamePadState previousState)
        {
            if ((currentState.ThumbSticks.Left.Y < -0.25f && previousState.ThumbSticks.Left.Y >= -0.25f)
                || (currentState.DPad.Down == ButtonState.Pressed && previousState.DPad.Down == ButtonState.Released))
            {
                return true;
            }
            return false;
        }
    }
}
