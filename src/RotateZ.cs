/*
 * Spins the object about its local z axis at 100 degrees per second.
 */
using UnityEngine;

public class RotateZ : MonoBehaviour
{
	private void Update()
	{
		transform.Rotate(Vector3.forward, Time.deltaTime * 100f);
	}
}
