/*
 * Flies a pooled projectile from where it stands toward a point half a unit above a target
 * transform, with its height shaped by an animation curve. Initialize turns the collider off, and
 * SetProperties records the start, times the flight and turns the collider back on; ShootRoutine
 * is then started. ShootRoutine eases position and rotation every frame until the flight time is
 * used up or isCompleted is set from outside. Only a flight that runs to the end reaches Pool,
 * which recycles the projectile, leaves a splash on water, or hands it to the target's Block as an
 * obstacle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArcherShoot : MonoBehaviour
{
    public AnimationCurve mCurve;
    public bool isCompleted;
    private float duration;
    private Transform target;

    private float heightDiff;
    private Vector3 startPosition;
    public bool lookForward = true;
    public float speed = 5;
    public float smooth = 50;
    public void SetProperties(Transform _target)
    {
        startPosition = transform.position;
        target = _target;
        float dist = Vector3.Distance(target.position + Vector3.up * 0.5f, transform.position);
        // Flight time comes from distance over speed, so the projectile keeps a steady pace: 10
        // units at speed 5 gives 2 seconds.
        duration = dist / speed;

        // Height is startPosition.y plus curve value times this difference. With start y 3 and
        // target y 0, heightDiff is 2.5, and a curve value of -1 lands exactly on the aim height
        // of 0.5.
        heightDiff = startPosition.y - (target.position.y + 0.5f);

        GetComponent<BoxCollider>().enabled = true;
        isCompleted = false;
    }

    public IEnumerator ShootRoutine()
    {
        float shootTime = 0;
        // If isCompleted is set from outside, the loop ends early and Pool is skipped.
        while (!isCompleted && shootTime / duration < 1)
        {
            shootTime += Time.deltaTime;
            float height = startPosition.y + mCurve.Evaluate(shootTime / duration) * heightDiff;
            // Lerp gives the straight-line path, and its y is then replaced by the curved height.
            Vector3 pos = Vector3.Lerp(startPosition, target.position + Vector3.up * 0.5f, shootTime / duration);
            pos.y = height;
            Vector3 euler = transform.localEulerAngles;
            if (lookForward)
            {
                // Forward is eased toward the step direction. The local angles saved beforehand
                // are then written back with only x updated, so the shot changes pitch while
                // keeping its earlier yaw and roll.
                transform.forward = Vector3.Lerp(transform.forward, pos - transform.position, Time.deltaTime * smooth);
                euler.x = transform.eulerAngles.x;
                transform.localEulerAngles = euler;
            }
            else
            {
                // Shots that don't face forward tumble at 90 degrees per second around their own
                // right axis.
                transform.Rotate(Vector3.right, Time.deltaTime * 90);
            }
            // The transform chases the computed point. With smooth 50 and a 0.02 s frame, the
            // factor is 1 and it snaps straight onto the point.
            transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * smooth);
            yield return null;
        }
        if (!isCompleted)
        {
            Pool();
        }

    }
    public void Initialize(Transform target)
    {
        if (target == null)
        {
            Recycle();
            return;
        }
        GetComponent<BoxCollider>().enabled = false;
        SetProperties(target);
        StartCoroutine("ShootRoutine");
    }
    private void Pool()
    {
        isCompleted = true;
        if (lookForward)
        {
            Recycle();
        }
        else
        {
            // The target's Block decides where a tumbling shot ends up.
            Block b = target.GetComponent<Block>();
            if (b != null)
            {
				if (b.mInfo.type == TerrainBlockType.WATER) {
					Recycle ();
					PoolManager.Spawn ("waterEffect", b.transform.position + Vector3.up * 0.5f);
				} else {
					// The projectile itself becomes the block's obstacle and is not recycled here.
					b.SetObstacle (gameObject, 0);
				}
              
            }
        }
    }
    public void Recycle()
    {
        GetComponent<PoolItem>().Recycle();
    }
}
