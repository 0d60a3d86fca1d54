/*
 * Pooled projectile. SetProperties enables its collider and first two children, starts movement
 * and schedules Pool after four seconds, which stops it and recycles it through PoolItem.
 * Initialize puts it back in the still, hidden state.
 */
using UnityEngine;

public class FuturisticShoot : MonoBehaviour
{
    public Vector3 dir;
    public float vel;
    public bool canMove;

    public void SetProperties(Vector3 direction,float speed)
    {
        GetComponent<BoxCollider>().enabled = true;
        canMove = true;
        dir = direction;
        vel = speed;

        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(true);
        Invoke("Pool",4f);
    }

    void Update()
    {
        if(canMove)
        {
            // The direction is normalized, so distance per second equals vel whatever dir's
            // length.
            transform.Translate(dir.normalized * vel * Time.deltaTime, Space.World);
        }

    }

    public void Initialize()
    {
        canMove = false;
        GetComponent<BoxCollider>().enabled = false;
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
    }

    private void Pool()
    {
        canMove = false;
        GetComponent<PoolItem>().Recycle();
    }
}
