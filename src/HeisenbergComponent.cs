/*
 * A power that spawns the pooled "Heisenberg_Car" and waits for its MoveCar run from the player's
 * block. ExecuteKame locks swiping, sets isBreaking, keeps the player on the current block and
 * reports online. Once the car is done it calls ResetPower and then OnFinishedPower. Remote copies
 * run only CommonRoutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeisenbergComponent : ControlledHabilitie
{
    public override void ResetPower ()
    {
        player.canswipe = true;
        player.isBreaking = false;
        base.ResetPower ();
    }
    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
        player.isBreaking = true;
        lastTargetBlock = (player.currentBlockInfo);
        if (VariablesGenerales.gameType == GameType.OnlineChallenge) {
            OnlineManager.instance.SendStartPowerBySocket (lastTargetBlock);
        }
        yield return StartCoroutine ("CommonRoutine");
        ResetPower ();
        OnFinishedPower ();

    }

    public override void ReceiveExecutePower ()
    {
        StartCoroutine ("CommonRoutine");
        base.ReceiveExecutePower ();
    }

    public IEnumerator CommonRoutine()
    {
        GameObject car = PoolManager.Spawn ("Heisenberg_Car").gameObject;
        // MoveCar runs on the car's own component, so it lives with the car. Yielding the returned
        // Coroutine makes this routine wait for it to end.
        yield return car.GetComponent<HeisenbergCarBehaviour> ().StartCoroutine ("MoveCar", player.currentBlockInfo);
    }
}
