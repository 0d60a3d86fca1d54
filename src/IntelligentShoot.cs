/*
 * Homing projectile. SetProperties aims it at a target, enables its collider and starts movement.
 * It is recycled to its pool after two seconds or on reaching the target. Initialize stops
 * movement and disables the collider.
 */
using UnityEngine;

public class IntelligentShoot : MonoBehaviour
{
    public Vector3 dir;
    public float vel;
    public bool canMove;

    public Transform target;

    public void SetProperties(GameObject _target, float speed)
    {
        target = _target.transform;
        GetComponent<BoxCollider>().enabled = true;

        canMove = true;
        vel = speed;

        // Cancelling first keeps an earlier two-second timer from recycling this reused object
        // early.
        CancelInvoke("Pool");
        Invoke("Pool", 2);
    }

    void Update()
    {
        if(canMove)
        {
            Vector3 v = Vector3.zero;
            float distance = Vector3.Distance(transform.position, target.position);
            // Beyond one unit it heads for the target's x and z at height 1. Closer in, it heads
            // straight at the target and is recycled within 0.1.
            if(distance < 1)
            {
                v = target.position - transform.position;
                if(distance < 0.1f)
                {
                    Pool();
                }
            }  
            else
            {
                v = new Vector3(target.position.x, 1, target.position.z) - transform.position;
            }
            transform.forward = v;
            transform.Translate(v.normalized * vel * Time.deltaTime, Space.World);
        }
    }

    public void Initialize()
    {
        canMove = false;
        GetComponent<BoxCollider>().enabled = false;
    }

    void Pool()
    {        
        canMove = false;
        GetComponent<PoolItem>().Recycle();
    }
}
