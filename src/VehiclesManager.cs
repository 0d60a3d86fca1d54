/*
 * Builds road, rail and stampede rows from compact JSON row specs, and writes such specs from row
 * data. Each Get*Row reads speed "s", stack limit "m" and gap "l", creates a generator for the row
 * and turns each "T" entry into an obstacle config. It then appends ten more copies of that first
 * batch, each copy starting one gap after the latest spawn. BuildVehiclesRow does the reverse:
 * GetVehiclesForTime fills a list of spawn times that covers a duration, and the list is saved as
 * "T" together with the gap needed after the last obstacle. Awake sets a shared instance.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Random = System.Random;

public class VehiclesManager : MonoBehaviour {

	public static VehiclesManager instance;
	
	/// <summary>
	/// Used by GetVehiclesForTime to pick the start offset for rail and stampede rows.
	/// </summary>
	private System.Random random = new System.Random();
	
	public VehiclesManager(){ }

	void Awake(){
		VehiclesManager.instance = this;
	}

	public BasicRow GetRoadRow(JSONNode data, int row){
		
		// The world's ROAD row data supplies the obstacle prefabs; the cast throws if that row is
		// a different data class.
		RoadRowData roadData = (RoadRowData)TerrainGenerator.instance.currentWorld.GetRowOfType(TerrainRowType.ROAD);

        float baseSpeed = data["s"].AsFloat;
        int rowMaxStack = data["m"].AsInt;
        float separation = data["l"].AsFloat;

		int id = 0;

		RoadGenerator roadController = new RoadGenerator(baseSpeed , row);
		roadController.obstaclesData = roadData.obstacles;

        List<OnlineBehaviourDataBase> vehicles = new List<OnlineBehaviourDataBase>();

        // Ids start at 0 and grow by one for each config, repeated copies included, so every id in
        // the row is distinct.
        foreach (JSONNode vNode in data["T"].AsArray) {
            vehicles.Add(new DynamicObstacleConfig(id, baseSpeed, vNode, roadController));
            id++;
        }

        // count fixes the batch size before any copies are added, so each pass repeats only the
        // original JSON entries.
        int count = vehicles.Count;
        for (int i = 0; i < 10; i++) {

            // Requires at least one T entry. Example: original times 0, 2, 4 with gap 1.5 give
            // lastTime 5.5, so the first copy spawns at 5.5, 7.5, 9.5 and the next copy starts at
            // 11.
            float lastTime = vehicles[vehicles.Count - 1].spawnTime + separation;
            List<OnlineBehaviourDataBase> lockedVehicles = new List<OnlineBehaviourDataBase>();

            for (int j = 0; j < count; j++) {
                // Each copy keeps the size of its original entry but gets a fresh id and an
                // absolute spawn time.
                lockedVehicles.Add(new DynamicObstacleConfig(id, lastTime + vehicles[j].spawnTime, ((DynamicObstacleConfig) vehicles[j]).size, baseSpeed, roadController));
                id++;
            }

            vehicles.AddRange(lockedVehicles);
        }

        roadController.SetVehicles(vehicles);

		// The row takes the generator together with the stack limit from "m".
		RoadRow roadRow = new RoadRow(row, roadController, rowMaxStack);

		return roadRow;
	}
    
    public BasicRow GetRailRow(JSONNode data, int row){
    	RailRowData rail = (RailRowData)TerrainGenerator.instance.currentWorld.GetRowOfType(TerrainRowType.RAIL);
        // A null rail row is only logged, and reading its obstacles below then throws
        // NullReferenceException.
        if (rail == null) {
            Debug.Log("La fila de rail es NULL!");
        }

        float baseSpeed = data["s"].AsFloat;
        int rowMaxStack = data["m"].AsInt;
        float separation = data["l"].AsFloat;

        int id = 0;

        RailGenerator controller = new RailGenerator(baseSpeed, row);
        controller.obstaclesData = rail.obstacles;

        List<OnlineBehaviourDataBase> vehicles = new List<OnlineBehaviourDataBase>();

        foreach (JSONNode vNode in data["T"].AsArray) {
            vehicles.Add(new DynamicObstacleConfig(id, baseSpeed, vNode, controller));
            id++;
        }

        int count = vehicles.Count;

        // Same repetition as for roads: ten shifted copies of the original batch.
        for(int i = 0; i < 10; i++){

            float lastTime = vehicles[vehicles.Count - 1].spawnTime + separation;
            List<OnlineBehaviourDataBase> lockedVehicles = new List<OnlineBehaviourDataBase>();

            for (int j = 0; j < count; j++)
            {
                lockedVehicles.Add(new DynamicObstacleConfig(id, lastTime + vehicles[j].spawnTime, ((DynamicObstacleConfig)vehicles[j]).size, baseSpeed, controller));
                id++;
            }
            
            vehicles.AddRange(lockedVehicles);
        }

        controller.SetVehicles(vehicles);

        RailRow railRow = new RailRow(row, controller, rowMaxStack);

        return railRow;
    }

    public BasicRow GetStampedeRow(JSONNode data, int row)
    {
        StampedeRowData stampede = (StampedeRowData)TerrainGenerator.instance.currentWorld.GetRowOfType(TerrainRowType.STAMPEDE);

        float baseSpeed = data["s"].AsFloat;
        int rowMaxStack = data["m"].AsInt;
        float separation = data["l"].AsFloat;

        int id = 0;

        StampedeGenerator controller = new StampedeGenerator(baseSpeed, row);

        List < OnlineBehaviourDataBase > vehicles = new List < OnlineBehaviourDataBase >();

        // With no T node the controller gets neither obstacle data nor a stampede list, and an
        // empty stampede row is still returned.
        if (data["T"] != null) {
            controller.obstaclesData = stampede.obstacles;

            foreach (JSONNode vNode in data["T"].AsArray) {
                vehicles.Add(new StampedeConfig(id, baseSpeed, vNode, controller));
                id++;
            }
        
            int count = vehicles.Count;
        
            for (int i = 0; i < 10; i++) {

                float lastTime = vehicles[vehicles.Count - 1].spawnTime + separation;
                List < OnlineBehaviourDataBase > lockedVehicles = new List < OnlineBehaviourDataBase >();

                for (int j = 0; j < count; j++) {
                    lockedVehicles.Add(new StampedeConfig(id, lastTime + vehicles[j].spawnTime, ((StampedeConfig) vehicles[j]).size, baseSpeed, controller));
                    id++;
                }

                vehicles.AddRange(lockedVehicles);
            }

            // Stampede rows hand their configs over through SetStampedes, not SetVehicles.
            controller.SetStampedes(vehicles);
        }

        StampedeRow stampedeRow = new StampedeRow(row, controller, rowMaxStack);

        return stampedeRow;
    }

    public void BuildVehiclesRow(ref JSONNode json, float speed, float duration, DynamicRowData data)
    {

        json["s"] = new JSONData(speed.ToString());
        json["T"] = new JSONArray();
        
        List < DynamicObstacleConfig > configs = new List<DynamicObstacleConfig>();

        GetVehiclesForTime(ref configs, speed, duration, data);

        foreach (DynamicObstacleConfig conf in configs) {
            json["T"].Add(conf.GetJSON());
        }

        // configs is never empty here, because the do-while in GetVehiclesForTime adds one config
        // before its first test.
        DynamicObstacleConfig lastConfig = configs[configs.Count - 1];

        float distanceBetweenObstacles = data.distanceBetweenObstaclesValue;

        // Example: last size 2, distance 3 and speed -5 give l = (2 + 3) / 5 = 1; Abs makes travel
        // direction irrelevant.
        float timeForSpawnNextObstacle = (lastConfig.size + distanceBetweenObstacles) / Mathf.Abs(speed);

        json["l"] = new JSONData(timeForSpawnNextObstacle.ToString());
    }

    /// <summary>
    /// Appends configs from a start time onward. Each next start is pushed by half the current
    /// size, plus the gap, plus half the next size, divided by |speed|, until the start reaches
    /// start + duration.
    /// </summary>
    public void GetVehiclesForTime(ref List<DynamicObstacleConfig> vehicles, float speed, float duration, DynamicRowData data) {

        // Rail and stampede rows start 2 to 5 seconds in, since Next excludes its upper bound;
        // other rows start at 0.
        float minTime = data.type == TerrainRowType.RAIL || data.type == TerrainRowType.STAMPEDE ? random.Next(2, 6) : 0;
        int maxSize = data.randomObstacle.size;
        float distanceBetweenObs = data.distanceBetweenObstaclesValue;
        float realDistance = 0.0f;
        float time = 0;

        float limitTime = minTime + duration;

        // The do-while yields at least one config even for zero duration; a zero speed makes time
        // infinite, which ends the loop after one config.
        do
        {
            
            // maxSize holds the size drawn on the previous pass (or before the loop), and that
            // same draw set the spacing to this config.
            DynamicObstacleConfig conf = new DynamicObstacleConfig(minTime, maxSize);
            vehicles.Add(conf);

            maxSize = data.randomObstacle.size;
            distanceBetweenObs = data.distanceBetweenObstaclesValue;

            // Example: this size 2, gap 1 and next size 4 at speed 2 give realDistance 1 + 1 + 2 =
            // 4 and time 2.
            realDistance = conf.size / 2f + distanceBetweenObs + maxSize / 2.0f;
            time = realDistance / Mathf.Abs(speed);

            minTime += time;
            
        } while (minTime < limitTime);
    }
}
