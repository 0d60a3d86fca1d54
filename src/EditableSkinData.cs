using UnityEngine;

/// <summary>
/// One base model of the editable skins: an edited skin's meshType names its id, and its
/// skinPrefab is the model the shop card, the player and the editor's preview are built from.
/// </summary>
[System.Serializable]
public class EditableSkinData
{
    public int id;
    public GameObject skinPrefab;
}
