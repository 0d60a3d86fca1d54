/*
 * Fires one pooled projectile configured in the inspector. The fields set the optional character
 * animation, the prefab name, scale, speed, sound, the projectile's child animation and whether it
 * takes shootPoint's rotation. ExecuteKame locks the player, sends the online start message and
 * runs CommonRoutine, which calls Shoot. ReceiveExecutePower replays CommonRoutine on the remote
 * side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class shootComponent : ControlledHabilitie
{
    public Transform shootPoint;
    public bool hasShootAnim;
    public string shootNamePrefab;
    public string animName;
    public bool hasAnimation;
    public string shootSoundName;
    public float shootScale;
    public string shootAnimName;
    public bool orientateShoot;
    public float speed = 5f;
    public override void ResetPower()
    {
        player.isBreaking = false;
        player.canswipe = true;

        base.ResetPower();
    }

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
        // Here ResetPower runs before OnFinishedPower, so swiping is restored first.
        ResetPower();
        OnFinishedPower();
    }

    public IEnumerator CommonRoutine()
    {
        // With the shoot animation the shot fires at 0.2 s; without it, at 0.05 s. Both wait 0.1 s
        // after the shot.
        if (hasShootAnim)
        {
            gameObject.GetComponent<Animation>().Play(shootAnimName);
            yield return new WaitForSeconds(0.2f);
            Shoot();
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            yield return new WaitForSeconds(0.05f);
            Shoot();
            yield return new WaitForSeconds(0.1f);
        }
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }

    public void Shoot()
    {
        PoolItem shoot = PoolManager.Spawn(shootNamePrefab);
        shoot.trans.parent = null;
        shoot.trans.position = shootPoint.position;

        // The shot flies along the character's forward axis, with no tilt toward a target.
        Vector3 direction =  transform.forward;

        // Uses the speed field, which defaults to 5, and a fixed 4 as the second value.
        shoot.GetComponent<ShootScript>().SetProperties(direction,speed, 4f);
        // Scale is uniform, so a shootScale left at 0 gives a zero-size projectile.
        shoot.trans.localScale = Vector3.one * shootScale;
        if (hasAnimation)
        {
            // Expects the projectile's first child to hold an Animation with animName.
            shoot.trans.GetChild(0).GetComponent<Animation>().Play(animName);
        }

        if (!string.IsNullOrEmpty(shootSoundName))
        {
            AudioManager.instance.PlayClip("Effects", shootSoundName);
        }

        if (orientateShoot)
        {
            // Without this, the projectile keeps whatever rotation it had when it was spawned.
            shoot.trans.forward = shootPoint.forward;
        }
    }
}
