/*
 * Drives a pooled ranged enemy, either an Archer or a Mafioso, that sits on one terrain row and
 * fires at the player or at blocks near the player. Initialize resets its state and starts the
 * Shooting loop. That loop advances a timer and turns the enemy toward its target. When the timer
 * passes shootTime, it either picks a target through GetRandomTarget or starts the Shoot sequence.
 * Shoot spawns a projectile at shootPoint, holds it there through the wind-up and recycles it if
 * the enemy is frozen at any of three checkpoints. Recycle stops both coroutines and returns any
 * held projectile and the enemy to their pools.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArcherEnemieBehaviour : MonoBehaviour {

    public enum EnemieType
    {
        Archer,
        Mafioso
    }

    public EnemieType enemieType;

    public BasicRow mRow;

    /// <summary>
    /// Both Initialize overloads reset this to 3, so a value set on the component only lasts until
    /// the first Initialize.
    /// </summary>
    public float shootTime = 3;
    /// <summary>
    /// Lerp factor per second for turning toward the target; it is doubled while a Shoot sequence
    /// runs.
    /// </summary>
    public float speed = 5;
	/// <summary>
	/// Seconds counted toward shootTime; it grows only while the enemy is neither shooting nor
	/// frozen.
	/// </summary>
	public float timer;

    public Transform shootPoint;

    public Animation anim;

    public bool activated = false;

    public Transform target;

    /// <summary>
    /// True from the start of a Shoot sequence to its end or any of its aborted exits; while set,
    /// the timer does not advance.
    /// </summary>
    public bool shooting;

    public bool frozen;
    public GameObject frozenObject;

    //Area de efecto del arquero
    [Header("Distancia en filas que alcanza")]
    public int attackAreaRange = 1;
    /// <summary>
    /// Half-width in columns around the player's column. With size 2 and the player in column 4 the
    /// bounds are 2 and 6, and the target loop stops before 6.
    /// </summary>
    [Header("Zona de ataque (n columnas)")]
    public int attackAreaSize = 2;

    /// <summary>
    /// First row (by z) of the attack area: this row minus attackAreaRange, clamped to 0 and to
    /// this row plus the generator's range minus one. For zPosition 10 and range 1 it is 9.
    /// </summary>
    private int minAttackFile
    {
        get
        {
            return Mathf.Clamp(mRow.zPosition - attackAreaRange, 0, mRow.zPosition + TerrainGenerator.instance.range - 1  );
        }
    }

    /// <summary>
    /// Last attack row, clamped the same way: 11 for zPosition 10 and range 1. playerIsNear counts
    /// it inclusively, while GetRandomTarget's loop stops before it and so scans rows 9 and 10.
    /// </summary>
    private int maxAttackFile
    {
        get
        {
            return Mathf.Clamp(mRow.zPosition + attackAreaRange, 0, mRow.zPosition + TerrainGenerator.instance.range - 1);
        }
    }

    /// <summary>
    /// Column bounds are centred on the local player's current column and clamped to 0..8.
    /// </summary>
    private int minAttackRow
    {
        get
        {
            int playerRow = PlayersManager.instance.player.currentBlockInfo.x;

            return Mathf.Clamp(playerRow - attackAreaSize, 0, 8);
        }
    }

    private int maxAttackRow
    {
        get
        {
            int playerRow = PlayersManager.instance.player.currentBlockInfo.x;
            return Mathf.Clamp(playerRow + attackAreaSize, 0, 8);
        }
    }

    //Determina si el player 1 esta en su area de efecto
    public bool playerIsNear
    {
        get
        {
            // Only the player's z is compared, inclusive at both ends; the player's column does
            // not matter here.
            return PlayersManager.instance.player.currentBlockInfo.z >= minAttackFile && PlayersManager.instance.player.currentBlockInfo.z <= maxAttackFile;
        }
    }

    /// <summary>
    /// Testing
    /// </summary>
    public int fileIndex;

    /// <summary>
    /// Caches the Animation before any Initialize call; a Mafioso starts in its idle loop.
    /// </summary>
    void Start()
    {
        anim = GetComponent<Animation>();

        if (enemieType == EnemieType.Mafioso)
        {
            anim.Play("idle", PlayMode.StopAll);
        }
    }

    /// <summary>
    /// Places the enemy at pos on the given row and resets its state. Each call starts a Shooting
    /// loop by name, which Recycle ends.
    /// </summary>
    public void Initialize(Vector3 pos, BasicRow fila)
    {
        shooting = false;
        activated = true;
        frozen = false;
        shootTime = 3;
        timer = 0;
        this.transform.position = pos;
        mRow = fila;
        target = null;
        StartCoroutine("Shooting");
    }

    [ContextMenu("InitFromEditor")]
    public void InitFromEditor()
    {
        Initialize(fileIndex);
    }

    /// <summary>
    /// Same reset as the other overload, but looks the row up by its z index and leaves the
    /// position unchanged.
    /// </summary>
    public void Initialize(int fila)
    {
        shooting = false;
        activated = true;
        shootTime = 3;
        timer = 0;
        mRow = TerrainGenerator.instance.RowInZ(fila);
        target = null;
        frozen = false;
        StartCoroutine("Shooting");
    }

    /// <summary>
    /// Builds candidate blocks over the attack rows. Near the player the columns follow the
    /// player's column; otherwise columns 3..5 are used. Archers take every block, while a Mafioso
    /// takes only free blocks on non-water rows. With the player near, visible and alive, about 35%
    /// of calls (Random.value above 0.65) pick a random candidate and the rest return the player's
    /// own block. Away from the player, or while the player is invisible, a candidate is tried
    /// first. With no candidates it falls back to the player's block, and it returns null once the
    /// player is dead.
    /// </summary>
    public Transform GetRandomTarget()
    {
        bool nearToPlayer = playerIsNear;

        int maxRow = nearToPlayer ? maxAttackRow : 6;
        int minRow = nearToPlayer ? minAttackRow : 3;

        List<Block> cubes = new List<Block>();

        for (int i = minAttackFile; i < maxAttackFile; i++)
        {
            for (int j = minRow; j < maxRow; j++)
            {
                //alfilerazo/gameover para archer enemie
                if(enemieType == EnemieType.Archer)
                    cubes.Add(TerrainGenerator.instance.RowInZ(i).BlockInX(j));
                //evitar alfilerazo/gameover para mafioso
                else if(TerrainGenerator.instance.RowInZ(i).BlockInX(j).isFree && 
                    TerrainGenerator.instance.RowInZ(i).type != TerrainRowType.WATER)
                        cubes.Add(TerrainGenerator.instance.RowInZ(i).BlockInX(j));
            }
        }

        //es invisible, intenta el shoot al azar siempre
        if (Random.value > 0.65f || !nearToPlayer || PlayersManager.instance.player.isInvisible)
        {
            if (cubes.Count > 0)
            {
                return cubes[Random.Range(0, cubes.Count)].transform;
            }
        }

        if (!PlayersManager.instance.player.isDead)
        {
            return PlayersManager.instance.player.currentBlockInfo.mBlock.transform;
        }

        return null;
    }

    /// <summary>
    /// With effect false only the frozen flag changes; frozenObject keeps its current visibility.
    /// </summary>
    public void Frezee(bool set, bool effect = true)
    {
        if(effect)
            frozenObject.SetActive(set);

        frozen = set;
    }

    /// <summary>
    /// Takes a projectile from the pool chosen by enemy type and strips any ObstacleComponent from
    /// it. Only the Archer's projectile is aimed along shootPoint here; the Mafioso's is posed
    /// later in Shoot.
    /// </summary>
    public ArcherShoot CreateShoot()
    {
        GameObject shootPref = PoolManager.Spawn((enemieType == EnemieType.Archer) ? "archerShoot" : "mafiosoShoot_Prefab").gameObject;
        if (shootPref.GetComponent<ObstacleComponent>())
            Destroy(shootPref.GetComponent<ObstacleComponent>());

        shootPref.transform.position = shootPoint.position;
        if (enemieType == EnemieType.Archer)
        {
            shootPref.transform.forward = shootPoint.forward;
        }

        ArcherShoot archerShoot = shootPref.GetComponent<ArcherShoot>();

        return archerShoot;
    }

    /// <summary>
    /// Timeline: a Mafioso crouches for 0.15 s, then the projectile is held at shootPoint for 1 s
    /// (Archer 0.2 s) and released, and a Mafioso waits another 0.5 s. The throw animation then
    /// plays, and 0.15 s later (Archer 0.025 s) the projectile launches at target. Each frozen
    /// check recycles the held projectile and clears shooting, so the timer can run again.
    /// </summary>
    IEnumerator Shoot()
    {
        shooting = true;
		//Animacion Mafioso Agacharse 0.15
		if(enemieType == EnemieType.Mafioso)
		{
			anim.Play("Agachar");
			yield return new WaitForSeconds(0.15f);
		}	
			
		ArcherShoot archerShoot = CreateShoot();

        // The Mafioso projectile needs at least three child variants. All three are hidden, then
        // one of 0..2 is shown, because integer Random.Range excludes its upper bound.
        if (enemieType == EnemieType.Mafioso)
        {
            for (int i = 0; i < 3; i++)
            {
                archerShoot.transform.GetChild(i).gameObject.SetActive(false);
            }

            int r = Random.Range(0, 3);
            archerShoot.transform.GetChild(r).gameObject.SetActive(true);

            // The zeroed local pose keeps the projectile exactly on shootPoint while it is held.
            archerShoot.transform.SetParent(shootPoint);
            archerShoot.transform.localEulerAngles = new Vector3(0, 0, 0);
            archerShoot.transform.localPosition = Vector3.zero;
        }
        else
            archerShoot.transform.SetParent(shootPoint);

        if (frozen)
        {
            archerShoot.Recycle();
            shooting = false;
            yield break;
        }

        if (enemieType == EnemieType.Mafioso)
            yield return new WaitForSeconds(1f);
        else
            yield return new WaitForSeconds(0.2f);


        archerShoot.transform.parent = null;

        if (enemieType == EnemieType.Mafioso)
        {
            yield return new WaitForSeconds(0.5f);
        }

        if (frozen)
        {
            archerShoot.Recycle();
            shooting = false;
            yield break;
        }

        anim.Play((enemieType == EnemieType.Archer) ? "disparar" : "Lanzar");
		
        if (enemieType == EnemieType.Mafioso)
		{
			//Animación Mafioso lanzar 0.15 -> 0.85
            yield return new WaitForSeconds(0.15f);

		}
        else
            yield return new WaitForSeconds(0.025f);

        if (frozen)
        {
            archerShoot.Recycle();
            shooting = false;
            yield break;
        }

        archerShoot.Initialize(target);
        // Cleared so that Shooting must pick a new target before the next shot.
        target = null;

        if (enemieType == EnemieType.Archer)
            AudioManager.instance.PlayClip("Effects", "shootFire");
        else
            AudioManager.instance.PlayClip("Effects", "swoosh_0" + Random.Range(1, 3).ToString());
        
        if (enemieType == EnemieType.Mafioso)
		{
			// Waits out the rest of the throw clip, whose first 0.15 s has already passed, before
			// going back to idle.
			yield return new WaitForSeconds(anim["Lanzar"].length - 0.15f);
			anim.Play("idle");
		}

        shooting = false;
    }

    /// <summary>
    /// Corrutina principal del enemigo
    /// </summary>
    /// <returns>Tiempo de espera</returns>
    IEnumerator Shooting()
    {
        if(enemieType == EnemieType.Mafioso)
            anim.Play("idle", PlayMode.StopAll);
        
        // Runs once per frame until Recycle clears activated or stops the coroutine.
        while (activated)
        {
            // While frozen nothing advances: no timer, no turning and no targeting.
            while (frozen)
            {
                yield return null;
            }

            if (!shooting)
                timer += Time.deltaTime;

            //El Archer esta apuntando, gira hacia el target
            if (target != null)
            {
                // Lerps toward facing the target, then zeroes pitch and roll so the enemy turns
                // only about the vertical axis.
                Quaternion rot = transform.rotation;
                transform.rotation = Quaternion.Lerp(rot, Quaternion.LookRotation(target.transform.position - transform.position), Time.deltaTime * (shooting ? speed * 2 : speed));

                Vector3 eulers = transform.eulerAngles;
                eulers.x = 0;
                eulers.z = 0;
                transform.eulerAngles = eulers;
            }

            // Near the player, an expiry fires at the held target or, if there is none, only picks
            // one, so starting from no target a shot takes two periods. Away from the player, an
            // expiry only picks a target when none is held, and nothing fires.
            if (timer > shootTime)
            {
                timer = 0;

                if (playerIsNear)
                {
                    if (target)
                        StartCoroutine("Shoot");
                    else
                        target = GetRandomTarget();
                }
                else if (!target)
                    target = GetRandomTarget();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Clears the flags and stops Shooting and any running Shoot before returning to the pool, so a
    /// reused instance starts from Initialize with no coroutine running.
    /// </summary>
    public void Recycle()
    {
        frozen = false;
        frozenObject.SetActive(false);
        activated = false;
        shooting = false;
        StopAllCoroutines();
        // A shot still held at the shoot point goes back to its pool, not into this one.
        foreach (ArcherShoot shot in shootPoint.GetComponentsInChildren<ArcherShoot>())
        {
            shot.transform.parent = null;
            shot.Recycle();
        }
        GetComponent<PoolItem>().Recycle();
    }
}
