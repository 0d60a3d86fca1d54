// Stand-in for the game's Tapdaq ads wrapper: a plain ad service that logs the interstitials and "more games" it is asked to show.
using UnityEngine;

public class TapDaqController : MonoBehaviour
{
    public static TapDaqController instance;
    public int playCount;

    void Awake() { instance = this; }

    public void AddPlayCount() { playCount++; Debug.Log("[Tapdaq] play count " + playCount); }
    public void ShowForcedInterstitial() => Debug.Log("[Tapdaq] interstitial shown and closed");
    public void ShowMoreGames() => Debug.Log("[Tapdaq] more games shown and closed");
}
