/*
 * Runs a power that spawns skulls. Locally, ExecuteKame picks a random share of terrain blocks
 * near a point 4 units ahead of the player and sends that list in the online start message.
 * CommonRoutine waits out the attack clip, then puts a skull and a small explosion on each block
 * with a short stagger. Remote copies receive the list through ReceiveExecutePower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class SansyComponent : ControlledHabilitie
{
    public GameObject[] skullPrefabs;
    public List<BlockInfo> attackBlocks;
    public override void OnInitCharacter()
    {
        // The list is created here and reused, so OnInitCharacter must run before ExecuteKame
        // clears it.
        attackBlocks = new List<BlockInfo>();
        base.OnInitCharacter();

    }
    public override void ResetPower()
    {
        player.canswipe = true;
        StopAllCoroutines();
        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
        attackBlocks.Clear();
        foreach (BasicRow r in TerrainGenerator.instance.currentRows)
        {
            foreach (BlockInfo b in r.blocks)
            {
                if (b.mBlock == null)
                {
                    continue;
                }
                if (r.type == TerrainRowType.TERRAIN)
                {
                    // A block is kept if it has no obstacle, lies within 3 units of the point 4
                    // units along world +z (not the facing direction), and passes Random.value >
                    // 0.6, which keeps about 40% of such blocks.
                    if (b.mBlock.hasObstacle == false && (Vector3.Distance(b.mBlock.transform.position, player.transform.position + Vector3.forward * 4f) <3f) && UnityEngine.Random.value > 0.6f) { attackBlocks.Add(b); }

                }

            }
        }
        lastTargetBlock = player.currentBlockInfo;
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(attackBlocks);
        }
        yield return StartCoroutine("CommonRoutine");
        OnFinishedPower();
        ResetPower();
    }

    public IEnumerator CommonRoutine()
    {
        player.isBreaking = true;
        gameObject.GetComponent<Animation>().Play("attack");
        // Waits the full length of the attack clip before spawning anything.
        yield return new WaitForSeconds(gameObject.GetComponent<Animation>()["attack"].length);
        AudioManager.instance.PlayClip("Characters", "magic_appear");
        foreach (BlockInfo block in attackBlocks)
        {
            if (block.mBlock == null)
            {
                continue;
            }
            // Skulls are instantiated rather than pooled; Range with ints picks an index from 0 to
            // Length-1.
            GameObject skull = Instantiate(skullPrefabs[UnityEngine.Random.Range(0, skullPrefabs.Length)]);
            skull.transform.position = block.mBlock.transform.position + Vector3.up * 0.5f;
            PoolItem pi = PoolManager.Spawn("miniExplosion");
            pi.trans.position = block.mBlock.transform.position + Vector3.up * 0.5f;
            // A 0.025 s stagger per block, so 20 blocks take about 0.5 s.
            yield return new WaitForSeconds(0.025f);
        }
        yield return null;
        player.isBreaking = false;
        gameObject.GetComponent<Animation>().Play("idle");
    }
    public override void ReceiveExecutePower(List<BlockInfo> blocks)
    {
        // The old list is emptied, then replaced by the received reference.
        attackBlocks.Clear();
        attackBlocks = blocks;
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }
}
