using UnityEngine;

/// <summary>
/// A pooled projectile that flies straight: SetProperties launches it, and it goes back to the
/// pool when its life ends, unless a hit recycled it before.
/// </summary>
public class ShootScript : MonoBehaviour
{
	public Vector3 direction;
	public float speed;

	private float lifeLeft;
	private bool flying;

	public void SetProperties(Vector3 direction, float speed, float lifeTime)
	{
		this.direction = direction.normalized;
		this.speed = speed;
		lifeLeft = lifeTime;
		flying = true;
	}

	private void Update()
	{
		if (!flying)
		{
			return;
		}
		transform.position += direction * speed * Time.deltaTime;
		lifeLeft -= Time.deltaTime;
		if (lifeLeft <= 0f)
		{
			flying = false;
			GetComponent<PoolItem>().Recycle();
		}
	}
}
