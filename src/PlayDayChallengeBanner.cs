/*
 * Banner with no behaviour of its own beyond BannerBase.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class PlayDayChallengeBanner : BannerBase
{
}
