/*
 * Attaches a public integer id to a GameObject.
 */
using UnityEngine;

public class IDScript : MonoBehaviour {
    public int id;
}
