/*
 * Runs a row's UFO schedule each frame. An attack whose window holds the current time gets a
 * pooled UFO on first entry, which is placed at the attack's column in the APOCALIPSYS world and
 * then driven from elapsed time. NearestEnemie lets callers find the active UFO that is closest in
 * x.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class OvnisGenerator : EnemieGenerator
{
    public OvnisGenerator(int z)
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
        foreach (EnemieAttackConfig enemie in mEnemiesAttacks)
        {
            if (currentTime > enemie.spawnTime && currentTime < enemie.finishTime)
            {
                if (enemie.enemie == null)
                {
                    EnemieData newKraken = enemiesData.Find(t => t.id == enemie.eID);
                    GameObject kraken_ = PoolManager.Spawn(newKraken.prefab_name).gameObject;
                    enemie.enemie = kraken_.GetComponent<EnemieBehaviour>();
                    if (TerrainGenerator.instance.currentWorld.world == WorldType.APOCALIPSYS)
                    {
                        enemie.enemie.InitializeEnemie(zPosition, ((OvniAttackConfig)enemie).x);
                    }
                    currentEnemies.Add(enemie.enemie);
                }
                ((OvniBehaviour)enemie.enemie).UpdatePosition(enemie.elapsedTime);
            }
            else if (enemie.enemie != null && !((OvniBehaviour)enemie.enemie).abduciendo)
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
            // The local clock starts 6 seconds in, but only when the terrain does not use its
            // global time.
            localTime = 6;
        }
    }

    public override EnemieBehaviour NearestEnemie(float x)
    {
        OvniBehaviour outEnemie= null;
        // Returns null when no UFO is active or none is within 1000 units. Every entry in
        // currentEnemies must be an OvniBehaviour, or the foreach cast throws.
        float nearestDistance = 1000;
        foreach(OvniBehaviour enemie in currentEnemies)
        {
            if(Mathf.Abs(enemie.transform.position.x - x)< nearestDistance)
            {
                outEnemie = enemie;
                nearestDistance = Mathf.Abs(enemie.transform.position.x - x);
            }
        }
        return outEnemie;
    }
}
