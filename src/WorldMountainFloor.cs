using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mountain floor that takes its mesh from the current world's floor for a row type.
/// </summary>
public class WorldMountainFloor : WorldMountainItemBase
{
    public List<TerrainRowType> rowTypes;
    /// <summary>
    /// Height cap that obstacle items linked to this floor pass to RandomMountainObstacle.
    /// </summary>
    public int obstacleMaxHeight = 10;

    public WorldMountainFloor() { }

    public void SetFloorMesh(TerrainRowType rowType)
    {
       
        // The given rowType is used only when the list has several entries and contains it;
        // otherwise the first entry is used, and an empty list throws.
        if (this.rowTypes.Count > 1) {
            if (this.rowTypes.Contains(rowType)) {

                WorldFloorData mesh = TerrainGenerator.instance.currentWorld.FloorOfType(rowType);

                this.SetMesh(TerrainGenerator.instance.currentWorld.FloorOfType(rowType).mesh);
                
            } else
            {
                this.SetMesh(TerrainGenerator.instance.currentWorld.FloorOfType(this.rowTypes[0] ).mesh);
            }
        } else
        {
            this.SetMesh(TerrainGenerator.instance.currentWorld.FloorOfType(this.rowTypes[0]).mesh);
        }
    }
}
