using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Sign-in to Google Play Games and its leaderboards. GameController sets googleState to AUTHENTICATE
/// before LoginSocial; the answer leaves CONNECTED or NOTCONNECTED.
/// </summary>
public class SocialManager : MonoBehaviour {

	public enum GoogleState { AUTHENTICATE, NOTCONNECTED, CONNECTED }

	public static SocialManager instance;
	public GoogleState googleState = GoogleState.NOTCONNECTED;

	void Awake () {
		instance = this;
		// Play Games becomes Social.Active, which SettingsController's PlayGamesLocalUser cast relies on.
		PlayGamesPlatform.Activate ();
	}

	public void LoginSocial () {
		LoginSocial (false);
	}

	void LoginSocial (bool thenShowLeaderboards) {
		googleState = GoogleState.AUTHENTICATE;
		PlayGamesPlatform.Instance.Authenticate ((bool success) => {
			googleState = success ? GoogleState.CONNECTED : GoogleState.NOTCONNECTED;
			if (SettingsController.instance != null)
				SettingsController.instance.UpdateGplayButtonState ();
			if (success && thenShowLeaderboards)
				PlayGamesPlatform.Instance.ShowLeaderboardUI ();
		});
	}

	/// <summary>
	/// The leaderboards need a signed-in user; otherwise the sign-in comes first.
	/// </summary>
	public void ShowLeaderboards () {
		if (Social.localUser.authenticated)
			PlayGamesPlatform.Instance.ShowLeaderboardUI ();
		else
			LoginSocial (true);
	}
}
