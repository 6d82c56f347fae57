// Stand-in for XNA 4's Microsoft.Xna.Framework.GamerServices, which MonoGame does not have: the
// console's sign-in, marketplace and guide services. Nobody is ever signed in, the game always
// runs unpaid (trial), sign-in and marketplace open nothing, and the guide's keyboard asks for
// its text on the console.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPresenceMode
    {
        InTheMenus,
        Playing,
        Paused
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public class Gamer
    {
        private static SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public string Gamertag { get; internal set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamer : Gamer
    {
        private GamerPresence presence = new GamerPresence();
        private GamerPrivileges privileges = new GamerPrivileges();

        public GamerPresence Presence { get { return this.presence; } }
        public GamerPrivileges Privileges { get { return this.privileges; } }

        // Nobody signs in or out here, so these are never raised.
        #pragma warning disable 67
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;
        #pragma warning restore 67
    }

    public class SignedInEventArgs : EventArgs
    {
    }

    public class SignedOutEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Always empty: Count is 0 and both indexers give null.
    /// </summary>
    public class SignedInGamerCollection
    {
        private List<SignedInGamer> gamers = new List<SignedInGamer>();

        public int Count { get { return this.gamers.Count; } }

        public SignedInGamer this[int index]
        {
            get { return index >= 0 && index < this.gamers.Count ? this.gamers[index] : null; }
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get { return this[(int)index]; }
        }
    }

    public static class Guide
    {
        private static Task<string> keyboardInput;

        public static bool SimulateTrialMode { get; set; }

        /// <summary>
        /// There is no marketplace to buy from, so the game is always unpaid.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return true; }
        }

        /// <summary>
        /// True while a keyboard input started with BeginShowKeyboardInput waits for its line.
        /// </summary>
        public static bool IsVisible
        {
            get { return keyboardInput != null && !keyboardInput.IsCompleted; }
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Prints title and description and reads one line from standard input on another thread,
        /// so the game keeps running. An empty line or closed input gives the default text.
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description,
                                                          string defaultText, AsyncCallback callback, object state)
        {
            Console.WriteLine(title);
            Console.WriteLine(description);
            keyboardInput = Task.Factory.StartNew(s =>
            {
                string line = Console.In.ReadLine();
                return string.IsNullOrEmpty(line) ? defaultText : line;
            }, state);
            if (callback != null)
            {
                keyboardInput.ContinueWith(t => callback(t));
            }
            return keyboardInput;
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return ((Task<string>)result).Result;
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }
}
