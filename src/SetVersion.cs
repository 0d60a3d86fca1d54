using UnityEngine;
using UnityEngine.UI;

public class SetVersion : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Needs OnlineManager to exist before this Start runs.
        GetComponent<Text>().text = "v"+OnlineManager.instance.version;
	}

    
}
