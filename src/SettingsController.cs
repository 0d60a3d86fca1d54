/*
 * Backs the settings popup. It loads sound, music and shadow choices from PlayerPrefs at Start,
 * and each toggle flips its state and then calls its Update method, which saves the choice and
 * swaps the button sprite. It also switches between the option buttons and the language, name and
 * credits sub-panels, and shows the connection state and the player's flag and photo. Changing the
 * language or pressing the connection button shows the waiting panel and resets the game 0.3 s
 * later through ResetDelayed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using I2.Loc;
using GooglePlayGames;
using System.Collections.Generic;
using System;
using DG.Tweening;

// Singlenton class to manager and control the settings
public class SettingsController : WindowBase
{
	#region Atributes
	public static SettingsController instance;
	public GameObject window;

	[HideInInspector]
	public string newName;

	public string playString;
	public string gCenterString;

	public string sybevelGplayURL = string.Empty; 
	public string sybevelGCenterURL = string.Empty;

	public GameObject languageButtons;
	public GameObject optionButtons;
	public GameObject creditsPanel;

	public Text gplayStateLbl;

	public bool hasTokken;

	[Header("Reminder button")]
	public Image reminderButton;

	public Sprite reminderPressed;
	public Sprite reminderNoPressed;

	[Header("shadows button")]
	public GameObject shadowsButton;

	public Sprite shadowsPressed;
	public Sprite shadowsNoPressed;
	public bool shadows = true;

	[Header("sound button")]
	public GameObject soundButton;

	public Sprite soundPressed;
	public Sprite soundNoPressed;

	[Header("music button")]
	public GameObject musicButton;

	public Sprite musicPressed;
	public Sprite musicNoPressed;

    public Image gplayButtonSprite;

	[Header("profile options")]
	public InputField playerNameInput;
	public Image curLocation;
	public RawImage curPhoto;

	public Image background;

	public List<Sprite> flags;

	private string _tokken;

	public Sprite notConnectedSprite;
	public Sprite connectedSprite;

	public GameObject inputNamePanel;
	public GameObject onlinePanel;
	public GameObject backButton;

	public Sprite GetFlagByName(string name){
		// The match is on the lowercased name. If no flag matches, the first flag is used, and an
		// empty list throws.
		Sprite s = flags.Find(f=>f.name.Equals(name.ToLower()));

		if (s == null) {
			s = flags[0];
		}

		return s;
	}
		
	/// <summary>
	/// This is set to empty in Awake and is read-only from outside.
	/// </summary>
	public string tokken {get{return _tokken;}}
	#endregion

	#region Unity methods

	void Awake ()
	{
		instance = this;

		_tokken = string.Empty;
	}

	void Start(){
		LoadConfiguration ();

        gplayButtonSprite.gameObject.SetActive(true);
	}

    public override void OnShowWindow()
    {
        UpdateGplayButtonState();
        AudioManager.instance.PlayClip("hud", "openPopUp");
        window.SetActive(true);

        // Completing any running tween first means the punch starts from the window's settled
        // scale.
        window.transform.DOKill(true);
        window.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 5, 2f).SetEase(Ease.InBounce);

        // The background starts fully transparent and fades to 0.8 alpha in 0.3 s.
        background.GetComponent<CanvasRenderer>().SetAlpha(0f);
        background.CrossFadeAlpha(0.8f, 0.3f, true);

        GoogleAnalyticsV4.instance.LogScreen("Settings");
    }

    public override void OnHideWindow()
    {
        AudioManager.instance.PlayClip("hud", "closePopUp");
        window.transform.DOKill(true);
        window.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 5, 2f).SetEase(Ease.OutBounce);

        background.CrossFadeAlpha(0f, 0.3f, true);

        // The window is deactivated 0.2 s after the close sound and tweens start.
        Invoke("DisableWindow", 0.2f);

        GAController.instance.OnBackFromPopUpWindowInMenu();
    }

    public void DisableWindow()
    {
        window.SetActive(false);
    }
    #endregion

    #region buttons methods
    
    public void OnClickUpdateName ()
	{
		AudioManager.instance.PlayClip ("hud", "tap");
		// The typed name is kept in newName and sent to OnlineManager before the sub-panel closes.
		newName = playerNameInput.text;
		OnlineManager.instance.SetName (playerNameInput.text);
		CloseCurrentPanel ();
	}

	public void OnClickLoadMyProfile(){
		AudioManager.instance.PlayClip ("hud", "tap");
		AccountInfoWindow.instance.OnShowWindow ();
		GoogleAnalyticsV4.instance.LogScreen ("Profile");
        OnlineManager.instance.GetPlayerData(OnlineManager.instance.yourPlayer.ID);
	}

	public void ShowEditNamePanel(){
		AudioManager.instance.PlayClip ("hud", "tap");
		// The input is prefilled with the current name, and the option buttons are swapped for the
		// name panel and back button.
		playerNameInput.text = OnlineManager.instance.yourPlayer.name;
		optionButtons.SetActive (false);
		inputNamePanel.SetActive (true);
		backButton.SetActive (true);
	}

	public void UpdateData(){
		curLocation.sprite = GetFlagByName (OnlineManager.instance.yourPlayer.location);
		UpdateGplayButtonState ();
		if(Social.localUser.authenticated){
			// The avatar is only fetched for an authenticated local user; otherwise the default
			// photo is shown.
			StartCoroutine("LoadImage",((PlayGamesLocalUser)Social.localUser).AvatarURL);
		}else{
			curPhoto.texture = VersusWindow.instance.defaultPhoto;
		}
	}

	public IEnumerator LoadImage(string url){
		if (!string.IsNullOrEmpty (url)) {
			// An empty URL skips the download and falls back to the default photo.
			WWW loadImage = new WWW (url);
			yield return loadImage;
			// A failed download keeps the default photo.
			curPhoto.texture = string.IsNullOrEmpty (loadImage.error) ? loadImage.texture : VersusWindow.instance.defaultPhoto;
			// The request is disposed once its texture or error has been read.
			loadImage.Dispose ();
		} else {
            curPhoto.texture = VersusWindow.instance.defaultPhoto;
		}
		yield return null;
	}
		
	public void UpdateGplayButtonState(){
		// Only the CONNECTED state shows the connected label and sprite; every other state counts
		// as disconnected.
		if (SocialManager.instance.googleState == SocialManager.GoogleState.CONNECTED) {
			gplayStateLbl.text = LocalizationManager.GetTranslation ("connected");
			gplayButtonSprite.sprite = connectedSprite;
		} else {
			gplayStateLbl.text = LocalizationManager.GetTranslation ("disconnected");
			gplayButtonSprite.sprite = notConnectedSprite;
		}
	}
    public void SignOut()
    {
        SocialManager.instance.googleState = SocialManager.GoogleState.NOTCONNECTED;
        PlayGamesPlatform.Instance.SignOut();
    }

    public void OnClickGplayButton ()
    {
        WaitingServerPanel.instance.Show();
        AudioManager.instance.PlayClip("hud", "tap");

        // When connected, the user is signed out and no account picker is requested. When not
        // connected, the picker is requested. Both paths reset the game after 0.3 s.
        if (SocialManager.instance.googleState == SocialManager.GoogleState.CONNECTED)
            {
			OnlineManager.instance.showAccountPicker = false;
            SignOut();
            Invoke("ResetDelayed", 0.3f);
        }
        else
        {
			OnlineManager.instance.showAccountPicker = true;
            Invoke("ResetDelayed", 0.3f);
        }
    }
    
	public void ClickMoreGamesButton(){
		Application.OpenURL (sybevelGplayURL);
	}

	public void ClickPrivacy(){
		Application.OpenURL ("http://www.sybevel.com/privacy");
	}

	public void OnClickSoundButton ()
	{
		// Mute is flipped before the tap sound plays, so the tap is heard only when sound was just
		// turned on.
		AudioManager.instance.mute = !AudioManager.instance.mute;
		AudioManager.instance.PlayClip ("hud", "tap");
		UpdateSoundButton ();
	}

	public void MuteAudioAndMusic(){
		AudioManager.instance.mute = true;
		MusicManager.instance.InitMusicState (false);
	}

	public void RestoreAudioAndMusicState(){
		// In config_sound 1 means muted, while in config_music 1 means music on (on while never set).
		AudioManager.instance.mute = PlayerPrefs.GetInt ("config_sound") == 1;
		MusicManager.instance.InitMusicState (PlayerPrefs.GetInt ("config_music", 1) == 1);
	}

	public void UpdateSoundButton ()
	{
		// The rail and water audio sources follow the global mute.
		RailSoundManager.instance.GetComponent<AudioSource> ().mute = AudioManager.instance.mute;
		WaterSoundManager.instance.GetComponent<AudioSource> ().mute = AudioManager.instance.mute;
		if (AudioManager.instance.mute) {
			// The pressed sprite marks sound as muted.
			PlayerPrefs.SetInt ("config_sound", 1);
			soundButton.GetComponent<Image> ().sprite = soundPressed;
		} else { 
			PlayerPrefs.SetInt ("config_sound", 0);
			soundButton.GetComponent<Image> ().sprite = soundNoPressed;
		}
	}

	public void OnClickMusicButton ()
	{
		MusicManager.instance.ChangeMusicState ();
		AudioManager.instance.PlayClip ("hud", "tap");
		UpdateMusicButton ();

	}

	public void UpdateMusicButton ()
	{
		if (!MusicManager.instance.musicEnabled) {
			// config_music 0 with the pressed sprite means music is off.
			PlayerPrefs.SetInt ("config_music", 0);
			musicButton.GetComponent<Image> ().sprite = musicPressed;
		} else { 
			PlayerPrefs.SetInt ("config_music", 1);
			musicButton.GetComponent<Image> ().sprite = musicNoPressed;
		}
	}
    
	public void OnClickLanguageButton (){
		AudioManager.instance.PlayClip ("hud", "tap");
		optionButtons.SetActive (false);
		languageButtons.SetActive (true);
		backButton.SetActive (true);
	}

	public void OnClickCreditsButton (){
		AudioManager.instance.PlayClip ("hud", "tap");
		optionButtons.SetActive (false);
		creditsPanel.SetActive (true);
		backButton.SetActive (true);
	}

	public void OnClickChangeLanguage(string language){
		WaitingServerPanel.instance.Show ();
		// The choice is saved even when the language isn't available, but the current language
		// only changes when it is.
		PlayerPrefs.SetString ("I2 Language", language);
		if (LocalizationManager.HasLanguage (language)) {
			LocalizationManager.CurrentLanguage = language;
		}
		Invoke ("ResetDelayed", 0.3f);
	}

	public void ResetDelayed ()
	{
		LoadingPanel.instance.ResetWithoutMessage ();
	}

	public void CloseCurrentPanel(){
		AudioManager.instance.PlayClip ("hud", "tap");
		// Only the first open sub-panel is closed, checked in the order language, name, credits,
		// and then the option buttons come back.
		if (languageButtons.activeSelf) {
			languageButtons.SetActive (false);
		} else if (inputNamePanel.activeSelf) {
			inputNamePanel.SetActive (false);
		}else if (creditsPanel.activeSelf){
			creditsPanel.SetActive(false);
		}
		optionButtons.SetActive (true);
		backButton.SetActive (false);
	}
	#endregion

	public void LoadConfiguration ()
	{
		// Each setting is applied only if its key exists, so on a first run the inspector and
		// manager defaults stay in place.
		if (PlayerPrefs.HasKey ("config_shadows")) {
			shadows = PlayerPrefs.GetInt ("config_shadows") == 1;
			UpdateShadowsButton ();
		}

		if(PlayerPrefs.HasKey ("config_sound")){
			AudioManager.instance.mute = PlayerPrefs.GetInt ("config_sound") == 1;
			UpdateSoundButton ();
		}

		if(PlayerPrefs.HasKey ("config_music")){
			MusicManager.instance.InitMusicState (PlayerPrefs.GetInt ("config_music") == 1);
			UpdateMusicButton ();
		}
	}

	public void OnClickShadowsButton ()
	{
		AudioManager.instance.PlayClip ("hud", "tap");
		shadows = !shadows;
		UpdateShadowsButton ();
	}

	public void UpdateShadowsButton ()
	{
		if (shadows) {
			PlayerPrefs.SetInt ("config_shadows", 1);
			// Turning shadows on only sets hard shadows in day weather, while turning them off
			// always clears them.
			if (WeatherController.instance.weatherType == WeatherController.weatherTypes.day) {
				WeatherController.instance.sideLight.shadows = LightShadows.Hard;
			}
			shadowsButton.GetComponent<Image> ().sprite = shadowsNoPressed;
		} else { 
			shadowsButton.GetComponent<Image> ().sprite = shadowsPressed;
			WeatherController.instance.sideLight.shadows = LightShadows.None;
			PlayerPrefs.SetInt ("config_shadows", 0);
		}
	}

	public void ClickTestAds(){
	}

	public void TestCrossPromo() {
		AdsManager.instance.InitTest();
	}

}
