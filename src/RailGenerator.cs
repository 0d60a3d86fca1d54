/*
 * Runs one railway row. MyUpdate advances the local clock unless global time is used, spawns a
 * pooled vehicle when a config's window opens, moves it along its path, and recycles it
 * afterwards. OnInitialize places a signal object chosen by world: a rail top in futuristic, a
 * semaphore in city, a park sign in theme park. Outside futuristic, the signal gets a value
 * falling from 1.5 to 0 in the last 1.5 s before a spawn, and 1.5 plus elapsed time while the
 * vehicle runs. OnInitialize must therefore run before MyUpdate. OnRemoveGenerator recycles the
 * signals and clears the config links.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[System.Serializable]
public class RailGenerator : DynamicStuffGenerator {

	public CartelBehaviour cartelPark;
	public SemaphoreBehaviour semaphore;
    public GameObject top_rails;

	public RailGenerator( float s , int z) {
		currentObstacles = new List<DynamicObstacleBehaviour>();
        speed = s;
		zPosition = z;
	}

	public void SetVehicles (List<OnlineBehaviourDataBase> vehicles) {
		mObstacles = vehicles;
	}

	public void MyUpdate () {

		if (!TerrainGenerator.instance.useGlobalTime) {
			localTime += Time.deltaTime;
		}

		foreach (OnlineBehaviourDataBase ob in this.mObstacles) {

            DynamicObstacleConfig vehicle = (DynamicObstacleConfig)ob;
            
            if (currentTime > vehicle.spawnTime && currentTime < vehicle.finishTime) {
                if (vehicle.obstacle == null) {

                    DynamicObstacleData obstacleData = obstaclesData.Find((DynamicObstacleData t) => t.size == vehicle.size);

                    // obstaclesData needs an entry for this size, whose prefab name picks the
                    // pool.
                    GameObject go = PoolManager.Spawn(obstacleData.prefab_name).gameObject;
                    vehicle.obstacle = go.GetComponent<VehicleBehaviour>();

					vehicle.obstacle.Init(zPosition );

                    currentObstacles.Add((DynamicObstacleBehaviour) (VehicleBehaviour) vehicle.obstacle);
                }

				// Example: 0.4 s after spawn, the signal receives 1.9.
				float audioTime = currentTime - vehicle.spawnTime;
				if (TerrainGenerator.instance.currentWorld.world == WorldType.CITY) {
					semaphore.UpdateAnimation (1.5f + audioTime);
				}
				else if (TerrainGenerator.instance.currentWorld.world == WorldType.THEME_PARK) {
					cartelPark.UpdateAnimation (1.5f + audioTime);
				}

				vehicle.obstacle.UpdatePosition(vehicle.currentDistance);

			}
			else if(vehicle.obstacle != null)
			{
                vehicle.obstacle.OnRemove();
				currentObstacles.Remove((DynamicObstacleBehaviour) (VehicleBehaviour) vehicle.obstacle);
				vehicle.obstacle = null;


			}else if (currentTime < vehicle.spawnTime && (vehicle.spawnTime - currentTime) < 1.5f) {
				float audioTime = vehicle.spawnTime - currentTime;
				// The futuristic alert fires once per config through alertDone, while the city and
				// theme-park signals update every frame in this window.
				if (!vehicle.alertDone &&  TerrainGenerator.instance.currentWorld.world == WorldType.FUTURISTIC) {
					vehicle.alertDone = true;
                    top_rails.transform.Find("Particles").GetComponent<ParticleSystem>().Play();
					top_rails.transform.Find("Audio").GetComponent<AudioSource>().Play();
				
				}
				else if (TerrainGenerator.instance.currentWorld.world == WorldType.CITY) {
					semaphore.UpdateAnimation (audioTime);
				}else if (TerrainGenerator.instance.currentWorld.world == WorldType.THEME_PARK) {
					cartelPark.UpdateAnimation (audioTime);
				}
			}
		}
	}

	public override void OnRemoveGenerator () {
		base.OnRemoveGenerator();

        if (semaphore != null) {
            semaphore.GetComponent<PoolItem>().Recycle();
            semaphore = null;
        }

        if (cartelPark != null) {
            cartelPark.GetComponent<PoolItem>().Recycle();
            cartelPark = null;
        }

		if ( top_rails != null) {
			top_rails.GetComponent<PoolItem>().Recycle();
			top_rails = null;
		}

		foreach (DynamicObstacleConfig t in mObstacles) {
			t.obstacle = null;
		}
	}


    public void OnInitialize()
    {
        if (!TerrainGenerator.instance.useGlobalTime) {
			// Rail rows start the local clock at 0, whereas road and river rows start at 6.
			localTime = 0f;
		}

		if (TerrainGenerator.instance.currentWorld.world == WorldType.FUTURISTIC) {
            top_rails = PoolManager.Spawn("trainRail").gameObject;
            top_rails.transform.position = new Vector3(4, 0.5f, zPosition);
            top_rails.transform.eulerAngles = new Vector3(0, 0, 0);
		} else if (TerrainGenerator.instance.currentWorld.world == WorldType.CITY) {
			GameObject go = PoolManager.Spawn("semaforo").gameObject;
			semaphore = go.GetComponent<SemaphoreBehaviour>();

			semaphore.transform.position = new Vector3(3.5f, 0.5f, zPosition+ 0.5f);
			semaphore.transform.eulerAngles = new Vector3(0, 180, 0);
		}else if (TerrainGenerator.instance.currentWorld.world == WorldType.THEME_PARK) {
			GameObject go = PoolManager.Spawn("CartelPark").gameObject;
			cartelPark = go.GetComponent<CartelBehaviour>();

			cartelPark.transform.position = new Vector3(3.5f, 0.5f, zPosition+ 0.4f);
			cartelPark.transform.eulerAngles = new Vector3(0, 180, 0);
		}
	}
}
