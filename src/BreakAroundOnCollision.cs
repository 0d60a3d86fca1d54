/*
 * Breaks obstacles and enemies within range of this object's position through CrossyUtilities.
 */
using UnityEngine;

public class BreakAroundOnCollision : MonoBehaviour
{

	public int range;

	public void BreakAround(){
		CrossyUtilities.BreakOtherObstacles(transform.position, range, BREAK_TYPE.CHARACTER, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, true);
	}
}
