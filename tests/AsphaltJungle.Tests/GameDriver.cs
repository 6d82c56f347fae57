using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Asphalt_Jungle;
using VirtualController;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AsphaltJungle.Tests
{
    /// <summary>
    /// Runs the real game frame by frame, with the stand-in controller attached and the storage
    /// root in a fresh temporary folder. MonoGame allows one game at a time.
    /// </summary>
    public class GameDriver : IDisposable
    {
        public readonly Game1 Game;
        public readonly VirtualGamePad Pad;
        public readonly string StorageRoot;
        private object platform;
        private MethodInfo pumpEvents;

        public GameDriver()
        {
            this.StorageRoot = Path.Combine(Path.GetTempPath(), "aj-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("STORAGE_ROOT", this.StorageRoot);
            this.Game = new Game1();
            this.Pad = new VirtualGamePad(this.Game);
            this.Game.Components.Add(this.Pad);
            this.platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.Game);
            this.pumpEvents = this.platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
            this.Frames(1);
        }

        /// <summary>
        /// One frame as the game's own loop runs it: window and controller events, then a tick.
        /// </summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                this.pumpEvents.Invoke(this.platform, null);
                this.Game.RunOneFrame();
            }
        }

        public void Tap(Keys padKey)
        {
            this.Pad.keyDown(padKey);
            this.Frames(2);
            this.Pad.keyUp(padKey);
            // The menu takes no new choice within 150 ms of the last one.
            this.Frames(12);
        }

        /// <summary>
        /// Holds a key of the window's keyboard, as the game reads it.
        /// </summary>
        public void SetKeyboardKey(Keys key, bool down)
        {
            List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            if (down) { keys.Add(key); } else { keys.Remove(key); }
        }

        /// <summary>
        /// From the opening screen past the loading screen into the main menu.
        /// </summary>
        internal Menu EnterMenu()
        {
            this.Tap(Keys.S);
            Menu menu = Field<Menu>(this.Game, "menu");
            for (int i = 0; i < 400 && Field<double>(this.Game, "loadingTimer") > 0; i++)
            {
                this.Frames(1);
            }
            this.Frames(12);
            return menu;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        public void Dispose()
        {
            this.Game.Dispose();
            // MonoGame shuts its sound system down with the game but keeps it marked as started,
            // so the next game in this process could not play sound.
            FieldInfo soundState = typeof(Microsoft.Xna.Framework.Audio.SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
            soundState.SetValue(null, Enum.ToObject(soundState.FieldType, 0));
            if (Directory.Exists(this.StorageRoot))
            {
                Directory.Delete(this.StorageRoot, true);
            }
        }
    }
}
