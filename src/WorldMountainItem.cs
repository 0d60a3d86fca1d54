/*
 * Mountain slot that, as an obstacle block in a world with mountain obstacles, takes a random
 * obstacle no taller than its floor allows and turns to that obstacle's angle.
 */
using System;
using UnityEngine;

public class WorldMountainItem : WorldMountainItemBase
{

	public TerrainBlockType blockType;
    public WorldMountainFloor floor;

	public WorldMountainItem(){ }
    
	public void SetMeshIfMatch(){
		// If block type is obstacle in a world with mountain obstacles.
        if (blockType == TerrainBlockType.OBSTACLE && TerrainGenerator.instance.currentWorld.mountainObstacles != null && TerrainGenerator.instance.currentWorld.mountainObstacles.Count > 0) {

            // Without a linked floor, the height cap is 10.
            WorldObstacleData wod = TerrainGenerator.instance.currentWorld.RandomMountainObstacle(this.floor != null ? this.floor.obstacleMaxHeight : 10);


            // In the TRAINING world, slots where Random.value is above 0.25 (about three in four)
            // are left without a mesh.
            if (TerrainGenerator.instance.currentWorld.world == WorldType.TRAINING && UnityEngine.Random.value > 0.25f){
                this.SetMesh(null);
                return;
            }

            this.SetMesh(wod.mesh);
            
                Vector3 euler = this.transform.eulerAngles;
                
           // The Y rotation comes from the obstacle data: a random entry from its angle list or
           // its fixed angle.
           euler.y = wod.randomAngleValue;
            this.transform.eulerAngles = euler;
           
        }
    }
}
