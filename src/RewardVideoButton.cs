/*
 * Holds the VideoType set for a reward-video button in the inspector.
 */
using UnityEngine;

public class RewardVideoButton : MonoBehaviour
{
	public VideoType videoType;
}
