/*
 * Animates one kraken attack from the elapsed time it is given rather than from its own clock. It
 * rises out of the water at one side of the row, plays its hit clip scrubbed by hand, splashes the
 * whole row and sinks back. During the splash its colliders are on and every block of the row is
 * unwalkable. OnFinishAttack undoes both, and recycling calls it so that a pooled kraken leaves no
 * blocked row behind.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class KrakenBehaviour : EnemieBehaviour
{
    public Animation anim;
    public List<Collider> cols;
    public Vector3 startPosition;
    public Vector3 endPosition;

    private float startAttackDuration = 1;
    private float animTime = 2.04f;
    private float endAttackDuration = 1;

    private float totalTime;
    public bool attacking;

    AnimationState animState;

    public CrossyController target;
    public BlockInfo block;
    public bool aplastando;
    public bool splashed;

    public override void InitializeEnemie(int zPosition, int v)
    {
        base.InitializeEnemie(zPosition, v);
        foreach(Collider c in cols)
        {
            c.enabled = false;
        }
        splashed = false;
        transform.DOKill();
        StopCoroutine("DoAttack");
        
        // Speed 0 stops the clip from playing on its own, because UpdatePosition sets
        // normalizedTime each frame.
        animState = anim[anim.clip.name];
        animState.speed = 0;
        animState.normalizedTime = 0;
        anim.Play();

        // Side 0 places it left of the row at x -4.15 and any other side places it right at 12.15,
        // both 5 units under the surface.
        if (v == 0)
        {
            transform.position = new Vector3(-4.15f, -5, zPosition);
            transform.localEulerAngles = new Vector3(0, -90, 0);
        }
        else
        {
            transform.position = new Vector3(12.15f, -5, zPosition);
            transform.localEulerAngles = new Vector3(0, 90, 0);
        }
        startPosition = transform.position;
        endPosition = startPosition;
        endPosition.y = 0.5f;
        animTime = anim["hit"].length;
        // Example: a 2.04-second hit clip gives 1 + 2.04 + 1 = 4.04 seconds in total.
        totalTime = startAttackDuration + endAttackDuration + animTime;
    }
    public void UpdatePosition(float t)
    {
        if (t <= startAttackDuration)
        {
            attacking = false;
            animState.normalizedTime = 0;
            transform.position = Vector3.Lerp(startPosition, endPosition, t/startAttackDuration);
        }else if (t > startAttackDuration && t <= startAttackDuration + animTime)
        {
            transform.position = endPosition;
            // p runs from 0 to 1 over the clip. Example: a 2.04 clip at t 2 gives p = 1 -
            // 1.04/2.04 ≈ 0.49, which is inside the splash window.
            float x = (startAttackDuration + animTime) - t;
            float p = 1 - (x / animTime);
            animState.normalizedTime = p;
            if(!splashed && p > 0.35f && p < 0.6f){
                foreach (Collider c in cols)
                {
                    c.enabled = true;
                }
                splashed = true;
                OnSplash(true);
            }else if(splashed && p >= 0.6f)
            {
                splashed = false;
                OnFinishAttack();
            }
            attacking = true;
        }
        else
        {
            // Finishes the splash if a long frame skipped past p 0.6 without passing through the
            // branch above.
            if(attacking && splashed)
            {
                OnFinishAttack();
            }
            animState.normalizedTime = 1;
            attacking = false;
            // p falls from 1 to 0 over the last second, so the lerp sinks the kraken back to its
            // start.
            float p = totalTime - t;
            transform.position = Vector3.Lerp(startPosition, endPosition, p / endAttackDuration);
        }
    }
    public override void OnRecycle()
    {
        OnFinishAttack();
        transform.DOKill();
        StopAllCoroutines();
        base.OnRecycle();
    }

    public void OnPlaySound()
    {
        // The sound plays only when the player is less than 4 units away along z.
        if (Mathf.Max(PlayersManager.instance.player.transform.position.z, transform.position.z) - Mathf.Min(PlayersManager.instance.player.transform.position.z, transform.position.z) < 4)
        {
            AudioManager.instance.PlayClip("Effects", "krakenHit");

        }

    }
    public void OnFinishAttack()
    {
        foreach(Collider c in cols)
        {
            c.enabled = false;
        }
        foreach(BlockInfo b in row.blocks)
        {
            b.mBlock.canWalk = true;
        }
    }
    public void OnSplash(bool doEffect)
    {
        if (doEffect)
        {
            OnPlaySound();
        }
        foreach (BlockInfo b in row.blocks)
        {
            if (doEffect)
            {
                PoolItem effect = PoolManager.Spawn("miniExplosionWithWater");
                effect.trans.position = b.mBlock.transform.position + (Vector3.up * 0.5f);
            }
            b.mBlock.canWalk = false;
        }
    }
}
