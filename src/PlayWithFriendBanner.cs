/*
 * Banner that adds nothing to BannerBase; all its behaviour is inherited.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PlayWithFriendBanner : BannerBase {
}
