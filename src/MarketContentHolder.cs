/*
 * ScriptableObject asset holding the market skin entries, a weather icon per world, and an item
 * size that defaults to 100.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class ClimaInfo
{
    public WorldType worldType;
    public Texture climaIcon;
}

public class MarketContentHolder : ScriptableObject {

	[SerializeField]
	public List<MarketItemInfo> items;
    public List<ClimaInfo> climas;
	public int itemSize = 100;
}
