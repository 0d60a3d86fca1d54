/*
 * Animates a stampede row from its list of StampedeConfig. While the generator's current time lies
 * between a config's spawn and finish, a pooled obstacle of matching size exists and follows
 * currentDistance; otherwise it is removed. In the 1.5 s before a spawn, a one-time warning fires.
 * In STADIO it shakes nearby mountains and the blocks of rows z-1..z+1 in a wave along the
 * direction of travel. Elsewhere it spawns a hare that crosses the row, and a scream plays.
 * OnInitialize sets the local clock, and OnRemoveGenerator recycles hares and drops obstacle
 * references.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

[System.Serializable]
public class StampedeGenerator : DynamicStuffGenerator {
	public Transform liebre;

	public StampedeGenerator(float s, int z){
		this.currentObstacles = new List<DynamicObstacleBehaviour>();
		this.mObstacles = new List<OnlineBehaviourDataBase>();
		this.speed = s;
		this.zPosition = z;
	}

	/// <summary>
	/// Set the stampedes of the row when the player level is being loaded
	/// </summary>
	/// <param name="stampedes">Stampedes config list.</param>
	public void SetStampedes(List<OnlineBehaviourDataBase> stampedes){
		// Stores the given list itself; every entry must be a StampedeConfig because MyUpdate
		// casts it.
		this.mObstacles = stampedes;
	}

	public void MyUpdate(){
		// With no configs, the local clock does not advance either.
		if(this.mObstacles == null || this.mObstacles.Count == 0){
			return;
		}

		if(!TerrainGenerator.instance.useGlobalTime){
			this.localTime += Time.deltaTime;
		}

		foreach (OnlineBehaviourDataBase data in this.mObstacles) {
			StampedeConfig _stampede = (StampedeConfig)data;
			if(this.currentTime > _stampede.spawnTime && this.currentTime < _stampede.finishTime){
				if(_stampede.obstacle == null){
					// Takes the first obstacle entry whose size matches, so sizes without an entry
					// leave _data null.
					DynamicObstacleData _data = obstaclesData.Find(t => t.size == _stampede.size);
					GameObject _vehicle = PoolManager.Spawn(_data.prefab_name).gameObject;

					_stampede.obstacle = _vehicle.GetComponent<StampedeBehaviour>();
					_stampede.obstacle.Init(this.zPosition, 0);

					this.currentObstacles.Add(_stampede.obstacle);

					// A hare still showing when the obstacle appears is returned to the pool.
					if(data.alertDone && ((StampedeConfig)data).target != null){
						((StampedeConfig)data).target.GetComponent<PoolItem>().Recycle();
						((StampedeConfig)data).target = null;
						this.liebre = null;
					}
				}

				_stampede.obstacle.UpdatePosition(_stampede.currentDistance);

			} else {
				if(_stampede.obstacle != null){
					_stampede.obstacle.OnRemove();
					this.currentObstacles.Remove(_stampede.obstacle);
					_stampede.obstacle = null;
				}else{
					// Fires at most once per config, when spawn is under 1.5 s away. For example,
					// with time 4.6 and spawn 6, the gap is 1.4.
					if(!data.alertDone && (this.currentTime < data.spawnTime && data.spawnTime - this.currentTime < 1.5f)){
						data.alertDone = true;
						if(TerrainGenerator.instance.currentWorld.world == WorldType.STADIO){
							// Moving right uses mountains with x below 4. Columns then shake from
							// 0 to 8, column 0 at 0.1 s and column 8 at 0.9 s.
							if(this.speed > 0){
								float delay = 0f;
								var _z1 = this.zPosition - 1;
								var _z2 = this.zPosition + 1;
								var _x1 = 0;
								var _x2 = 8;

								for(int z = _z1; z <= _z2; z++){
									WorldMountain mountain = TerrainGenerator.instance.currentMountains.Find(m => m.zPosition == z && m.transform.position.x < 4f);
									if(mountain != null){
										mountain.transform.DOShakePosition(4.5f, new Vector3(0, -0.15f, 0f), 30, 90f, false, true).SetDelay(delay);
									}
								}

								delay += 0.1f;
								for (int x = _x1; x <= _x2; x++) {
									for(int z = _z1; z <= _z2; z++){
										// Rows z-1 and z+1 must exist and have columns 0–8.
										var row = TerrainGenerator.instance.RowInZ(z);

										if(row.BlockInfoInX(x).mBlock != null){
											row.BlockInfoInX(x).mBlock.transform.DOShakePosition(3f, new Vector3(0, -0.35f, 0f), 30, 90f, false, true).SetDelay(delay);
										}
									}
									delay += 0.1f;
								}
							}else{
								// Moving left mirrors this, using mountains right of x=4 and
								// columns 8 down to 0.
								float delay = 0f;
								var _z1 = this.zPosition - 1;
								var _z2 = this.zPosition + 1;
								var _x1 = 8;
								var _x2 = 0;

								for(int z = _z1; z <= _z2; z++){
									WorldMountain mountain = TerrainGenerator.instance.currentMountains.Find(m => m.zPosition == z && m.transform.position.x > 4f);
									if(mountain != null){
										mountain.transform.DOShakePosition(4.5f, new Vector3(0, -0.15f, 0f), 30, 90f, false, true).SetDelay(delay);
									}
								}

								delay += 0.1f;
								for (int x = _x1; x >= _x2; x--) {
									for(int z = _z1; z <= _z2; z++){
										var row = TerrainGenerator.instance.RowInZ(z);

										if(row.BlockInfoInX(x).mBlock != null){
											row.BlockInfoInX(x).mBlock.transform.DOShakePosition(3f, new Vector3(0, -0.35f, 0f), 30, 90f, false, true).SetDelay(delay);
										}
									}
									delay += 0.1f;
								}
							}
						}else{
							((StampedeConfig)data).SetTarget(PoolManager.Spawn("liebre").trans);

							// The hare is turned 180° for positive speed and 0° otherwise.
							float angle = this.speed > 0 ? 180 : 0;
							((StampedeConfig)data).target.eulerAngles = new Vector3(0f, angle, 0f);
							((StampedeConfig)data).target.position = new Vector3(0f, 0f, this.zPosition);

							AudioManager.instance.PlayClipAtPoint("Effects", "scream", new Vector3(4f, 0.5f, this.zPosition), 1f, 2f, 4f);
						}
					}
				}

				// Moves the hare through the warning window. With spawnTime 1.5 s away,
				// timeElapsed is 0, the start; at spawn it is 1.5, the finish.
				if(data.alertDone && ((StampedeConfig)data).target != null){
					var timeElapsed = 1.5f - (data.spawnTime - this.currentTime);
	                Vector3 _start = new Vector3(_stampede.startPosition, 0.5f, this.zPosition);
	                Vector3 _finish = new Vector3(_stampede.finishPosition, 0.5f, this.zPosition);
	                ((StampedeConfig)data).target.position = Vector3.Lerp(_start, _finish, timeElapsed / 1.5f);
	            }
			}
		}
	}

	/// <summary>
	/// Recycles any hare still out and forgets each obstacle before the base cleanup.
	/// </summary>
	override public void OnRemoveGenerator(){
		foreach (OnlineBehaviourDataBase data in this.mObstacles) {
			StampedeConfig _stampede = (StampedeConfig)data;
			if(_stampede.target != null){
				_stampede.target.GetComponent<PoolItem>().Recycle();
			}
			_stampede.obstacle = null;
		}
		base.OnRemoveGenerator();
	}

	public void OnInitialize(){
		if(!TerrainGenerator.instance.useGlobalTime){
			// The local clock starts at 6 s, so a config whose finishTime is at or before 6 never
			// appears.
			this.localTime = 6f;
		}
	}
}
