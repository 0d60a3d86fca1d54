/*
 * Drives a pooled car in a straight line along z, from 5 rows behind block b to 15 rows ahead,
 * over 2 s. It uses a lane two columns to one side of b. Each time the car reaches a new integer
 * row, it may drop a diamond on a free, non-water block. The drop chance rises after misses and
 * falls after drops. The car returns to its pool when the tween ends.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class HeisenbergCarBehaviour : MonoBehaviour
{
    public int createDiamondRate;

    public IEnumerator MoveCar(BlockInfo b)
    {
        int startX = 0;
        int currentZ = b.z - 5;
        createDiamondRate = 0;
        // If column x+3 is inside the limits, the lane is x+2; otherwise it is x-2. For example,
        // b.x 0 with column 3 valid gives a lane at x 2.
        if (CrossyUtilities.InsideLimits(b.x + 3))
        {
            startX = b.x + 2;
        }
        else
        {
            startX = b.x - 2;
        }
        Vector3 startPosition = new Vector3(startX, 0.5f, b.z - 5);
        transform.position = startPosition;
        Tweener mTween = transform.DOMoveZ(b.z + 15, 2f).SetEase(Ease.Linear);
        while (mTween.IsPlaying())
        {
            // Rounding z makes each integer row trigger once, even if the car crosses it over
            // several frames.
            if (Mathf.RoundToInt(transform.position.z) > currentZ)
            {
                currentZ = Mathf.RoundToInt(transform.position.z);
                BlockInfo blockInfo = CrossyUtilities.GetBlock(startX, currentZ);
                if (blockInfo.isFree && blockInfo.type != TerrainBlockType.WATER)
                {
                    // Range(0,100) returns 0 to 99, so a rate of 0 never drops a diamond. After
                    // three qualifying misses the rate is 30, a 30% chance. A drop then lowers it
                    // to 10.
                    if (Random.Range(0, 100) < createDiamondRate)
                    {
                        PickUpsManager.instance.CreatePickUp(CrossyUtilities.GetBlock(startX, currentZ), PickUpType.DIAMOND);
                        createDiamondRate -= 20;
                    }
                    else
                    {
                        createDiamondRate += 10;
                    }
                }
            }
            yield return null;
        }
        // Recycling only happens after the 2 s tween stops playing.
        GetComponent<PoolItem>().Recycle();
    }
}
