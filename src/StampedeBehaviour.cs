/*
 * Pooled stampede obstacle. Init places it in its row, picks height and facing by stampede type
 * from the sign of the row controller's speed, and starts its sound. UpdatePosition then moves
 * only X while pinning Z to the row, and OnRemove returns the object to the pool.
 */
using UnityEngine;

public class StampedeBehaviour : DynamicObstacleBehaviour {

	public StampedeType stampedeType;
	public AudioSource audio;

	public StampedeBehaviour() {
	}

	public override void Init (int z , int id = 0)
	{
        // Passes 0 as the id, whatever the caller gives.
        base.Init(z, 0);

		Vector3 pos = transform.position;

        zPos = z;

		if (meshRenderer != null) {
			SetMaterial(TerrainGenerator.instance.currentWorld.diffuse_material);
		}
		
		if (stampedeType == StampedeType.Dinosaur) {

			pos.y = 1;
			// The row at z must be a StampedeRow, and this object must be a DinosaurBehaviour.
			// Dinosaurs and crowds get opposite angles for the same speed sign.
			float speed = ((StampedeRow) TerrainGenerator.instance.RowInZ(z)).controller.speed;
			float angle = speed > 0 ? 180 : 0;
			((DinosaurBehaviour)this).SetEuler(new Vector3(0f, angle, 0f));
		} else if (stampedeType == StampedeType.Crowd) {
			pos.y = 0;
			float speed = ((StampedeRow) TerrainGenerator.instance.RowInZ(z)).controller.speed;
			float angle = speed > 0 ? 0 : 180;
			((CrowdedStampedeBehaviour)this).SetEuler(new Vector3(0f, angle, 0f));
		}
		transform.position = pos;

		if (audio != null) {
			audio.Play();
		}
	}

    public override void UpdatePosition(float posX)
    {
        Vector3 pos = transform.position;
        pos.x = posX;
        pos.z = zPos;
        transform.position = pos;
    }

	public override void OnRemove() {
		gameObject.GetComponent<PoolItem>().Recycle();
	}
}
