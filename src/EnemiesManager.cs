/*
 * Builds the enemy rows for two enemy kinds: krakens placed by side and UFOs placed by column. The
 * Get...Row methods read a JSON row with amount "m", lap "l" and base attacks "E". They then
 * repeat the base attacks ten more times one after another and hand the whole list to a new
 * generator wrapped in an EnemieRow. The Get...ForTime methods lay out random attacks over a
 * duration, and the Build...Row methods write those attacks and a lap value into JSON. The static
 * instance is set in Awake.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class EnemiesManager : MonoBehaviour
{
    public static EnemiesManager instance;
    void Awake()
    {
        instance = this;
    }
    System.Random random = new System.Random();

    public BasicRow GetKrakenRow(JSONNode data, int row)
    {
        EnemieRowData t = (EnemieRowData)TerrainGenerator.instance.currentWorld.GetRowOfType(TerrainRowType.ENEMIE);
        float startTime = data["s"].AsFloat;
        int amount = data["m"].AsInt;
        float lap = data["l"].AsFloat;
        KrakenGenerator controller = new KrakenGenerator(row);
        controller.enemiesData = t.enemies;
        List<EnemieAttackConfig> enemies = new List<EnemieAttackConfig>();
        int id = 0;
        foreach (JSONNode enemyData in (JSONArray)data["E"])
        {
            enemies.Add(new KrakenAttackConfig(id, enemyData , controller));
            id++;
        }
        // Only the attacks read from JSON are copied, since this count is fixed before the loop
        // adds copies. An empty "E" array leaves the list empty, and the index below then throws.
        int random_kraken_num = enemies.Count;
        for(int i = 0; i < 10; i++)
        {
            // Each copy starts one lap after the previous last attack ends. Example: base attacks
            // at 3 and 5 with duration 4 and lap 2 give a first copy at 11 and 13, and the next
            // copy at 19 and 21.
            float spawntime = enemies[enemies.Count - 1].spawnTime + enemies[enemies.Count - 1].attackDuration + lap;
            List<EnemieAttackConfig> newEnemie = new List<EnemieAttackConfig>();
            for (int n = 0; n < random_kraken_num; n++)
            {
                // Offsets by the base attack's time after the first base attack, keeping the
                // relative spacing inside each copy.
                newEnemie.Add(new KrakenAttackConfig(id, enemies[n].eID, spawntime + enemies[n].spawnTime - enemies[0].spawnTime, ((KrakenAttackConfig)enemies[n]).side, controller));
                id++;
            }
            enemies.AddRange(newEnemie);
        }
        controller.SetEnemies(enemies);
        return new EnemieRow(row, controller, amount);
    }
    public void GetKrakensForTime(ref List<EnemieAttackConfig> enemies, float rate, float duration)
    {
        // The first kraken comes 3 to 8 seconds in. Attacks are then placed back to back, each
        // followed by its duration plus rate, until time reaches start plus duration. The do-while
        // always adds at least one attack.
        float time = (float)random.NextDouble() * 5 + 3;
        float finishTime = time + duration;
        do
        {
            int side = random.Next(0, 2);
            EnemieAttackConfig att = new KrakenAttackConfig(time, 0, side);
            enemies.Add(att);
            time += att.attackDuration + rate;
        } while (time < finishTime);
    }
    public void BuildKrakensRow(ref JSONNode json, float rate, float duration)
    {
        json["T"] = new JSONArray();
        List<EnemieAttackConfig> enemies = new List<EnemieAttackConfig>();
        GetKrakensForTime(ref enemies, rate, duration);
        foreach (EnemieAttackConfig enemie in enemies)
        {
            json["E"].Add(enemie.GetJSON());
        }
        EnemieAttackConfig ultimo = enemies[enemies.Count-1];

        var Lap = rate;
        // The rate is stored as the lap that GetKrakenRow later puts between copies.
        json["l"] = new JSONData(Lap.ToString());
    }

    public BasicRow GetOvnisRow(JSONNode data, int row)
    {
        EnemieRowData t = (EnemieRowData)TerrainGenerator.instance.currentWorld.GetRowOfType(TerrainRowType.ENEMIE);
        float startTime = data["s"].AsFloat;
        int amount = data["m"].AsInt;
        float lap = data["l"].AsFloat;
        OvnisGenerator controller = new OvnisGenerator(row);
        controller.enemiesData = t.enemies;
        List<EnemieAttackConfig> enemies = new List<EnemieAttackConfig>();
        int id = 0;
        foreach (JSONNode enemyData in (JSONArray)data["E"])
        {
            enemies.Add(new OvniAttackConfig(id, enemyData, controller));
            id++;

        }
        int random_enemie_num = enemies.Count;
        for (int i = 0; i < 10; i++)
        {
            float spawntime = enemies[enemies.Count - 1].spawnTime + enemies[enemies.Count - 1].attackDuration + lap;
            List<EnemieAttackConfig> newEnemie = new List<EnemieAttackConfig>();
            for (int n = 0; n < random_enemie_num; n++)
            {
                newEnemie.Add(new OvniAttackConfig(id, enemies[n].eID, spawntime + enemies[n].spawnTime - enemies[0].spawnTime, ((OvniAttackConfig)enemies[n]).x, controller));
                id++;
            }
            enemies.AddRange(newEnemie);
        }
        controller.SetEnemies(enemies);
        return new EnemieRow(row, controller, amount);
    }
    public void GetOvnisForTime(ref List<EnemieAttackConfig> enemies, float minRate, float maxRate, float duration)
    {
        // The first UFO comes 1 to 3 seconds in, at a random column from 0 to 7.
        float time = (float)random.NextDouble() * 2 + 1;
        float finishTime = time + duration;
        int x = random.Next(0, 8);
        float rate = 0;
        do
        {
            EnemieAttackConfig att = new OvniAttackConfig(time, 0, x);
            // The gap to the next UFO lies from minRate up to minRate plus maxRate.
            rate = (float)random.NextDouble() * maxRate + minRate;
            int newX = random.Next(0, 8);
            // A new column that differs from the current one is taken as is. A repeated column is
            // pushed 2 to 4 columns away, leftward when it is at 6 or more, then clamped to 0..8.
            // Example: x 7 repeated with dif 3 gives 4, and x 2 repeated with dif 4 gives 6.
            if(Mathf.Abs(x - newX) > 0)
            {
                x = newX;
            } else
            {
                int dif = random.Next(2, 5);
                if(x >= 6)
                {
                    dif = -dif;
                }
                x = Mathf.Clamp(newX + dif, 0, 8);
            }
            enemies.Add(att);
            time += rate;
        } while (time < finishTime);
    }
    public void BuildOvnisRow(ref JSONNode json, float minRate, float maxRate, float duration)
    {
        json["T"] = new JSONArray();
        List<EnemieAttackConfig> enemies = new List<EnemieAttackConfig>();
        GetOvnisForTime(ref enemies, minRate, maxRate, duration);
        foreach (EnemieAttackConfig enemie in enemies)
        {
            json["E"].Add(enemie.GetJSON());
        }
        EnemieAttackConfig ultimo = enemies[enemies.Count - 1];

        // maxRate, not the drawn gaps, becomes the lap between copies.
        var Lap = maxRate;
        json["l"] = new JSONData(Lap.ToString());
    }
}
