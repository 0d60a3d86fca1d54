/*
 * Close-range power timed to the attack clip. Starting 0.3 s before the clip's end, it plays the
 * character's effect particles. 0.15 s later it enables colisionObj and breaks obstacles within
 * 2.5 units of a point two units ahead. After another 0.6 s it disables colisionObj and plays
 * idle. ExecuteKame sets the flags, reports the start block online, waits for CommonRoutine and
 * resets; ReceiveExecutePower replays it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonstruoGalletasComponent : ControlledHabilitie
{
    public Transform shootPoint;

    public string shootNamePrefab;
    public string animName;
    public string shootSoundName;
    public string shootAnimName;
    public bool orientateShoot;
    public GameObject colisionObj;

    public override void ResetPower()
    {
        player.isBreaking = false;
        player.canswipe = true;
        base.ResetPower();
    }
    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
        player.isBreaking = true;

        lastTargetBlock = player.currentBlockInfo;
        if(VariablesGenerales.gameType == GameType.OnlineChallenge)
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        yield return StartCoroutine("CommonRoutine");
        OnFinishedPower();
        ResetPower();
    }

    public void Shoot()
    {
        // The effect object is taken from the CharacterInformation on this GameObject. It is
        // activated before Play so that its particle system can run.
        GetComponent<CharacterInformation>().effect.SetActive(true);
        GetComponent<CharacterInformation>().effect.GetComponent<ParticleSystem>().Play();
    }

    public IEnumerator CommonRoutine()
    {
        GetComponent<Animation>().Play("attack");
        AudioManager.instance.PlayClip("Characters", "dirt");

        // With a 1 s clip, the effect starts at 0.7 s and the break happens at 0.85 s.
        yield return new WaitForSeconds(GetComponent<Animation>()["attack"].length - 0.3f);
        Shoot();
        yield return new WaitForSeconds(0.15f);

        colisionObj.SetActive(true);
        CrossyUtilities.BreakOtherObstacles(transform.position + transform.forward * 2f, 2.5f, BREAK_TYPE.CHARACTER, BREAK_FORCE.ALL_OBSTACLES, false);

        yield return new WaitForSeconds(0.6f);
        colisionObj.SetActive(false);
        
        GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }
}
