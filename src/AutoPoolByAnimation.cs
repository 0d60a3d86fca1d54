/*
 * Returns the object to its pool after its animation clip length plus waitTime. It uses its own
 * Animation or else the first one among its children; with neither, no recycle is scheduled.
 */
using UnityEngine;

public class AutoPoolByAnimation : MonoBehaviour {
    public float waitTime;

    private void OnEnable()
    {
        if (GetComponent<Animation>())
            Invoke("Recycle", GetComponent<Animation>().clip.length + waitTime);
        else if (transform.GetComponentInChildren<Animation>())
            Invoke("Recycle", transform.GetComponentInChildren<Animation>().clip.length + waitTime);
    }
	
    public void Recycle()
    {
        GetComponent<PoolItem>().Recycle();
    }
}
