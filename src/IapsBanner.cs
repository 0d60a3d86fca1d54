/*
 * Shop banner added by IAPManager, relying on BannerBase alone.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IapsBanner : BannerBase
{
    void Start () {
    }
    void Update () {
    }
}
