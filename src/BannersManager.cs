/*
 * Singleton registry of banners. GetBanner returns the first banner whose exact runtime type
 * equals the given type, else null.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class BannersManager : MonoBehaviour
{

	public static BannersManager instance;

	public VerticalLayoutGroup bannersParent;

	public List<BannerBase> banners;

	void Awake(){
		instance = this;
	}

	public BannerBase GetBanner(Type comp){
		BannerBase b = banners.Find(banner => banner.GetType()==comp);

		return b;
	}
}
