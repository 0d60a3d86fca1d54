/*
 * Pooled mountain piece at a row z that restyles its child items for the current world.
 * InitMountain kills tweens on the transform, stores z, and gives detail items the transparent
 * material and every other item the diffuse one. It then lets floor items pick their mesh for the
 * row type and obstacle items pick a mountain mesh. A mountain with an empty item list colours its
 * own renderer instead.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class WorldMountain : MonoBehaviour {

	public List<WorldMountainItemBase> items;
	public int zPosition;
	
	public WorldMountain(){ }

    public void InitMountain(int z, TerrainRowType rowType)
    {
		// Stops any running DOTween tweens on this transform so they do not keep moving it after
		// reuse.
		this.transform.DOKill();

		this.zPosition = z;

		// Iterating over a null items list throws here, before the empty check below.
		foreach (WorldMountainItemBase item in items){
			item.SetMaterial(item.type == WorldItemType.DETAIL ? TerrainGenerator.instance.currentWorld.diffuse_trans_material : TerrainGenerator.instance.currentWorld.diffuse_material);

			switch (item.type) {
                case WorldItemType.FLOOR:
                    ((WorldMountainFloor)item).SetFloorMesh(rowType);
                    break;
                case WorldItemType.OBSTACLE:
                    ((WorldMountainItem)item).SetMeshIfMatch();
                    break;
            }
		}

        if (items == null || items.Count == 0) {
            if (GetComponent<MeshRenderer>()) {
                GetComponent<MeshRenderer>().material = TerrainGenerator.instance.currentWorld.diffuse_material;
            }
        }
    }

    public void OnRemove()
    {
        this.Recycle();
    }

    public void Recycle()
    {
        this.GetComponent<PoolItem>().Recycle();
    }
}
