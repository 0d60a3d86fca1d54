using UnityEngine;

public class CharacterAudio : MonoBehaviour {

	public float timer;
	public float interval;

	// Use this for initialization
	void Start () {
		// Integer overload, so interval is 15 to 19 whole seconds.
		interval = Random.Range (15, 20);
	}
}
