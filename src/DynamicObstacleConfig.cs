/*
 * Describes one obstacle scheduled on a moving lane: its spawn time, size, lane speed and the
 * generator whose clock drives it. Derived properties turn these into a straight path across a
 * 9-unit level, with an offscreen margin on each side, and Lerp along that path by elapsed time.
 * GetJSON writes only spawn time and size, under the "t" and "s" keys that the JSON constructor
 * reads back.
 */
using UnityEngine;
using SimpleJSON;
using System;

[System.Serializable]
public class DynamicObstacleConfig : OnlineBehaviourDataBase {

	public int size;
	public float speed;
	public DynamicObstacleBehaviour obstacle;
	public DynamicStuffGenerator parent;

	public DynamicObstacleConfig() {
	}

    public DynamicObstacleConfig(float _spawnTime, int _size) {
        Initialize(0, _spawnTime, _size, 0f, null);
    }

	public DynamicObstacleConfig(int _id, float _speed, JSONNode data, DynamicStuffGenerator controller) {
		Initialize(_id, data["t"].AsFloat, data["s"].AsInt, _speed, controller);
	}

	public DynamicObstacleConfig(int _id, float _spawnTime, int _size, float _speed, DynamicStuffGenerator _controller) {
		Initialize(_id, _spawnTime, _size, _speed, _controller);
	}

	public void Initialize(int _id = 0, float _spawnTime = 0f, int _size = 0, float _speed = 0f, DynamicStuffGenerator _controller = null) {
		id = _id;
        speed = _speed;
		spawnTime = _spawnTime;
		size = _size;
		parent = _controller;
	}

	public override string ToString () {
		return string.Format ("[DynamicObstacleConfig: spawnTime={0}, speed={1}, outOfLevelOffset={2}, duration={3}, distance={4}, elapsedTime={5}, currentDistance={6}, finishTime={7}]",
			spawnTime, speed, outOfLevelOffset, duration, distance, elapsedTime, currentDistance, finishTime );
	}

	/// <summary>
	/// Positive speed starts at the left margin. Zero speed also counts as positive, because
	/// Mathf.Sign(0) returns 1.
	/// </summary>
	public float startPosition { get {
			if (Mathf.Sign (speed) == 1f) {
				return -outOfLevelOffset;
			} else {
				return 9f + outOfLevelOffset;
			}
		}}

	public float finishPosition { get {
			if (Mathf.Sign (speed) == -1f) {
				return -outOfLevelOffset;
			} else {
				return 9f + outOfLevelOffset;
			}
		}}

	/// <summary>
	/// Example: size 2 gives an offset of 4 and a distance of 9 + 8 = 17, so at speed 2 the
	/// duration is 8.5 seconds.
	/// </summary>
	public float outOfLevelOffset { get { return 3f + size / 2f;} }
	public float duration { get { return distance / Mathf.Abs(speed); } }
	public float distance { get { return 9f + outOfLevelOffset * 2; } }

	/// <summary>
	/// Requires a non-null parent, which the two-argument constructor does not set.
	/// </summary>
	public float elapsedTime { get { return parent.currentTime - spawnTime; } }
	/// <summary>
	/// Lerp clamps its t to 0..1, so before spawn or after finish the position stays at the start
	/// or finish point.
	/// </summary>
	public float currentDistance { get { return Mathf.Lerp (startPosition, finishPosition, elapsedTime / duration); } }
	public float finishTime { get { return spawnTime + duration; } }

    public override JSONNode GetJSON() {
        JSONNode json = new JSONClass();
        // The "F" format rounds to a fixed number of decimals, so a spawn time written and read
        // back may shift slightly.
        json["t"] = new JSONData(spawnTime.ToString("F"));
        json["s"] = new JSONData(size.ToString());
        return json;
    }
}
