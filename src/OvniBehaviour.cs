/*
 * Animates one UFO attack over a column of its row from elapsed time. It drops from height 12 to
 * 1.75 while a ground laser fades in, hovers for waitTime and abducts the player if they stand on
 * that block, then rises as the laser fades out. DoAttack takes over both the player and the ship
 * and sets abduciendo while it runs, which freezes the normal timeline. The laser is detached in
 * InitializeEnemie so it stays on the ground, and OnRecycle puts it back under the ship.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OvniBehaviour : EnemieBehaviour
{
    public Animation anim;
    public int x;
    public Vector3 startPosition;
    public Vector3 endPosition;

    private float waitTime = 1.5f;
    private float startAttackDuration = 1;
    private float endAttackDuration = 1;

    private float totalTime;
    public bool attacking;

    AnimationState animState;

    public CrossyController target;
    public BlockInfo block;
    public bool abduciendo;
    public Transform laser;
    public Material laserMaterial;
    public override void InitializeEnemie(int zPosition, int v)
    {
        base.InitializeEnemie(zPosition, v);
        totalTime = startAttackDuration + endAttackDuration + waitTime;
        x = v;
        abduciendo = false;
        target = null;
        transform.DOKill();
        transform.position = new Vector3(x, 12, zPosition);
        animState = anim[anim.clip.name];
        animState.speed = 0;
        animState.normalizedTime = 0;
        // This is the block under the column. UpdatePosition falls back to a lookup by x and z if
        // the row returns none.
        block = row.BlockInfoInX(x);
        anim.Play();
        startPosition = new Vector3(x, 12, zPosition);
        endPosition = startPosition;
        endPosition.y = 1.75f;
        laser.transform.parent = null;
        laser.localScale = new Vector3(0, 0.1f, 0);
        laser.transform.position = new Vector3(x, 0.55f, zPosition);
        laserMaterial = laser.GetComponentInChildren<Renderer>().material;
        Color d = laserMaterial.color;
        d.a = 0;
        laserMaterial.color = d;
    }
    public void UpdatePosition(float t)
    {
        if (!abduciendo && t <= startAttackDuration)
        {
            attacking = false;
            transform.position = Vector3.Lerp(startPosition, endPosition, t / startAttackDuration);
            // The laser grows and fades in over the last 0.35 seconds of the drop. Example: t
            // 0.825 gives factor 0.5, alpha 0.25 and scale 0.5.
            if(t > 0.65f)
            {
                Color d = laserMaterial.color;
                d.a = Mathf.Lerp(0, .5f, (t-0.65f)/0.35f);
                laserMaterial.color = d;
                laser.localScale = new Vector3(Mathf.Lerp(0, 1, (t - 0.65f) / 0.35f), 0.1f, Mathf.Lerp(0, 1, (t - 0.65f) / 0.35f));
            }
        }
        else if (t > startAttackDuration && t <= startAttackDuration + waitTime)
        {
            float timeLeft = (startAttackDuration + waitTime) - t;
            if (!abduciendo)
            {
                laser.localScale = new Vector3(1, 0.1f, 1);
                transform.position = endPosition;
                Color d = laserMaterial.color;
                d.a = 0.5f;
                laserMaterial.color = d;
            }
            // The clip is scrubbed from 0 to 1 across the hover.
            animState.normalizedTime = 1- (timeLeft / waitTime);
            attacking = true;
            if (!abduciendo)
            {
                if(block == null)
                {
                    block = CrossyUtilities.GetBlock(this.x, z);
                }
                if (!PlayersManager.instance.player.isBreaking && !PlayersManager.instance.player.flying && PlayersManager.instance.player.currentBlockInfo == block)
                {
                    // StartCoroutine runs DoAttack at once up to its first yield. abduciendo is
                    // therefore already true on the next frame, and the attack starts only once.
                    StartCoroutine("DoAttack", PlayersManager.instance.player);
                }
            }
        }
        else
        {
            if (!abduciendo)
            {
                animState.normalizedTime = 0;
                attacking = false;
                float p = totalTime - t;
                // The factor is 1 at p 1 and reaches 0 at p 0.5, so the laser is gone halfway
                // through the rise. Mathf.Lerp holds it at 0 after that.
                laser.localScale = new Vector3(Mathf.Lerp(0, 1, (p - 0.5f) / (endAttackDuration - 0.5f)), 0.1f, Mathf.Lerp(0, 1, (p - 0.5f) / (endAttackDuration - 0.5f)));
                Color d = laserMaterial.color;
                d.a = Mathf.Lerp(0, .5f, (p - 0.5f) / (endAttackDuration - 0.5f));
                laserMaterial.color = d;
                transform.position = Vector3.Lerp(startPosition, endPosition, (p) / endAttackDuration);
            }
        }
    }
    public override void OnRecycle()
    {
        if (target != null)
        {
            target.transform.parent = null;
        }
        laser.transform.SetParent(transform);
        transform.DOKill();
        StopAllCoroutines();
        base.OnRecycle();

    }
    public IEnumerator DoAttack(CrossyController p)
    {
        target = p;
        abduciendo = true;
        target.StopAllCoroutines();
        target.canswipe = false;
        // The player is marked dead and stops taking swipes and collisions before the tweens move
        // them.
        target.mState = CrossyController.CrossyControllerState.Dead;
        target.scaring = true;
        target.GetComponent<BoxCollider>().enabled = false;

        AudioManager.instance.PlayClip("Effects", "abduction");
        if(PlayersManager.instance.player == p)
        {
            // Only the active player ends the game.
            GameController.instance.OnLost(DieType.OVNI);
        }

            yield return target.transform.DOShakePosition(0.5f, 0.5f, 20, 90, false, true).WaitForCompletion();
        yield return target.transform.DOMove(target.currentBlockInfo.playerPosition, 0.25f).WaitForCompletion();
        // Player and ship both rise for 2 seconds, and the player ends 1.75 units under the ship's
        // start.
        target.transform.DOMove(startPosition - Vector3.up * 1.75f, 2);
        laser.DOScale(0, 0.25f);
        yield return transform.DOMove(startPosition, 2f).WaitForCompletion();
        abduciendo = false;
    }
}
