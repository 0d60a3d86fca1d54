/*
 * Banner subclass that adds no members to BannerBase.
 */
using UnityEngine;

public class LoginWithGoogleBanner : BannerBase
{

}
