/*
 * Banner that shows the connected leaderboard button when the local user is authenticated and the
 * connect button otherwise. A click opens the leaderboards or starts sign-in.
 */
using UnityEngine;
using UnityEngine.UI;

using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class PlayRecordBanner : BannerBase {

	public Button leaderboardConnectedButton;
	public Button leaderBoardNotConnectedButton;
	public Image storeImage;
	public Sprite iosIcon;
	public Sprite androidIcon;
	public Sprite iosPressedIcon;
	public Sprite androidPressedIcon;

	public override void OnShow( VerticalLayoutGroup vlg)
	{
		UpdateBanner ();
		base.OnShow (vlg);
		// Always uses the Android icons. SpriteState is a struct, so the copy is edited and
		// assigned back for the pressed sprite to take effect.
		storeImage.sprite = androidIcon;
		SpriteState ss = new SpriteState ();
		ss = leaderBoardNotConnectedButton.spriteState;
		ss.pressedSprite = androidPressedIcon;
		leaderBoardNotConnectedButton.spriteState = ss;
	}

	public override void UpdateBanner ()
	{
		if (Social.localUser.authenticated) {
			
			
			leaderboardConnectedButton.gameObject.SetActive (true);
			leaderBoardNotConnectedButton.gameObject.SetActive (false);
		} else {
			
			
			leaderboardConnectedButton.gameObject.SetActive (false);
			leaderBoardNotConnectedButton.gameObject.SetActive (true);
		}
		base.UpdateBanner ();
	}

	public void OnClickLeaderboard ()
	{
		SocialManager.instance.ShowLeaderboards ();
	}

	public void OnClickConnect ()
	{
		SettingsController.instance.OnClickGplayButton ();
	}

}
