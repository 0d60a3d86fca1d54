/*
 * Runs one road row. MyUpdate advances the local clock unless global time is used, takes a pooled
 * vehicle for each config whose spawn-to-finish window is open, moves it along its path, and
 * recycles it once the window closes. NearestVehicle finds the active vehicle closest in X. In
 * theme-park worlds, OnInitialize places a cable object that OnRemoveGenerator recycles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[System.Serializable]
public class RoadGenerator : DynamicStuffGenerator {

	public GameObject cable;

	public RoadGenerator( float s , int z) {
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

					GameObject go = PoolManager.Spawn(obstacleData.prefab_name).gameObject;
					vehicle.obstacle = go.GetComponent<VehicleBehaviour>();

					vehicle.obstacle.Init(zPosition );

					currentObstacles.Add((DynamicObstacleBehaviour) (VehicleBehaviour) vehicle.obstacle);
				}


				vehicle.obstacle.UpdatePosition(vehicle.currentDistance);

			
			}
			else if(vehicle.obstacle != null)
			{
				if (((VehicleBehaviour)vehicle.obstacle).IsPlayerInPlatform(PlayersManager.instance.opponent)) {
				}
				vehicle.obstacle.OnRemove();
				currentObstacles.Remove((DynamicObstacleBehaviour) (VehicleBehaviour) vehicle.obstacle);
				vehicle.obstacle = null;


			}
		}
	}

	public override void OnRemoveGenerator () {
		base.OnRemoveGenerator();

		foreach (DynamicObstacleConfig t in mObstacles) {
			t.obstacle = null;
		}
		if (cable != null)
		{
			cable.GetComponent<PoolItem>().Recycle();
			cable = null;
		}
	}

	public override DynamicObstacleBehaviour NearestVehicle (float x) {
		DynamicObstacleBehaviour minDistanceVehicle = null;
		// Starting at 1000 ignores vehicles 1000 or more units away. Null is returned when none
		// are active, and the strict < keeps the first of equal distances.
		float distance = 1000;
		foreach (DynamicObstacleBehaviour v in currentObstacles) {
			if (Mathf.Abs (v.transform.position.x - x)< distance) {
				minDistanceVehicle = v;
				distance = Mathf.Abs (v.transform.position.x - x);

			}
		}
		return minDistanceVehicle;
	}

    public void OnInitialize()
    {
        if (!TerrainGenerator.instance.useGlobalTime) {
			// Without global time, road rows start their clock at 6 seconds.
			localTime = 6f;
		}
		if (TerrainGenerator.instance.currentWorld.world == WorldType.THEME_PARK) {
			cable = PoolManager.Spawn("cc_Park_sillas_cable").gameObject;
			cable.transform.position = new Vector3(4.5f, 2.5f, zPosition);
		}
	}
}
