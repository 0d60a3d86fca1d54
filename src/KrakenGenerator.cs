/*
 * Runs a row's kraken schedule each frame through MyUpdate. An attack whose window contains the
 * current time gets a pooled kraken on first entry, and that kraken is then positioned from the
 * attack's elapsed time. Leaving the window removes the kraken again. SetEnemies must be called
 * before MyUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class KrakenGenerator : EnemieGenerator
{
    public KrakenGenerator(int z)
    {
        currentEnemies = new List<EnemieBehaviour>();
        zPosition = z;
    }
    public void SetEnemies(List<EnemieAttackConfig> attacks)
    {
        mEnemiesAttacks = attacks;
    }
    public void MyUpdate()
    {
        if (!TerrainGenerator.instance.useGlobalTime)
        {
            localTime += Time.deltaTime;
        }
        foreach(EnemieAttackConfig enemie in mEnemiesAttacks)
        {
            if(currentTime > enemie.spawnTime && currentTime < enemie.finishTime)
            {
                if(enemie.enemie == null)
                {
                    EnemieData newKraken = enemiesData.Find(t => t.id == enemie.eID);
                    GameObject kraken_ = PoolManager.Spawn(newKraken.prefab_name).gameObject;
                    enemie.enemie = kraken_.GetComponent<EnemieBehaviour>();
                    // Initialization with the attack's side happens only in the TRIBAL world.
                    if(TerrainGenerator.instance.currentWorld.world == WorldType.TRIBAL)
                    {
                        enemie.enemie.InitializeEnemie(zPosition, ((KrakenAttackConfig)enemie).side);
                    }
                    currentEnemies.Add(enemie.enemie);
                }
                ((KrakenBehaviour)enemie.enemie).UpdatePosition(enemie.elapsedTime);
            }else if(enemie.enemie != null)
            {
                enemie.enemie.OnRemove();
                currentEnemies.Remove(enemie.enemie);
                enemie.enemie = null;
            }
        }
    }
    public override void OnRemoveGenerator()
    {
        base.OnRemoveGenerator();
    }

    public override void OnInitialize()
    {
        if (!TerrainGenerator.instance.useGlobalTime)
        {
            // When the global clock is off, the local clock starts at 6 instead of 0.
            localTime = 6;
        }
    }
}
