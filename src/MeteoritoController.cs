/*
 * Times meteor strikes. The timer runs only while the Update conditions hold and keeps its value
 * while they do not. Each time it passes nextMeteoritoTime, a pooled meteor is spawned and the
 * next delay is drawn from the curve.
 */
using UnityEngine;

public class MeteoritoController : MonoBehaviour {
    public float timer;
    public float nextMeteoritoTime = 5;

    public AnimationCurve meteoritosOverLifeTime;

    /// <summary>
    /// The first delay is drawn uniformly from the curve's value at 0 up to that value plus 10 s.
    /// </summary>
    void Start()
    {
        float start = meteoritosOverLifeTime.Evaluate(0);
        nextMeteoritoTime = Random.Range(start, start + 10.0f);
    }

    void Update()
    {
        // Meteors fall only while playing, after row 50, by day and in the inferno world.
        if (GameController.instance.gState == GameController.GameState.Playing)
        {
            if (PlayersManager.instance.player.currentBlockInfo.z > 50 && WeatherController.instance.weatherType == WeatherController.weatherTypes.day)
            {
                if (TerrainGenerator.instance.currentWorld.world == WorldType.INFERNO)
                {
                    timer += Time.deltaTime;

                    if (timer > nextMeteoritoTime)
                    {
                        timer = 0;
                        CreateMeteorito();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns the pooled meteor and starts the behaviour on its first child. It then draws the next
    /// delay within 5 s of the curve's value at the player's row and clamps it to 0..1000. A curve
    /// value of 20 gives 15..25; a value of 3 gives -2..8, which the clamp turns into 0..8.
    /// </summary>
    public void CreateMeteorito()
    {
        var meteor = PoolManager.Spawn("meteorito");
        meteor.trans.GetChild(0).GetComponent<MeteoritoBehaviour>().InitMeteorito();

        float evaluate = meteoritosOverLifeTime.Evaluate(PlayersManager.instance.player.currentBlockInfo.z);
        nextMeteoritoTime = Random.Range(evaluate - 5, evaluate + 5);
        nextMeteoritoTime = Mathf.Clamp(nextMeteoritoTime, 0, 1000);
    }
}
