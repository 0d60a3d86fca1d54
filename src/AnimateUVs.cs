/*
 * Scrolls the renderer's main texture along u at scrollSpeed per second, wrapped into 0..1 by the
 * modulo, unless frozen.
 */
using UnityEngine;

public class AnimateUVs : MonoBehaviour
{
	public bool frozen;
	
	public float scrollSpeed = 0.5f;

	private Material mat;

	void Start()
	{
		mat = GetComponent<Renderer>().material;
	}

	void Update()
	{
		if (frozen){
			return;
		}

		float offset = Time.time * scrollSpeed;
		mat.mainTextureOffset = new Vector2(offset % 1, 0);
	}
}
