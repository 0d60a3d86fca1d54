/*
 * Floor meshes for one row type, keyed by block position. FloorOfPosition returns the block at the
 * requested position and falls back to the center block, which is null when the list has no CENTER
 * entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WorldBlockData
{
    public TerrainRowType rowType;
    public List<WorldFloorData> blocks;

    public WorldFloorData center
    {
        get
        {
            // Returns the first CENTER entry, or null if there is none.
            return blocks.Find(b => b.position == FloorBlockPosition.CENTER);
        }
    }

    public WorldFloorData FloorOfPosition(FloorBlockPosition pos)
    {
        WorldFloorData wfd = center;

        if (pos == FloorBlockPosition.CENTER)
            return wfd;

        if (blocks.Exists(f => f.position == pos))
        {
            wfd = blocks.Find(f => f.position == pos);
        }

        return wfd;
    }
}
