/*
 * Fires one pooled projectile on a fixed timeline: the "atacar" clip starts, a sound plays after
 * 0.15 s, the shot fires at 0.25 s and idle resumes at 0.35 s. ExecuteKame marks the player as
 * breaking, blocks swiping, sends the online start message, then calls OnFinishedPower and
 * ResetPower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PigShootComponent : ControlledHabilitie
{
    public Transform shootPoint;
    public string shootNamePrefab;

    public string animName;

    public string shootSoundName;

    public string shootAnimName;
    public bool orientateShoot;

    
    public IEnumerator ExecuteKame()
    {
        player.isBreaking = true;
        player.canswipe = false;
        lastTargetBlock = player.currentBlockInfo;
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }
        yield return StartCoroutine("CommonRoutine");
        // OnFinishedPower runs before ResetPower restores swiping and clears isBreaking.
        OnFinishedPower();
        ResetPower();
    }

    public IEnumerator CommonRoutine()
    {
        gameObject.GetComponent<Animation>().Play("atacar");
        yield return new WaitForSeconds(0.15f);
        AudioManager.instance.PlayClip("Characters", "dirt"); ;
        yield return new WaitForSeconds(0.1f);
        Shoot();
        yield return new WaitForSeconds(0.1f);
        gameObject.GetComponent<Animation>().Play("idle");
    }

    public override void ResetPower()
    {
        player.isBreaking = false;
        player.canswipe = true;
        base.ResetPower();
    }
    public void Shoot()
    {
        // The spawned item is unparented so it moves on its own from shootPoint.
        PoolItem shoot = PoolManager.Spawn(shootNamePrefab);
        shoot.trans.parent = null;
        shoot.trans.position = shootPoint.position;

        // Aims from shootPoint toward a point 6 units ahead of the character, so a raised
        // shootPoint gives a slightly downward direction. For example, shootPoint 1 unit up gives
        // a local direction of about (0, -0.16, 0.99).
        Vector3 direction = (transform.position + transform.forward * 6f - shootPoint.position).normalized;

        shoot.GetComponent<ShootScript>().SetProperties(direction, 10f, 2f);
        // Facing is set to world +z whatever the aim direction is.
        shoot.trans.forward = Vector3.forward;
    }
}
