/*
 * Drives the game camera. Once StartCamera enables it and the player has moved forward, Update
 * pushes it along world z at a speed read from a curve of the player's vertical viewport position.
 * It also eases x toward the player within a band around the start position. A player who drops
 * below the view triggers a screen loss. FocusingCamera instead tweens the camera to a given z,
 * sets focusingCamera so Update stops moving it meanwhile, and keeps the terrain updated each
 * frame.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SocialPlatforms;


public class CameraMovement : MonoBehaviour
{
	public float currentSpeed;
	public static CameraMovement instance;
	public bool cameraEnabled;

	public Vector3 characterOffset;
	public Transform target;
	public bool stop;

	public AnimationCurve velocityFollowByDistance;
	public AnimationCurve velocityFollowByDistanceInTutorial;
	

	public float normalSpeed = 0.5f;
	public float followingSpeed = 1;
	
	public Vector3 velocityFollow = Vector3.one * 0.2f;
	public float dampTime = 0.2f;
	public Vector3 camStartPosition;

	public float clampMinFromStartPosition;
	public float clampMaxFromStartPosition;

	float clampMinX;

	float clampMaxX;

	public bool slowFollow;
	Camera cam;

	bool shaking;

	public float extraFollowSpeed;

	public float lastZ;

	public bool focusingCamera;

	public bool dieByCamera;

	void Awake(){
		instance = this;
		focusingCamera = false;

		cam = GetComponent<Camera>();
	}

	/// <summary>
	/// Needs PlayersManager.instance.player to be assigned already. The x clamp band is fixed here
	/// from the starting position.
	/// </summary>
	void Start(){
		target = PlayersManager.instance.player.transform;
		currentSpeed = normalSpeed;

		camStartPosition = transform.position;


		clampMinX = camStartPosition.x - clampMinFromStartPosition;
		clampMaxX = camStartPosition.x + clampMaxFromStartPosition;
	}

	public void ResetCamera(){
		cameraEnabled = false;
		slowFollow = false;
		transform.position =  camStartPosition;
	}

	public void StartCamera(){
		lastZ = transform.position.z;
		cameraEnabled = true;
		stop = false;

		dieByCamera = true;
	}

	public void EnableDieByCamera(bool t){
		dieByCamera = t;
	}


	public void Shake(){
		if (!shaking){
			StartCoroutine("ShakeRoutine");
		}
	}

	/// <summary>
	/// shaking blocks overlapping shakes. Restoring the saved angles afterwards removes any
	/// rotation the shake left behind.
	/// </summary>
	public IEnumerator ShakeRoutine(){
		
		shaking = true;

		Vector3 baseRotation = cam.transform.eulerAngles;
		yield return cam.DOShakeRotation(0.2f, 0.2f, 10, 90).WaitForCompletion();
		
		shaking = false;
		cam.transform.eulerAngles = baseRotation;
	}

	void Update(){
		if (Input.GetKeyDown(KeyCode.C)){
			 ScreenCapture.CaptureScreenshot("cc_screenshoot_gplay_" + System.DateTime.Now.TimeOfDay.ToString() + ".png");
		}

		if (stop){
			return;
		}

		if (cameraEnabled && PlayersManager.instance.player.maxForwardDistance>0){

			// Viewport y is 0 at the bottom of the screen and 1 at the top, so the curve is
			// evaluated by how high the player stands on screen.
			Vector2 pos = cam.WorldToViewportPoint(target.transform.position);

			float forwardSpeed = velocityFollowByDistance.Evaluate(pos.y) + extraFollowSpeed;
			// Example: a curve value of 0.1 with extraFollowSpeed 0 is raised to 0.2. slowFollow
			// and the tutorial rules below can still override the result.
			forwardSpeed = Mathf.Clamp(forwardSpeed, 0.2f, 10);



			// Closes Time.deltaTime*0.6 of the x gap each frame, about 1% at 60 fps, then keeps x
			// inside the band set in Start.
			float lerpX = Mathf.Lerp(transform.position.x, target.transform.position.x, Time.deltaTime * 0.6f);
			lerpX = Mathf.Clamp(lerpX, clampMinX, clampMaxX);


			if (slowFollow){
				forwardSpeed = 0.2f;
			}

			if (!focusingCamera){
				if (HistoryManager.instance.tutorial){
					// In the tutorial, a player low on screen slows the camera: pos.y 0.12 gives
					// speed 0.5, and pos.y 0.05 stops it.
					if (pos.y<0.15f){
						forwardSpeed = 0.5f;
					}

					if (pos.y<0.1f){
						forwardSpeed = 0;
					}
				}

				transform.Translate(Vector3.forward * Time.deltaTime * forwardSpeed, Space.World);
				transform.position = new Vector3(lerpX, transform.position.y, transform.position.z);
				// A player more than 0.15 of the view height below the bottom edge loses, unless
				// EnableDieByCamera(false) has turned this off.
				if (dieByCamera && pos.y<-0.15f){
					GameController.instance.OnLost(DieType.SCREEN);
				}
			}
			
			
		}
	}


	public IEnumerator MoveToFocus(int z, float time, float delay = 0){
		yield return StartCoroutine(FocusingCamera(z, time, delay));
	}

	/// <summary>
	/// The target is z - 2, because currentZ cancels out. For example, z = 10 tweens linearly to 8
	/// over time seconds, after delay.
	/// </summary>
	public IEnumerator FocusingCamera(int z, float time, float delay = 0){
		focusingCamera = true;

		yield return new WaitForSeconds(delay);

		int currentZ = Mathf.RoundToInt(transform.position.z);
	
		float nextZ = currentZ + ((z - 2) - currentZ);

		Tweener mTween = transform.DOMoveZ(nextZ, time).SetEase(Ease.Linear);

		while (mTween.IsPlaying()){
			
			// Lets the terrain keep up with the camera while Update is not moving it.
			TerrainGenerator.instance.CheckMoveTerrainByCamera();

			yield return null;
		}

		focusingCamera = false;
	}
}
