/*
 * Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices: the Guide, the signed-in gamers
 * and their profiles. The sign-in service, the billing service (the marketplace) and the Guide's
 * windows are services of the console that cannot be had here, so this is a plain stand-in:
 * - The game is always in trial: IsTrialMode answers true in every run, and only the test project
 *   may set it to paid.
 * - The profile on pad One is signed in when the game starts, under the machine user's name, and
 *   signed in to the LIVE stand-in with purchase and online rights. The other pads have none.
 * - Every Guide window is written to standard output and counts as closed at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    public static class Guide
    {
        /// <summary>
        /// The trial check: no purchase can be made here, so the game stays in trial.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>
        /// Every window of this Guide closes as soon as it is shown.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Gamer.SignedInGamers.SignIn();
            Console.WriteLine("Sign in: " + Gamer.SignedInGamers[PlayerIndex.One].Gamertag + " is signed in on pad One.");
        }

        /// <summary>
        /// The billing stand-in: it answers that nothing can be bought here.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace: no purchase can be made here; the game stays in trial mode.");
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title + ": " + text);
            IAsyncResult result = new ClosedMessageBox(state);
            if (callback != null)
                callback(result);
            return result;
        }

        class ClosedMessageBox : IAsyncResult
        {
            public ClosedMessageBox(object state)
            {
                AsyncState = state;
            }

            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; internal set; }
        public object Tag { get; set; }

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag)
        {
            Gamertag = gamertag;
            IsSignedInToLive = true;
            Privileges = new GamerPrivileges { AllowPurchaseContent = true, AllowOnlineSessions = true };
            Avatar = new AvatarDescription(Encoding.UTF8.GetBytes(gamertag));
        }

        public bool IsSignedInToLive { get; internal set; }
        public GamerPrivileges Privileges { get; private set; }
        public AvatarDescription Avatar { get; private set; }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
        public bool AllowOnlineSessions { get; internal set; }
    }

    /// <summary>
    /// No gamer pictures are to be had, so disposing a profile releases nothing; the region is
    /// this machine's.
    /// </summary>
    public class GamerProfile : IDisposable
    {
        public void Dispose()
        {
        }

        public Texture2D GamerPicture
        {
            get { return null; }
        }

        public RegionInfo Region
        {
            get { return RegionInfo.CurrentRegion; }
        }
    }

    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] gamers = new SignedInGamer[4];

        internal SignedInGamerCollection()
        {
            SignIn();
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
        }

        public int Count
        {
            get { return Array.FindAll(gamers, gamer => gamer != null).Length; }
        }

        /// <summary>
        /// What a player signing out of pad One's profile does.
        /// </summary>
        internal void SignOut()
        {
            gamers[0] = null;
        }

        /// <summary>
        /// Signs the machine user in on pad One; the other pads have no profile.
        /// </summary>
        internal void SignIn()
        {
            string user = Environment.GetEnvironmentVariable("USER");
            if (gamers[0] == null)
                gamers[0] = new SignedInGamer(string.IsNullOrEmpty(user) ? Environment.UserName : user);
        }
    }
}
