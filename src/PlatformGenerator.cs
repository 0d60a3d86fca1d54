/*
 * Drives one river row of platforms on a timeline. MyUpdate advances the local clock (unless
 * global time is used), scrolls the water texture, and calls UpdatePlatforms, which walks every
 * scheduled config. While a config's spawn-to-finish window is open, it takes a platform from the
 * pool on first need and moves it to the config's current distance. Once the window closes, it
 * releases the platform, first making the player lose or detaching the opponent if either is still
 * standing on it. The landing queries predict where the player will be after a step and return the
 * nearest enabled block, using the minDistance field as the running best.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class PlatformGenerator : DynamicStuffGenerator {

	/// <summary>
	/// Reset to 1 at the start of each lookup, so only blocks at most one unit away can be
	/// returned.
	/// </summary>
	private float minDistance = 1f;

	public PlatformGenerator(float s , int z) {
		currentObstacles = new List<DynamicObstacleBehaviour>();
        speed = s;
		zPosition = z;
	}

	public void SetTrunks (List<OnlineBehaviourDataBase> trunks) {
		mObstacles= trunks;
	}

	public void MyUpdate () {

        // The first MyUpdate call starts the game, which, without global time, sets the local
        // clock to 6 seconds.
        if (!started) { this.OnStartGame(); }

		if (frozen) { return; }


		if (water != null) {
			// The offset grows with time and with |speed|, so faster rows scroll their texture
			// faster.
			float waterSpeed = Time.time * Mathf.Abs(speed) * 1.2f;
			water.GetComponent<MeshRenderer>().material.SetTextureOffset("_MainTex" , new Vector2(-waterSpeed , 0));
		}

		if (!TerrainGenerator.instance.useGlobalTime) {
			localTime += Time.deltaTime;
		}

		UpdatePlatforms();
	}

	public void UpdatePlatforms () {

		foreach (OnlineBehaviourDataBase trunk in mObstacles ) {

			DynamicObstacleConfig _trunk = (DynamicObstacleConfig) trunk;
			// Strict comparisons: a config is shown only while spawnTime < currentTime <
			// finishTime.
			if (currentTime > _trunk.spawnTime && currentTime < _trunk.finishTime) {

				if (_trunk.obstacle == null) {

					// obstaclesData must hold an entry with this size.
					DynamicObstacleData obstacleData = obstaclesData.Find((DynamicObstacleData t) => t.size == _trunk.size);

                    GameObject go = FenberioPool.instance.Spawn(obstacleData.poolType, Vector3.zero, Quaternion.identity).gameObject;
                    _trunk.obstacle = go.GetComponent<PlatformBehaviour>();

                    //Scale Z
                    foreach (PlatformBlockBehaviour pbb in ((PlatformBehaviour)_trunk.obstacle).blocks) {
                        // Scale is reset to one and then given zScale. A zScale of 0 leaves the
                        // pooled block's current scale as it is.
                        if (obstacleData.zScale != 0f)
                        {
                            pbb.transform.localScale = Vector3.one;
                            pbb.transform.localScale = new Vector3(pbb.transform.localScale.x, pbb.transform.localScale.y, obstacleData.zScale);
                        }
                    }

					_trunk.obstacle.Init( zPosition , trunk.id);

                    currentObstacles.Add ((DynamicObstacleBehaviour) (PlatformBehaviour) _trunk.obstacle);
				}

					_trunk.obstacle.UpdatePosition ( _trunk.currentDistance );

			} else if (_trunk.obstacle != null) {

                // If the platform leaves its window while the player rides it, the game ends with
                // an out-of-river death. The opponent is only detached and has its current trunk
                // cleared.
                if(((PlatformBehaviour)_trunk.obstacle).IsPlayerInPlatform(PlayersManager.instance.player))
                {
                    PlayersManager.instance.player.transform.parent = null;
		            GameController.instance.OnLost(DieType.OUTOFRIVER);
                }
                if (((PlatformBehaviour)_trunk.obstacle).IsPlayerInPlatform(PlayersManager.instance.opponent))
                {
                    PlayersManager.instance.opponent.transform.parent = null;
                    PlayersManager.instance.opponent.currentTrunk = null;
                }

				// The config's link is cleared so that re-entering the window spawns a new
				// platform.
				_trunk.obstacle.OnRemove();
				currentObstacles.Remove((DynamicObstacleBehaviour)((PlatformBehaviour)_trunk.obstacle));
				_trunk.obstacle = null;
			}
		}
	}

	public override void OnRemoveGenerator () {
		base.OnRemoveGenerator();

		// Clears every config's link to a spawned object.
		foreach (DynamicObstacleConfig t in mObstacles) {
			t.obstacle = null;
		}

		if (water != null) {
            water.GetComponent<RiverComponent>().OnRemove();
			water = null;
		}
	}


    public void OnInitialize()
    {
        // Futuristic worlds get no water object, so water stays null and MyUpdate skips the
        // texture scroll.
        if (TerrainGenerator.instance.currentWorld.world == WorldType.FUTURISTIC) { return; }

        Vector3 pos = new Vector3(TerrainGenerator.instance.currentWorld.riverXPosition, -0.25f, zPosition);

        water = PoolManager.Spawn("river", pos, Quaternion.identity).gameObject;
        water.GetComponent<WorldElement>().SetMaterial();

        // Rotation depends only on the sign of speed: positive turns the river 180 degrees, while
        // zero or negative leaves it at 0.
        if (speed > 0)
        {
            water.transform.eulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            water.transform.eulerAngles = new Vector3(0, 0, 0);
        }

        ((RiverComponent)water.GetComponent<WorldElement>()).SetEffects();
    }

	public void OnStartGame () {
        started = true;
        if (!TerrainGenerator.instance.useGlobalTime) {
			localTime = 6f;
		}
	}

	public bool IsTrunkAvailable ( float x , int currentIndex , CrossyBehaviour player ) {
		return GetTrunkByPosition (x, currentIndex, player) != null;
	}

	/// <summary>
	/// When the player is already on a trunk (beforeTrunk is set), x is shifted by one step's time
	/// times speed, and a right or left swipe adds +1 or -1. The block the player stands on and any
	/// disabled blocks are skipped. Because the test is &lt;=, ties go to the block checked later.
	/// </summary>
	public PlatformBlockBehaviour GetTrunkByPosition ( float x , int index , CrossyBehaviour player ) {

		minDistance = 1f;
		if (player.beforeTrunk != null ) {

			// Example: moveVelocity 5 and speed 3 add (0.2 + 0.025) * 3 = 0.675 to x.
			float previousIndexTime = (1f / player.moveVelocity) + 0.025f;
			float dist = Mathf.Abs(previousIndexTime * speed);
			x += dist * Mathf.Sign(speed);

			if (player.movingDirection == CrossyDirectionController.SwipeDirection.Right || player.movingDirection == CrossyDirectionController.SwipeDirection.Left) {
				x += player.movingDirection == CrossyDirectionController.SwipeDirection.Right ? 1 : -1;
			}
		}

		PlatformBlockBehaviour result = null;
		foreach (PlatformBehaviour log in currentObstacles ) {
			log.UpdateDistanceFromPlayer(x, index, speed, player);
			foreach ( PlatformBlockBehaviour block in log.blocks ) {
				if ((player.beforeTrunk != null && block == player.beforeTrunk) || !block.enabled) { continue; }
				if (block.distance <= minDistance) {
					minDistance = block.distance;
					result = block;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same prediction and search as GetTrunkByPosition, but reports the id of the platform that
	/// owns the nearest block.
	/// </summary>
	public int GetTrunkIDByPosition ( float x , int index , CrossyBehaviour player ) {

		minDistance = 1f;

		PlatformBlockBehaviour result = null;
		PlatformBehaviour resultLog = null;

		if (player.beforeTrunk != null ) {
			float previousIndexTime = (1f / player.moveVelocity) + 0.025f;
			float dist = Mathf.Abs(previousIndexTime * speed);
			x += dist * Mathf.Sign(speed);

			if (player.movingDirection == CrossyDirectionController.SwipeDirection.Right || player.movingDirection == CrossyDirectionController.SwipeDirection.Left) {
				x += player.movingDirection == CrossyDirectionController.SwipeDirection.Right ? 1 : -1;
			}
		}

		foreach (PlatformBehaviour log in currentObstacles ) {
			log.UpdateDistanceFromPlayer(x, index, speed, player);
			foreach ( PlatformBlockBehaviour block in log.blocks ) {
				if ((player.beforeTrunk != null && block == player.beforeTrunk) || !block.enabled) { continue; }

				if (block.distance <= minDistance) {
					minDistance = block.distance;
					result = block;
					resultLog = log;
				}
			}
		}

		// Throws when no block is within range, since resultLog stays null.
		return resultLog.id;
	}

	public PlatformBehaviour GetTrunkByID(int id)
    {
		// Searches only platforms spawned now, so an id whose window has closed gives null.
		PlatformBehaviour result = (PlatformBehaviour) currentObstacles.Find((DynamicObstacleBehaviour pb) => ((PlatformBehaviour)pb).id == id);
		if (result != null) { return result; }
		return null;
	}

	/// <summary>
	/// Passes the same x to every active platform.
	/// </summary>
	public void OnExplode (int x) {
		foreach (PlatformBehaviour log in currentObstacles) {
			log.OnExplode(x);
		}
	}
}
