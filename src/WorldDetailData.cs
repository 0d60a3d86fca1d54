/*
 * Detail asset with a mesh, name, id, priority, placement height and rotation options.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldDetailData : ScriptableObject {

	public int detailID;

	[Header("Nombre del detalle")]
	public string detailName;
	
	[Header("Mesh del detalle")]
	public Mesh mesh;
	
	[Header("Importancia del detalle")]
	public WorldDetailPriority priority;

	public bool useDiffuse;
	public float angle;
    public bool randomAngle;
    public List<float> angles;
    public float height = 0.5f;

	public WorldDetailData(){ }

    /// <summary>
    /// Returns a random entry from angles only when randomAngle is set and the list is not empty;
    /// otherwise it returns the fixed angle. The integer Range excludes its upper bound, so every
    /// index is valid.
    /// </summary>
    public float randomAngleValue {
        get
        {
            if (this.angles == null || this.angles.Count == 0)
            {
                return this.angle;
            }

            if (this.randomAngle)
            {
                return this.angles[UnityEngine.Random.Range(0, this.angles.Count)];
            }

            return this.angle;
        }
    }
}
