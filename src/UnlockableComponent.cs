/*
 * Holds a character, an id and an unlock flag set in the Inspector.
 */
using UnityEngine;

public class UnlockableComponent : MonoBehaviour {


    public GameObject character;
    public int id;

    public bool unlockEnabled;

    void OnEnable()
    {
    }
}
