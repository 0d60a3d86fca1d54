/*
 * Gives a character a power that turns it to face the opposite way, fires one pooled projectile,
 * and turns it back. ExecuteKame is the local entry point: it hides the side arrow, locks swiping,
 * sets the scaring flag and reports the start block over the socket in online challenges. It then
 * waits for CommonRoutine to end before calling OnFinishedPower and ResetPower.
 * ReceiveExecutePower replays only CommonRoutine, for a power started elsewhere. ResetPower stops
 * the coroutines before restoring the flags, so it also cancels a routine that is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChickenShootComponent : ControlledHabilitie
{
    public Transform shootPoint;

    public string shootNamePrefab;
    public string animName;
    public string shootSoundName;
    public string shootAnimName;
    public bool orientateShoot;
    public override void ResetPower()
    {
        StopAllCoroutines();
        player.scaring = false;
        player.canswipe = true;
        base.ResetPower();
    }
    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);
        player.canswipe = false;

        player.scaring = true;

        lastTargetBlock = player.currentBlockInfo;
        if(VariablesGenerales.gameType == GameType.OnlineChallenge)
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        yield return StartCoroutine("CommonRoutine");
        OnFinishedPower();
        ResetPower();
    }

    public void Shoot()
    {
        var shoot = PoolManager.Spawn(shootNamePrefab);
        shoot.trans.parent = null;
        shoot.trans.position = shootPoint.position;
        
        // The direction runs from a point one unit in front of the character to the shoot point.
        // Because y is zeroed after normalizing, the vector stays flat but can be shorter than one
        // unit if the shoot point sits above or below that point.
        var dir = shootPoint.position - (transform.position+transform.forward);
        dir = dir.normalized;
        dir.y = 0;
        shoot.GetComponent<ShootScript>().SetProperties(dir, 10f, 2f);
        shoot.trans.forward = Vector3.forward;
    }

    public IEnumerator CommonRoutine()
    {
        // lastDir is kept so the character can face it again after the shot.
        CrossyDirectionController.SwipeDirection lastDir = player.lastLookDirection;

        // Up becomes Down, and Right and Left swap. Down leaves newDir equal to lastDir, so there
        // is no turn and no 0.25 s wait before the shot.
        if (lastDir != CrossyDirectionController.SwipeDirection.Down)
        {
            CrossyDirectionController.SwipeDirection newDir = lastDir;
            if (lastDir == CrossyDirectionController.SwipeDirection.Up)
                newDir = CrossyDirectionController.SwipeDirection.Down;
            else if (lastDir == CrossyDirectionController.SwipeDirection.Right)
                newDir = CrossyDirectionController.SwipeDirection.Left;
            if (lastDir == CrossyDirectionController.SwipeDirection.Left)
                newDir = CrossyDirectionController.SwipeDirection.Right;
                
            if(newDir != lastDir)
            {
                player.FaceNewDirection(newDir);
                yield return new WaitForSeconds(0.25f);
            }
        }

        Shoot();
        yield return new WaitForSeconds(0.25f);
        player.FaceNewDirection(lastDir);
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }
}
