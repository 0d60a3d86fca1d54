/*
 * Banner that uses BannerBase's default behaviour with nothing added.
 */
using UnityEngine;

public class CancelRachaBanner : BannerBase
{

	void Start()
	{
		
	}
	void Update()
	{
		
	}
}
