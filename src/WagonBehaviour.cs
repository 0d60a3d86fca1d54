/*
 * Vehicle whose look depends on the world. It keeps one child variant per world and shows only the
 * one that matches the current world, or the first variant as a fallback, with its material
 * applied. It turns that variant by travel direction, using angle pairs specific to each world.
 * When a collider with one of the listed tags hits it, it spawns a small pooled explosion and
 * recycles itself; for shot tags it also recycles the projectile or the projectile's pooled
 * parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class WagonBehaviour : VehicleBehaviour {

	public List<WorldWagonType> wagons;

	private WorldWagonType current;
	
	public WagonBehaviour(){ }
	
	public void InitGraphics(){

		// Defaults to the first variant, so an empty list throws here; every variant is then
		// hidden before one is shown.
		current = wagons[0];

		foreach (WorldWagonType wWT in wagons){
			wWT.gameObject.SetActive(false);
		}
		
		// Picks the first variant whose world matches the current one.
		if (wagons.Exists(t => t.world == TerrainGenerator.instance.currentWorld.world)) {
			WorldWagonType wwt = wagons.Find(t => t.world == TerrainGenerator.instance.currentWorld.world);
			current = wwt;
		}

		current.SetMaterial();
		current.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// dir is the row speed. Positive and non-positive values get opposite angles, with their own
	/// pairs for INFERNO and THEME_PARK.
	/// </summary>
	public void SetEuler(float dir){
		if (current.world == WorldType.INFERNO){
			current.transform.eulerAngles = dir > 0 ? new Vector3(0, 90, 0) : new Vector3(0, -90, 0);	
		}
		else if (current.world == WorldType.THEME_PARK){
			current.transform.eulerAngles = dir > 0 ? new Vector3(0, 180, 0) : new Vector3(0, 0, 0);	
		}
		else
			current.transform.eulerAngles = dir > 0 ? new Vector3(0, 0, 0) : new Vector3(0, 180, 0);	
	}



	void OnTriggerEnter(Collider col){
        if (col.tag == "shoot" || col.tag == "espada" || col.tag == "other_shoot")
        {
            PoolItem p = PoolManager.Spawn("miniExplosion");
            // The explosion appears one unit above the wagon.
            p.trans.position = this.transform.position + (Vector3.up * 1);

            GetComponent<PoolItem>().Recycle();
            
            if (col.tag == "shoot" || col.tag == "other_shoot")
            {
                if (col.GetComponent<PoolItem>())
                {
                    col.GetComponent<PoolItem>().Recycle();
                }
                else if (col.transform.parent != null && col.transform.parent.GetComponent<PoolItem>())
                {
                    col.transform.parent.GetComponent<PoolItem>().Recycle();
                }
            }
        }
	}

}
