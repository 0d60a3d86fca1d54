using UnityEngine;

/// <summary>
/// Plays animName once on the frame after doAnim is set, then clears the flag.
/// </summary>
public class PlayCustomAnimation : MonoBehaviour {

	public string animName;
	public bool doAnim = false;

	// Update is called once per frame
	void Update ()
	{
		if (doAnim) {
			doAnim = false;
			GetComponent<Animation> ().Play ( animName);

		}
	}
}
