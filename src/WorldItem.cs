using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// World tab of the skin shop (worldPrefab). TableBySkinType fills it, MarketTableController
/// marks the selected world with border and raises alertIcon for worlds with new skins.
/// </summary>
public class WorldItem : MonoBehaviour
{
    public GameObject border;
    public Image worldIcon;
    public Image background;
    public Text title;
    public GameObject alertIcon;
    public Text skinsCount;
}
