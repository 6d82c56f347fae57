/*
 * Checks the GalteNix control and button classes on their own, with no running game, by building
 * GamePadState and KeyboardState values by hand. Each check feeds one set of inputs and reads the
 * directions, actions or clicks that result.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GalteNix;
using Xunit;

namespace AsphaltJungle.Tests
{
    public class LibraryTests
    {
        private static GamePadState pad(Vector2 leftStick, params Buttons[] buttons)
        {
            // Right stick and both triggers are zero, so only the left stick and the listed
            // buttons matter.
            return new GamePadState(leftStick, Vector2.Zero, 0, 0, buttons);
        }

        [Fact]
        public void ControlMergesHeldDirectionsFromPadAndKeyboardWithTheStickDeadZone()
        {
            ALTANIA_Control control = new ALTANIA_Control();

            // A stick x of -0.3 counts as left but a y of 0.2 does not count as up, so the dead
            // zone's edge lies between 0.2 and 0.3; the Down key adds down.
            control.Update(pad(new Vector2(-0.3f, 0.2f)), new KeyboardState(Keys.Down));
            Assert.True(control.left);
            Assert.False(control.up);
            Assert.True(control.down);
            Assert.False(control.right);

            // Directions are recomputed from each update, not added up: left and down from the
            // last call are gone.
            control.Update(pad(Vector2.Zero, Buttons.DPadRight), new KeyboardState(Keys.Up));
            Assert.True(control.right);
            Assert.True(control.up);
            Assert.False(control.left);
            Assert.False(control.down);
        }

        [Fact]
        public void ControlReportsNewlyPressedDirectionsOnlyOnTheFirstFrame()
        {
            ALTANIA_Control control = new ALTANIA_Control();
            GamePadState still = pad(Vector2.Zero);
            GamePadState stickLeft = pad(new Vector2(-0.5f, 0));
            KeyboardState none = new KeyboardState();

            // The four-argument form takes the current pad, previous pad, current keyboard and
            // previous keyboard; a direction counts only when the previous state lacked it.
            control.Update(stickLeft, still, none, none);
            Assert.True(control.left);
            control.Update(stickLeft, stickLeft, none, none);
            Assert.False(control.left);

            control.Update(still, still, new KeyboardState(Keys.Right), none);
            Assert.True(control.right);
            control.Update(still, still, new KeyboardState(Keys.Right), new KeyboardState(Keys.Right));
            Assert.False(control.right);
        }

        [Fact]
        public void ActionsAreHeldOrNewlyPressedByAnyOfTheirButtonsOrKeys()
        {
            ALTANIA_Control control = new ALTANIA_Control();
            control.buttons.Add(new ALTANIA_ControlAction(Buttons.A, Keys.Space, "jump"));
            // An action built with no arguments matches nothing, so index 1 stays unpressed even
            // with A and Space both down.
            control.buttons.Add(new ALTANIA_ControlAction());
            GamePadState none = pad(Vector2.Zero);
            GamePadState a = pad(Vector2.Zero, Buttons.A);
            KeyboardState noKeys = new KeyboardState();
            KeyboardState space = new KeyboardState(Keys.Space);

            Assert.True(control.isButtonPressed(0, a, noKeys));
            Assert.True(control.isButtonPressed(0, none, space));
            Assert.False(control.isButtonPressed(0, pad(Vector2.Zero, Buttons.B), new KeyboardState(Keys.Enter)));
            Assert.False(control.isButtonPressed(1, a, space));

            // The arguments are action index, current pad, previous pad, current keys and previous
            // keys. The action is new if either source newly pressed it, so a held A with a fresh
            // Space still counts.
            Assert.True(control.isButtonPressed(0, a, none, noKeys, noKeys));
            Assert.False(control.isButtonPressed(0, a, a, noKeys, noKeys));
            Assert.True(control.isButtonPressed(0, a, a, space, noKeys));
            Assert.False(control.isButtonPressed(0, a, a, space, space));

            // The pad's back button is B or Back, each on its own.
            ALTANIA_ControlPad controlPad = new ALTANIA_ControlPad();
            GamePadState back = pad(Vector2.Zero, Buttons.Back);
            // The one-argument form checks a held button; the two-argument form needs Back to be
            // absent from the previous state.
            Assert.True(controlPad.backButtonPressed(pad(Vector2.Zero, Buttons.B)));
            Assert.True(controlPad.backButtonPressed(back, none));
            Assert.False(controlPad.backButtonPressed(back, back));
            Assert.False(controlPad.backButtonPressed(a));
        }

        [Fact]
        public void TheButtonsClickAreaIsHalfOpen()
        {
            ALTANIA_TouchUIButton button = new ALTANIA_TouchUIButton();
            button.Initialize(null, "caption", false);
            button.setPosition(100, 50);
            // Before any size is set, the area is empty, so even the corner point is not inside
            // it.
            Assert.False(button.hasBeenClicked(100, 50));

            button.setWidthAndHeight(50, 20);
            // With size 50 × 20 at (100, 50), a point is inside when 100 ≤ x < 150 and 50 ≤ y <
            // 70.
            Assert.True(button.hasBeenClicked(100, 50));
            Assert.True(button.hasBeenClicked(149, 69));
            Assert.False(button.hasBeenClicked(150, 60));
            Assert.False(button.hasBeenClicked(120, 70));
            Assert.False(button.hasBeenClicked(99, 60));
            Assert.False(button.hasBeenClicked(120, 49));
        }
    }
}
