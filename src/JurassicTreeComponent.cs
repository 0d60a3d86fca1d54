/*
 * Shows or hides a tree; showing it also moves it to a random height between from and to.
 */
using UnityEngine;

public class JurassicTreeComponent : MonoBehaviour {

    public float from;
    public float to;

    public Transform tree;

    public void SetTrees(bool set)
    {
        tree.gameObject.SetActive(set);

        if (set)
        {
            tree.position = new Vector3(tree.position.x, Random.Range(from, to), tree.position.z);
        }
    }
}
