/*
 * Holds a mountain piece's detail, obstacle, floor and rail mesh renderers in four serialized
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class MountainComponent : MonoBehaviour {

    public List<MeshRenderer> details;
    public List<MeshRenderer> Obstacles;
    public List<MeshRenderer> floors;
    public List<MeshRenderer> rails;

    public void SetMesh(bool hasTrain)
    {
    }
}
