/*
 * World element exposing its floor's mesh renderer and mesh filter.
 */
using UnityEngine;

public class FloorComponent : WorldElement
{
	public MeshRenderer mr;
    public MeshFilter mf;
}
