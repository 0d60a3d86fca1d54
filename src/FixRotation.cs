/*
 * Resets this object's world rotation to zero every frame.
 */
using UnityEngine;

public class FixRotation : MonoBehaviour
{
    void Update()
    {
        transform.eulerAngles = new Vector3(0f, 0f, 0f);
    }
}
