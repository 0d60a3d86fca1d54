/*
 * Drives a pooled turret enemy on one block that keeps a projectile parked at shootPoint. Shooting
 * parks the first projectile, then each frame turns toward the local player about the vertical
 * axis. Once timer passes shootTime, it launches the parked projectile and parks a new one 0.1 s
 * later. Sword, shot or kameha hits clear the block's enemy reference, spawn an explosion and
 * recycle the turret together with any parked projectile.
 */
using UnityEngine;
using System.Collections;

public class FuturisticEnemieBehaviour : MonoBehaviour {

	public Block currentCube;
    public float timer;

    public float shootTime;
    public float speed = 5;

    public Transform shootPoint;

    public GameObject curShoot;

    public void Initialize(Block cube)
    {
        currentCube = cube;

        // A projectile still parked from an earlier use goes back to the pool before the reset.
        if(curShoot != null && shootPoint.transform.childCount > 0)
        {
            curShoot.transform.parent = null;
            curShoot.GetComponent<PoolItem>().Recycle();
        }

        curShoot = null;
        timer = 0;

        StartCoroutine("Shooting");
    }

    public void PrepareShoot()
    {
        var g = PoolManager.Spawn("futuristicShoot");
        curShoot = g.gameObject;
        curShoot.GetComponent<FuturisticShoot>().Initialize();

        g.trans.position = shootPoint.position;
        // Copies the turret's rotation and parents the projectile to shootPoint, so it turns with
        // the turret while parked.
        g.trans.eulerAngles = transform.eulerAngles;
        g.trans.parent = shootPoint;
    }

    /// <summary>
    /// Does nothing without a parked projectile. The launch direction is the turret's facing at
    /// this moment. Clearing curShoot stops Recycle and Initialize from treating the launched
    /// projectile as held.
    /// </summary>
    public void Shoot()
    {
        if(curShoot != null)
        {
            curShoot.transform.parent = null;
            curShoot.transform.eulerAngles = transform.eulerAngles;
            curShoot.GetComponent<FuturisticShoot>().SetProperties(curShoot.transform.forward, speed);

            this.GetComponent<Animation>().Play("attack");

            curShoot = null;

            AudioManager.instance.PlayClip("Effects", "shootFire");
        }
    }

    IEnumerator Shooting()
    {
        PrepareShoot();

        while (true)
        {
            timer += Time.deltaTime;

            Quaternion rot = transform.rotation;
            // The turn uses Time.deltaTime alone as its lerp factor; speed only sets the
            // projectile speed in Shoot.
            transform.rotation = Quaternion.Lerp(rot, Quaternion.LookRotation(PlayersManager.instance.player.transform.position - transform.position), Time.deltaTime);

            Vector3 eulers = transform.eulerAngles;
            eulers.x = 0;
            eulers.z = 0;
            transform.eulerAngles = eulers;

            // During the 0.1 s wait the turret holds no projectile and the timer does not advance.
            if (timer > shootTime)
            {
                timer = 0;
                Shoot();
                yield return new WaitForSeconds(0.1f);              
                PrepareShoot();
            }

            yield return null;
        }

    }

    public void Recycle()
    {
        if (curShoot != null && shootPoint.transform.GetChild(0) != null)
        {
            curShoot.transform.parent = null;
            curShoot.GetComponent<PoolItem>().Recycle();
        }
        
        GetComponent<PoolItem>().Recycle();
    }

    private void OnTriggerEnter(Collider col)
    {
        // Both hit branches clear the block's enemy reference before the turret is recycled.
        if (col.tag == "espada")
        {            
            currentCube.GetComponent<Block>().enemie = null;
            PoolItem p = PoolManager.Spawn("miniExplosion");
            AudioManager.instance.PlayClip("Characters", "destroyObstacle");
            p.trans.position = transform.position;
            Recycle();
        }

        if (col.tag == "shoot" || col.tag == "kameha")
        {
            currentCube.GetComponent<Block>().enemie = null;          
            PoolItem p = PoolManager.Spawn("miniExplosion");
            AudioManager.instance.PlayClip("Characters", "destroyObstacle");
            p.trans.position = transform.position;
            Recycle();
        }
    }
}
