/*
 * Static access point to the local player and the online opponent.
 */
using DG.Tweening;
using UnityEngine;

public class PlayersManager : MonoBehaviour
{
	public static PlayersManager instance;
	public CrossyLocal player;
	public CrossyOnline opponent;

	void Awake ()
	{
		instance = this;
	}
}
