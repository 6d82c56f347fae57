// Stand-in for a console controller on a machine that has none. It attaches an SDL virtual game
// controller inside the game's process (MonoGame sees it as the pad of PlayerIndex.One) and sets
// its buttons and right trigger from keys pressed in the game window. While the guide's keyboard
// input waits on the console, every button is held released, as the console's guide takes the
// controller.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Asphalt_Jungle;

namespace VirtualController
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Components.Add(new VirtualGamePad(game));
                game.Run();
            }
        }
    }

    public class VirtualGamePad : GameComponent
    {
        private const string sdl = "libSDL2-2.0.so.0";
        [DllImport(sdl)] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(sdl)] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(sdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(sdl)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        private const int triggerRightAxis = 5;

        /// <summary>
        /// Keys the game does not read itself, and the SDL game-controller buttons they hold.
        /// </summary>
        private static Dictionary<Keys, int> keyButtons = new Dictionary<Keys, int>
        {
            { Keys.A, 0 }, { Keys.B, 1 }, { Keys.X, 2 }, { Keys.Y, 3 },
            { Keys.Back, 4 }, { Keys.S, 6 }, { Keys.R, 10 },
            { Keys.Up, 11 }, { Keys.Down, 12 }, { Keys.Left, 13 }, { Keys.Right, 14 }
        };

        private IntPtr joystick;
        private HashSet<Keys> held = new HashSet<Keys>();

        public VirtualGamePad(Game game) : base(game)
        {
        }

        public override void Initialize()
        {
            this.joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
            this.releaseAll();
            this.Game.Window.KeyDown += (sender, e) => this.keyDown(e.Key);
            this.Game.Window.KeyUp += (sender, e) => this.keyUp(e.Key);
            base.Initialize();
        }

        public void keyDown(Keys key)
        {
            if (Guide.IsVisible) { return; }
            this.held.Add(key);
            this.set(key, true);
        }

        public void keyUp(Keys key)
        {
            this.held.Remove(key);
            this.set(key, false);
        }

        /// <summary>
        /// Runs on every frame, as the game updates its components.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (Guide.IsVisible && this.held.Count > 0)
            {
                this.held.Clear();
                this.releaseAll();
            }
        }

        private void set(Keys key, bool down)
        {
            if (key == Keys.T)
            {
                SDL_JoystickSetVirtualAxis(this.joystick, triggerRightAxis, down ? short.MaxValue : short.MinValue);
            }
            else if (keyButtons.ContainsKey(key))
            {
                SDL_JoystickSetVirtualButton(this.joystick, keyButtons[key], (byte)(down ? 1 : 0));
            }
        }

        private void releaseAll()
        {
            this.set(Keys.T, false);
            foreach (Keys key in keyButtons.Keys)
            {
                this.set(key, false);
            }
        }
    }
}
