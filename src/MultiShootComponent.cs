/*
 * Picks up to five random blocks near the player that hold an obstacle or an enemy. In online
 * challenges it also adds the opponent's block when the opponent is close. It then fires one
 * pooled projectile at each block, giving the projectile the target object. ExecuteKame builds
 * attackBlocks, sends the list over the socket, waits for CommonRoutine, then clears the list and
 * resets. ReceiveExecutePower takes the list from the other side and runs only CommonRoutine.
 * OnInitCharacter must run first because attackBlocks is created there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiShootComponent : ControlledHabilitie
{
    public Transform shootPoint;
    public float speed = 5f;
    public bool hasShootAnim;
    public string shootNamePrefab;
    public string animName;
    public bool hasAnimation;
    public string shootSoundName;
	public float shootScale;
    public string shootAnimName;

    public List<BlockInfo> attackBlocks;

    public override void OnInitCharacter()
    {
        attackBlocks = new List<BlockInfo>();
        base.OnInitCharacter();
    }
    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;

        List<BlockInfo> availableTargets = new List<BlockInfo>();
        var minRow = player.currentBlockInfo.z - 3;
        var maxRow = player.currentBlockInfo.z + 6;
        // Rows z-3 up to z+5 are scanned, because maxRow is exclusive. With z at 10, that is rows
        // 7 to 15.
        for(int i = minRow; i < maxRow; i++)
        {
            BasicRow row = TerrainGenerator.instance.RowInZ(i);
            foreach(var block in row.blocks)
            {
                if(block.mBlock.hasObstacle || block.mBlock.enemie != null)
                {
                    // Enemy-only blocks are included too.
                    availableTargets.Add(block);
                }
            }
        }

        // Clamping to the number found means the draw loop never takes from an empty list. With 3
        // candidates, only 3 blocks are drawn.
        int times = Mathf.Clamp(availableTargets.Count, 0, 5);
        for(int i = 0; i < times; i++)
        {
            attackBlocks.Add(GetRandomObstacle(ref availableTargets));
        }

        if(VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            // Rows are compared by z alone, so an opponent fewer than 8 rows ahead or behind is
            // added whatever its column.
            if (Mathf.Abs(PlayersManager.instance.opponent.currentBlockInfo.z - player.currentBlockInfo.z) < 8)
                attackBlocks.Add(PlayersManager.instance.opponent.currentBlockInfo);
        }
        lastTargetBlock = player.currentBlockInfo;
        if(VariablesGenerales.gameType == GameType.OnlineChallenge)
            OnlineManager.instance.SendStartPowerBySocket(attackBlocks);
        yield return StartCoroutine("CommonRoutine");
        // The list is cleared only after the routine has finished its foreach over it; changing
        // the list during that loop would throw.
        attackBlocks.Clear();

        OnFinishedPower();
        ResetPower();
    }

    /// <summary>
    /// Draws a uniform random index, since the int overload of Random.Range excludes its maximum.
    /// It removes that entry so later calls cannot return the same block.
    /// </summary>
    public BlockInfo GetRandomObstacle(ref List<BlockInfo> targets)
    {
        BlockInfo target = null;
        if(target == null)
        {
            target = targets[Random.Range(0, targets.Count)];
        }
        targets.Remove(target);
        return target;
    }

    public override void ReceiveExecutePower(List<BlockInfo> blocks)
    {
        attackBlocks.Clear();
        // The received list is kept by reference, not copied, and replaces the local list once
        // that list has been emptied.
        attackBlocks = blocks;
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }

    public IEnumerator CommonRoutine()
    {
        player.isBreaking = true;
        if (hasShootAnim)
            GetComponent<Animation>().Play(shootAnimName);
        yield return new WaitForSeconds(0.3f);

        // Shots go out 0.035 s apart after a 0.3 s wind-up, so five blocks finish at 0.475 s. A
        // block whose mBlock is null still costs its wait.
        foreach(BlockInfo block in attackBlocks)
        {
            if (block.mBlock != null)
                Shoot(block.mBlock);
            yield return new WaitForSeconds(0.035f);
        }
        player.isBreaking = false;
    }
    public override void ResetPower()
    {
        player.canswipe = true;
        base.ResetPower();
    }
    public void Shoot(Block block)
    {
        GameObject target = null;
        // An obstacle takes priority. Otherwise the target is the other character if it stands on
        // this block, chosen by whether this component belongs to the local player or to the
        // opponent.
        if(block.hasObstacle)
        {
            target = block.obstacle.gameObject;
        }
        else if (!block.hasObstacle)
        {
            if (PlayersManager.instance.player == player)
            {
                if (PlayersManager.instance.opponent.currentBlockInfo == block.mInfo)
                    target = PlayersManager.instance.opponent.gameObject;
            }
            else
            {
                if (PlayersManager.instance.player.currentBlockInfo == block.mInfo)
                    target = PlayersManager.instance.player.gameObject;
            }
        }

        // A block with neither yields no target, so nothing spawns and no sound plays.
        if(target == null)
            return;

        var shoot = PoolManager.Spawn(shootNamePrefab);
        if(hasAnimation)
            shoot.trans.GetChild(0).GetComponent<Animation>().Play(animName);
        shoot.trans.position = shootPoint.position;

        shoot.GetComponent<IntelligentShoot>().SetProperties(target, speed);
        shoot.trans.localScale = Vector3.one * shootScale;

        AudioManager.instance.PlayClip("Effects", shootSoundName);
    }
}
