/*
 * Picks obstacle blocks ahead and fires homing pooled shots at them. ExecuteKame takes up to five
 * random obstacle blocks from rows two to seven ahead. In an online challenge it also adds the
 * rival's block when the rival is more than one row ahead. The list is sent over the socket,
 * CommonRoutine fires, and the list is cleared before finishing and resetting. The remote side
 * gets the same list through ReceiveExecutePower and runs only CommonRoutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BastionShootComponent : ControlledHabilitie
{
    public Transform shootPoint;
    public string shootNamePrefab;

	public float speed=5;
	public string animName;
	public bool hasAnimation;
	public string shootSoundName;
	public float shootScale;
	public string shootAnimName;
    public List<BlockInfo> attackBlocks;
    public override void OnInitCharacter()
    {
        attackBlocks = new List<BlockInfo>();
    }
    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
        List<BlockInfo> availableTargets = new List<BlockInfo>();
        // The range is half-open, so z 10 scans rows 12 to 17, six rows in all.
        int minRow = player.currentBlockInfo.z+2 ;
        int maxRow = player.currentBlockInfo.z+8;
        for (int i = minRow; i < maxRow; i++)
        {
            BasicRow row = TerrainGenerator.instance.RowInZ(i);
            foreach (var item in row.blocks)
            {
                // Rows not built yet (beyond the visible ones) have no mBlock and hold no target.
                if (item.mBlock != null && item.mBlock.hasObstacle)
                {
                    availableTargets.Add (item);
                }
            }
        }
        // At most five targets. An empty candidate list gives zero picks, so GetRandomObstacle is
        // never asked to pick from an empty list.
        int times = Mathf.Clamp(availableTargets.Count,0,5);
        for (int i = 0; i < times; i++)
        {
            // Each pick is removed from the candidates, so no block is shot twice.
            attackBlocks.Add(GetRandomObstacle(ref availableTargets));
        }

        if (VariablesGenerales.gameType == GameType.OnlineChallenge&&PlayersManager.instance.opponent.currentBlockInfo.z>player.currentBlockInfo.z+1)
        {
            // The rival's block is added after the obstacles, so it comes last in the list.
            attackBlocks.Add(PlayersManager.instance.opponent.currentBlockInfo);
        }
        lastTargetBlock = (player.currentBlockInfo);
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(attackBlocks);
        }
        yield return StartCoroutine("CommonRoutine");
        // The list is reused on the next use of the power, so it is emptied here.
        attackBlocks.Clear();
        OnFinishedPower();
        ResetPower();
    }

    public IEnumerator CommonRoutine()
    {
        player.isBreaking = true;
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
        }
        GetComponent<Animation>().Play("disparar");
		// Shots begin 2.3 seconds before the end of the "disparar" clip.
		float totalLength = GetComponent<Animation>()["disparar"].length;
        AudioManager.instance.PlayClip("Characters", "robotic_transform");
        yield return new WaitForSeconds(totalLength-2.3f);
        foreach (var item in attackBlocks)
        {
            if (item.mBlock != null)
            {
                // A player's block is the rival's, listed last; Shoot fires at the rival still on it.
                if (item.mBlock.hasObstacle || item.mBlock.enemie != null || item == PlayersManager.instance.opponent.currentBlockInfo || item == PlayersManager.instance.player.currentBlockInfo)
                {
                    Shoot(item.mBlock);
                }
            }
            // Shots are spaced 0.035 s apart.
            yield return new WaitForSeconds(0.035f);
        }
        // Pads the firing phase toward 0.25 s in total: five targets spend 0.175 s, which leaves
        // 0.075 s.
        yield return new WaitForSeconds(0.25f - attackBlocks.Count * 0.035f);

        AudioManager.instance.PlayClip("Characters", "robotic_transform");
        yield return new WaitForSeconds(1.25f);
        player.isBreaking = false;
    }
    public override void ReceiveExecutePower(List<BlockInfo> blocks)
    {
        attackBlocks.Clear();
        // The old list is emptied before the reference switches to the caller's list, so later
        // Clear calls here act on the caller's list.
        attackBlocks = blocks;
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }


    /// <summary>
    /// Removes and returns a uniformly random entry. The list must not be empty.
    /// </summary>
    public BlockInfo GetRandomObstacle(ref List<BlockInfo> targets)
    {
        BlockInfo target = null;
        if (target == null)
        {
            target = targets[Random.Range(0, targets.Count)];
        }
        targets.Remove(target);
        return target;
    }
    public override void ResetPower()
    {
        player.canswipe = true;
        base.ResetPower();
    }
    public void Shoot(Block block)
    {
		// An obstacle comes first. Without one, the target is the other player standing on the
		// block: the opponent when this component belongs to the local player, otherwise the local
		// player.
		GameObject target = null;
        if (block.hasObstacle)
        {
            target = block.obstacle.gameObject;
        }
		else if (!block.hasObstacle) {
			if (PlayersManager.instance.player == player) {
				if (PlayersManager.instance.opponent.currentBlockInfo == block.mInfo) {
					target = PlayersManager.instance.opponent.gameObject;
				}
			} else if (PlayersManager.instance.player.currentBlockInfo == block.mInfo) {
				target = PlayersManager.instance.player.gameObject;
			}
		}
        
        // A block that has only an enemy gets no target, and no shot is spawned.
        if (target == null)
        {
            return;
        }
		PoolItem targetShoot = PoolManager.Spawn (shootNamePrefab);
		targetShoot.trans.position = shootPoint.position;
		// The shot gets the target object and the speed, then a uniform scale.
		targetShoot.GetComponent<IntelligentShoot>().SetProperties(target,speed);
        targetShoot.trans.localScale = Vector3.one * shootScale;
        AudioManager.instance.PlayClip("Effects", shootSoundName);
    }
}
