/*
 * Holds one stampede's spawn time and size, and derives its path across the nine-column row from
 * them. It enters at startPosition and leaves at finishPosition, each off the row by
 * outOfLevelOffset, covering distance at the absolute speed. currentDistance interpolates by the
 * parent generator's currentTime, so parent must be set before timing members are read. Only spawn
 * time and size reach JSON; speed and parent are supplied again on load.
 */
using System;
using UnityEngine;
using SimpleJSON;

[Serializable]
public class StampedeConfig : OnlineBehaviourDataBase {
    public int size;
 	public float speed;

	public StampedeBehaviour obstacle;

	public StampedeGenerator parent;

	public Transform target;
	
    public StampedeConfig() {}

    public StampedeConfig(float _spawnTime, int _size) {
        Initialize(0, _spawnTime, _size, 0, null);
    }
    
    /// <summary>
    /// Reads "t" and "s", the same keys GetJSON writes.
    /// </summary>
    public StampedeConfig(int _id, float _speed, JSONNode data, StampedeGenerator controller) {
        Initialize(_id, data["t"].AsFloat, data["s"].AsInt, _speed, controller);
    }

    public StampedeConfig(int _id, float _spawnTime, int _size, float _speed, StampedeGenerator _controller) {
        Initialize(_id, _spawnTime, _size, _speed, _controller);
    }

    public void Initialize(int _id = 0, float _spawnTime = 0f, int _size = 0, float _speed = 0f, StampedeGenerator _controller = null) {
		target = null;
        this.id = _id;
        this.speed = _speed;
        this.spawnTime = _spawnTime;
        this.size = _size;
		this.parent = _controller;
    }

    public override string ToString() {
        return string.Format("[DynamicObstacleConfig: spawnTime={0}, speed={1}, outOfLevelOffset={2}, duration={3}, distance={4}, elapsedTime={5}, currentDistance={6}, finishTime={7}]", 
            spawnTime, speed, outOfLevelOffset, duration, distance, elapsedTime, currentDistance, finishTime);
    }

    public float startPosition {
        get {
            // Unity's Mathf.Sign returns 1 for zero, so zero speed counts as moving right. With
            // size 2, the offset is 2, start is -2, finish is 11, distance is 13, and speed 6.5
            // gives a 2 s duration.
            if (Mathf.Sign(this.speed) == 1) {
                return -outOfLevelOffset;
            } else {
                return 9f + outOfLevelOffset;
            }
        }
    }

    public float finishPosition {
        get {
            if (Mathf.Sign(this.speed) == -1) {
                return -outOfLevelOffset;
            } else {
                return 9f + outOfLevelOffset;
            }
        }
    }

    public float outOfLevelOffset {
        get {
            return 1.0f + (this.size / 2.0f);
        }
    }

    public float duration {
        get {
            return distance / Mathf.Abs(this.speed);
        }
    }

    public float distance {
        get {
            return 9f + (this.outOfLevelOffset * 2);
        }
    }

    public float elapsedTime {
        get {
            return this.parent.currentTime - this.spawnTime;
        }
    }

    public float currentDistance {
        get {
            // The ratio is not clamped here, but Mathf.Lerp clamps it to 0..1, so the position
            // holds at either end outside the window.
            var elapsed = elapsedTime / duration ;

            return Mathf.Lerp(startPosition, finishPosition, elapsed);
        }
    }

    public float finishTime {
        get {
            return this.spawnTime + this.duration;
        }
    }

    public override JSONNode GetJSON(){
        JSONNode json = new JSONClass();

        // "F" keeps two decimals, so 3.456 is stored as "3.46".
        json["t"] = new JSONData(spawnTime.ToString("F"));
        json["s"] = new JSONData(size.ToString());

        return json;
    }

	public void SetTarget(Transform t){
		this.target = t;
	}
}
