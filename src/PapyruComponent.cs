/*
 * Power that spawns a fresh copy of papyruAttack one unit ahead, not taken from the pool, and
 * destroys that copy two seconds later. OnInitCharacter gives the papyruAttack template the
 * diffuse material of the player's skin, so every copy matches the skin. Swiping is unlocked 0.1 s
 * into CommonRoutine, well before the clip and sound end.
 */
using UnityEngine;
using System.Collections;

public class PapyruComponent : ControlledHabilitie
{
    public GameObject papyruAttack;
    public override void ResetPower()
    {
        player.isBreaking = false;
        player.canswipe = true;
        StopAllCoroutines();
        base.ResetPower();
    }

    public override void OnInitCharacter()
    {
        MarketController.instance.SetMaterialToCharacter(papyruAttack, MarketController.instance.GetItemByID(player.skinID).diffuseMaterial, false);
        base.OnInitCharacter();
    }
    public IEnumerator ExecuteKame()
    {
        player.isBreaking = true;
        player.canswipe = false;
        lastTargetBlock = player.currentBlockInfo;
        if(VariablesGenerales.gameType == GameType.OnlineChallenge)
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        yield return StartCoroutine("CommonRoutine");
        OnFinishedPower();
        ResetPower();
    }

    public IEnumerator CommonRoutine()
    {
        GetComponent<Animation>().Play("attack");
        
        GameObject attack = Instantiate(papyruAttack);
        // Vector3.forward is world z, so the attack appears one unit along z whichever way the
        // character faces.
        attack.transform.position = transform.position + Vector3.forward;
        yield return new WaitForSeconds(0.1f);
        player.canswipe = true;

        // The delayed Destroy keeps the copy alive for 2 s, even after the routine ends.
        Destroy(attack, 2f);

        yield return new WaitForSeconds(0.55f);

        AudioManager.instance.PlayClip("Characters", "papyru");
        yield return new WaitForSeconds(0.25f);
        GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }
}
