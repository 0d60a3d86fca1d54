/*
 * Shows a banner with a snapshot of where the player died. PrepareCapture points a dedicated
 * camera at the death spot depending on how the player died, copies the camera's render texture
 * into lastTex, and then plays an enlarge-and-return animation on the photo. SharePhoto sends
 * lastTex to the share dialog.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class SharePhotoBanner : BannerBase {

    public static SharePhotoBanner      instance;
    public UnityEngine.UI.RawImage      photoImage;
	public RenderTexture                rt;
    public Camera photoCamera;

	public Texture2D lastTex;
	public Vector3 offsetFromPlayer;
	public Diffusion diffusion;
	public UnityEngine.UI.Text  text;
	public Vector3 deadPosition;
	public Vector3 photoLocalPosition;

    public Transform shareButton;

    public GameObject canvasPhotoText;

    void Awake()
    {
        instance = this;
    }

	public override void OnShow (UnityEngine.UI.VerticalLayoutGroup vlg){
		// The capture coroutine starts before the base banner shows.
		StartCoroutine ("PrepareCapture");
		base.OnShow (vlg);
    }

	public IEnumerator PrepareCapture(){
		photoImage.gameObject.SetActive (false);
		canvasPhotoText.SetActive (true);
		text.text = ScoreManager.instance.currentDistanceLabel.text + "M";
		// The previous snapshot is destroyed so that each capture doesn't leave a texture behind.
		if (lastTex != null) {
			Destroy (lastTex);
		}

		photoCamera.gameObject.SetActive (true);
		deadPosition = PlayersManager.instance.player.transform.position;
		deadPosition.y = 1;
		Vector3 nPosition = deadPosition;
		if (OnlineManager.instance.yourPlayer.dieType == DieType.OUTOFRIVER) {
			nPosition = deadPosition;
			// Example: dying at x = 7 aims the camera from x = 6, then moves it to x = 4 without
			// re-aiming, so it looks at the spot from further away at the same angle. Dying at x =
			// 3 aims from x = 4 and moves it to x = 6.
			if (deadPosition.x > 5f) {
				nPosition.x--;
			} else {
				nPosition.x++;
			}
			nPosition.y = 3.5f;
			nPosition.z--;
			photoCamera.transform.position = nPosition;
			photoCamera.transform.LookAt (deadPosition);
			if (deadPosition.x > 5f) {
				nPosition.x -= 2f;
			} else {
				nPosition.x +=2f;
			}
			photoCamera.transform.position = nPosition;
			yield return new WaitForSeconds (Random.Range(0.1f,0.2f));
		} else if (OnlineManager.instance.yourPlayer.dieType == DieType.SCREEN) {
			nPosition = deadPosition;
			nPosition.y = 4f;
			nPosition.z++;
			// The camera goes 4 units up and one forward with a random sideways jitter of up to
			// half a unit, aims, then steps one unit further back along z.
			nPosition.x += Random.Range (-0.5f,0.5f);
			photoCamera.transform.position = nPosition;
			photoCamera.transform.LookAt (deadPosition);
			nPosition.z++;
			photoCamera.transform.position = nPosition;
			yield return new WaitForSeconds (Random.Range(0.1f,0.2f));
		} else {
			nPosition += offsetFromPlayer;
			nPosition.y = 2.8f;
			photoCamera.transform.position = nPosition;
			photoCamera.transform.LookAt (deadPosition);
			// These short waits let the photo camera render before its texture is read.
			yield return new WaitForSeconds (Random.Range(0.02f,0.035f));
		}
		int width = Screen.width;
		int height = Screen.height;
		RenderTexture.active = rt;
		lastTex = new Texture2D (rt.width, rt.height, TextureFormat.RGB24, false);
		// The copy takes the render texture's full size as RGB24, with no mipmaps.
		lastTex.ReadPixels (new Rect (0, 0, rt.width, rt.height), 0, 0);
		lastTex.Apply ();
		photoImage.texture = lastTex;
		photoCamera.gameObject.SetActive (false);
		canvasPhotoText.SetActive (false);
		photoImage.gameObject.SetActive (true);
		Vector3 startPosition = photoImage.transform.localPosition;
		// The photo jumps to the 2D camera's position and grows to 4x, stays for 1.5 s, then moves
		// back and shrinks to 1x over 0.3 s.
		photoImage.transform.position = HUDController.instance.camera2D.transform.position;
		AudioManager.instance.PlayClip ("hud", "cameraShot");
		yield return photoImage.transform.DOScale (Vector3.one*4f, 0.3f).WaitForCompletion ();
		yield return new WaitForSeconds (1.5f);
		photoImage.transform.DOLocalMove (startPosition, 0.3f);
		yield return photoImage.transform.DOScale (Vector3.one*1f, 0.3f).WaitForCompletion ();
	}

	public void SharePhoto()
	{
		// If no snapshot exists, lastTex is null and only the text is shared.
		Share.OpenShareDialog("Compartir", "Fantastica fotografia!", lastTex);
	}
}
