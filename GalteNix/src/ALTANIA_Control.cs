/*
 * Merges gamepad and keyboard input into four direction flags and a table of configurable actions.
 * Each frame the caller passes the current input states to an Update overload, plus the previous
 * ones when only fresh presses should count. Update asks an ALTANIA_ControlPad and an
 * ALTANIA_ControlKeyboard about each direction and ORs their answers into left, right, up and
 * down. isButtonPressed looks up one entry of buttons by index and reports whether any of its
 * gamepad buttons or keys is down, or newly down in the edge overload. The flags keep their value
 * until the next Update call.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GalteNix
{
    public class ALTANIA_Control
    {
        /// <summary>
        /// Direction flags written by Update. Each is true when either device reports that
        /// direction under the rule of the overload called last.
        /// </summary>
        public bool left;
        public bool right;
        public bool up;
        public bool down;

        private ALTANIA_ControlPad gamepad;
        private ALTANIA_ControlKeyboard keyboard;

        /// <summary>
        /// Action table filled by the caller. An index into it is the buttonNr of isButtonPressed,
        /// and an index past the end makes the List indexer throw.
        /// </summary>
        public List<ALTANIA_ControlAction> buttons;
      
        public ALTANIA_Control()
        {
            gamepad = new ALTANIA_ControlPad();
            keyboard = new ALTANIA_ControlKeyboard();

            buttons = new List<ALTANIA_ControlAction>();
        }     

        /// <summary>
        /// Level check: true while any mapped gamepad button or key is held, so it stays true on
        /// every frame of a hold. Gamepad buttons are tried first, and the first hit returns.
        /// </summary>
        public bool isButtonPressed(int buttonNr, GamePadState currentState, KeyboardState currentKeyboardState)
        {
            for (int i = 0; i < buttons[buttonNr].buttons.Count; i++)
            {
                if (currentState.IsButtonDown(buttons[buttonNr].buttons[i]))
                {
                    return true;
                }
            }

            for (int i = 0; i < buttons[buttonNr].keys.Count; i++)
            {
                if (currentKeyboardState.IsKeyDown(buttons[buttonNr].keys[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Edge check: a control counts only if it is down now and was up in the previous states,
        /// so a hold yields true on one frame only. The caller must pass last frame's states for
        /// this to work.
        /// </summary>
        public bool isButtonPressed(int buttonNr, GamePadState currentState, GamePadState previousState, KeyboardState currentKeyboardState, KeyboardState previousKeyboardState)
        {
            for (int i = 0; i < buttons[buttonNr].buttons.Count; i++)
            {
                if (currentState.IsButtonDown(buttons[buttonNr].buttons[i]) && previousState.IsButtonUp(buttons[buttonNr].buttons[i]))
                {
                    return true;
                }
            }

            for (int i = 0; i < buttons[buttonNr].keys.Count; i++)
            {
                if (currentKeyboardState.IsKeyDown(buttons[buttonNr].keys[i]) && previousKeyboardState.IsKeyUp(buttons[buttonNr].keys[i]))
                {
                    return true;
                }
            }

            return false;
        }

        public void Update(GamePadState currentState, KeyboardState currentKeyboardState)
        {
            if (gamepad.left(currentState) || keyboard.left(currentKeyboardState))
            {
                left = true;
            }
            else
            {
                left = false;
            }

            if (gamepad.right(currentState) || keyboard.right(currentKeyboardState))
            {
                right = true;
            }
            else
            {
                right = false;
            }

            if (gamepad.up(currentState) || keyboard.up(currentKeyboardState))
            {
                up = true;
            }
            else
            {
                up = false;
            }

            if (gamepad.down(currentState) || keyboard.down(currentKeyboardState))
            {
                down = true;
            }
            else
            {
                down = false;
            }
        }

        /// <summary>
        /// Edge version of Update: a flag is true only on the frame its direction starts on either
        /// device. For example, holding the Left key gives true once, then false for as long as it
        /// is held.
        /// </summary>
        public void Update(GamePadState currentState, GamePadState previousState, KeyboardState currentKeyboardState, KeyboardState previousKeyboardState)
        {
            if (gamepad.left(currentState, previousState) || keyboard.left(currentKeyboardState, previousKeyboardState))
            {
                left = true;
            }
            else
            {
                left = false;
            }

            if (gamepad.right(currentState, previousState) || keyboard.right(currentKeyboardState, previousKeyboardState))
            {
                right = true;
            }
            else
            {
                right = false;
            }

            if (gamepad.up(currentState, previousState) || keyboard.up(currentKeyboardState, previousKeyboardState))
            {
                up = true;
            }
            else
            {
                up = false;
            }

            if (gamepad.down(currentState, previousState) || keyboard.down(currentKeyboardState, previousKeyboardState))
            {
                down = true;
            }
            else
            {
                down = false;
            }
        }
    }
}
