/*
 * Builds river rows from JSON and generates their schedules. GetTrunksRow reads speed "s", the
 * next-row value "m" and the sequence length "l", and turns each "T" entry into a config with
 * ascending ids. It then appends ten time-shifted copies of that sequence. BuildTrunksRow writes
 * "s", "T" and "l" from GetTrunksForTime, which lays out platforms of random sizes with random
 * gaps until the duration is used up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class PlatformManager : MonoBehaviour {

	public static PlatformManager instance;
	private System.Random random = new System.Random();

	public PlatformManager() {
	}

	void Awake () {
		instance = this;
	}

	public BasicRow GetTrunksRow (JSONNode data , int row) {

		float speed = data["s"].AsFloat;

		int nextRowAt = data["m"].AsInt;

		float sequenceDuration = data["l"].AsFloat;

		PlatformGenerator logController = new PlatformGenerator(speed, row);
		logController.obstaclesData = ((WaterRowData)TerrainGenerator.instance.currentWorld.GetRowOfType(TerrainRowType.WATER)).obstacles;

		List<OnlineBehaviourDataBase> trunks = new List<OnlineBehaviourDataBase>();

		int id = 0;
		// "T" must hold at least one entry, since the copy loop reads the list's last item.
		foreach (JSONNode T in data["T"].AsArray ) {
			trunks.Add(new DynamicObstacleConfig(id, logController.speed, T, logController));
			id++;
		}

		//Fake logs for clone
		int numLogsInOrigin = trunks.Count;
		// Each copy starts one sequence length after the latest spawn so far. With 3 original
		// logs, the row ends with 33 configs whose ids run from 0 to 32.
		for (int i=0; i < 10; i++) {

			// Reads the last entry of the growing list, so each repetition is offset from the
			// previous copy, not from the original.
			float timeStart = trunks [trunks.Count - 1].spawnTime + sequenceDuration;
			List<OnlineBehaviourDataBase> aux = new List<OnlineBehaviourDataBase> ();

			for(int log = 0; log < numLogsInOrigin; log++) {
				aux.Add (new DynamicObstacleConfig (
					id,
					(timeStart + trunks [log].spawnTime),
					((DynamicObstacleConfig)trunks [log]).size,
					logController.speed, logController));
				id++;
			}
			trunks.AddRange (aux);
		}
		logController.SetTrunks(trunks);

		return new TrunksRow(row, logController, nextRowAt);
	}

	public void BuildTrunksRow ( ref JSONNode json , float s , float duration ) {
        json["s"] = s.ToString();

        json["T"] = new JSONArray();

			List<DynamicObstacleConfig> trunks = new List<DynamicObstacleConfig>();
			GetTrunksForTime(ref trunks, s, duration);

        foreach (DynamicObstacleConfig trunk in trunks) {
            json["T"].Add(trunk.GetJSON());
        }

        // GetTrunksForTime's do-while always adds at least one trunk, so this index is valid.
        DynamicObstacleConfig lastTronco = trunks[trunks.Count - 1];
        // Example: a last size of 2 at speed 4 gives a length of (2 + 2) / 4 = 1.
        float length = (lastTronco.size + 2) / Mathf.Abs(s);

        json["l"] = new JSONData(length.ToString());

	}

	public void GetTrunksForTime ( ref List<DynamicObstacleConfig> trunks, float s , float duration ) {

		WaterRowData data = ((WaterRowData)TerrainGenerator.instance.currentWorld.GetRowOfType(TerrainRowType.WATER));

		float currentTime = 0f;

		int TSize;

		TSize = data.randomObstacle.size;

		float gapSize = data.distanceBetweenObstaclesValue;
		float gapDuration = 0;

		float maxSequenceTime = currentTime + duration;

        // A do-while, so at least one platform is added even for a zero duration.
        do {

			DynamicObstacleConfig trunk = new DynamicObstacleConfig(currentTime, TSize);
			trunks.Add(trunk);

			// The next size is drawn before the gap is computed, so the gap accounts for both
			// neighbours.
			TSize = data.randomObstacle.size;
			gapSize = data.distanceBetweenObstaclesValue;

			// The gap covers half of each platform plus the random spacing, divided by |s|. Sizes
			// 2 and 4 with spacing 1 at speed 2 give (1 + 1 + 2) / 2 = 2 seconds.
			gapDuration = (trunk.size/2f+gapSize+TSize/2f)/(Mathf.Abs(s));

			currentTime +=  gapDuration;

		} while (currentTime < maxSequenceTime);
	}
}
