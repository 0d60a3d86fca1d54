/*
 * Runs an explode-and-reappear power: OnInitCharacter adds a white overlay material as the mesh's
 * second slot. CommonRoutine flashes that overlay while pulsing the character's scale, moves the
 * character down out of place, breaks its current power block, then puts it on the jump target at
 * normal scale with currentBlockInfo updated. ExecuteKame wraps the routine with the swipe lock,
 * the camera move and the online notification, then finishes and resets. ReceiveExecutePower runs
 * only the routine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;

public class CreeperSkinComponent : ControlledHabilitie
{

    public Color startAlpha;
    public Color finishAlpha;

    public SkinnedMeshRenderer mesh;
    public Material whiteMaterial;

    public override void OnInitCharacter()
    {
        
        // The overlay is appended only when the mesh has a single material, so repeated
        // initialisation does not keep adding slots; slot 1 is the overlay everywhere below.
        if (mesh.materials.Length == 1)
        {
            var m = mesh.materials.ToList();
            m.Add(whiteMaterial);
            mesh.materials = m.ToArray();
        }

        mesh.materials[1].color = startAlpha;
        mesh.materials[1].color = new Color(0,0,0,0);
        base.OnInitCharacter();
    }

    public override void ResetPower()
    {
        player.canswipe = true;

        StopAllCoroutines();
        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
        GetBlockForJump();

        float camTime = 1f;
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            camTime += 0.25f;
        }
        CameraMovement.instance.StartCoroutine(CameraMovement.instance.MoveToFocus(lastTargetBlock.z, camTime, 1.5f));

        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }

        yield return StartCoroutine("CommonRoutine");

        OnFinishedPower();
        ResetPower();
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }
    

    public IEnumerator CommonRoutine()
    {
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(0.25f);
        }

        mesh.materials[1].color = startAlpha;
        // Four 0.3 s yoyo loops last 1.2 s, the same as the three 0.4 s scale pulses below, so the
        // flashing ends when the pulsing does.
        var tween = mesh.materials[1].DOColor(finishAlpha, 0.3f).SetEase(Ease.Linear).SetLoops(4,LoopType.Yoyo);

        for (int i = 0; i < 3; i++)
        {
            yield return player.transform.DOScale(1.2f, 0.2f).SetEase(Ease.OutExpo).WaitForCompletion();
            yield return player.transform.DOScale(0.75f, 0.2f).SetEase(Ease.InExpo).WaitForCompletion();

        }
        // The character is moved three units down before the break and is put back onto the target
        // 0.5 s later.
        player.transform.position -= Vector3.up*3;


        if (currentPowerBlockInfo.mBlock != null)
        {
            currentPowerBlockInfo.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.LITTLE, BREAK_FORCE.ALL_AND_HOLES, 1.5f);
        }

        yield return new WaitForSeconds(0.5f);
        mesh.materials[1].color = new Color(0, 0, 0,0);
        player.transform.position = lastTargetBlock.playerPosition;
        player.transform.localScale = Vector3.one;
        player.currentBlockInfo = lastTargetBlock;
        yield return new WaitForSeconds(0.05f);
        GetComponent<Animation>().Play("idle");
    }


}
