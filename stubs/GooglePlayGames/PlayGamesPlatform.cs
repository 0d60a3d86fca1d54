// Stand-in for the Google Play Games plug-in: a plain local platform; sign-in succeeds as the local user "Player", leaderboard and achievement calls are logged.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesUserProfile : IUserProfile
    {
        public string userName { get; protected set; }
        public string id { get; protected set; }
        public string AvatarURL { get; protected set; }
        internal PlayGamesUserProfile(string name, string id, string avatarUrl) { userName = name; this.id = id; AvatarURL = avatarUrl; }
    }

    public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
    {
        internal PlayGamesLocalUser() : base("", "", "") { }
        public bool authenticated { get; private set; }

        internal void SetSignedIn(bool signedIn)
        {
            authenticated = signedIn;
            userName = signedIn ? "Player" : "";
            id = signedIn ? "local_player" : "";
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        readonly PlayGamesLocalUser user;
        PlayGamesPlatform() { user = new PlayGamesLocalUser(); }
        public ILocalUser localUser => user;

        // A new start has nobody signed in, as when the app opens.
        internal static void Reset() { instance = null; Social.Active = null; }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Debug.Log("[PlayGames] activated as Social.Active");
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in always succeeds here, as "Player" with id "local_player"; the real plug-in
            // can report failure to the callback.
            user.SetSignedIn(true);
            Debug.Log("[PlayGames] signed in as " + user.userName);
            callback?.Invoke(true);
        }

        public void SignOut()
        {
            user.SetSignedIn(false);
            Debug.Log("[PlayGames] signed out");
        }

        /// <summary>
        /// This only logs, while the real plug-in opens the leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI() => Debug.Log("[PlayGames] leaderboard UI shown");

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) => Report("achievement " + achievementID + " +" + steps, callback);

        // Reports need a signed-in user, as on the real platform.
        void Report(string what, Action<bool> callback)
        {
            Debug.Log("[PlayGames] " + what + (user.authenticated ? "" : " refused: not signed in"));
            callback?.Invoke(user.authenticated);
        }
    }
}
