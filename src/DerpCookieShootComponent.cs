/*
 * Fires one pooled projectile after a short wind-up, sends no online message and touches no flag
 * besides the swipe lock. ExecuteKame locks swiping, plays a sound at 0.15 s and shoots at 0.25 s.
 * At 0.35 s it unlocks swiping and calls OnFinishedPower.
 */
using UnityEngine;
using System.Collections;

public class DerpCookieShootComponent : ControlledHabilitie
{
    public Transform shootPoint;

    public string shootNamePrefab;
    public string animName;
    public string shootSoundName;
    public string shootAnimName;
    public bool orientateShoot;

    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
        yield return new WaitForSeconds(0.15f);
        AudioManager.instance.PlayClip("Characters", "dirt");
        yield return new WaitForSeconds(0.1f);
        Shoot();
        yield return new WaitForSeconds(0.1f);
        player.canswipe = true;
        OnFinishedPower();

        yield return null;
    }

    public override void ResetPower()
    {
        GetComponent<Animation>().Play("idle");
        player.canswipe = true;
    }

    public void Shoot()
    {
        var shoot = PoolManager.Spawn(shootNamePrefab);
        shoot.trans.parent = null;
        shoot.trans.position = shootPoint.position;


        // Aims from the shoot point toward a spot six units in front of the character and then
        // normalizes. A shoot point off the centre line therefore gives a shot angled back toward
        // that line.
        var dir = transform.position + transform.forward * 6f - shootPoint.position;
        dir = dir.normalized;
        shoot.GetComponent<ShootScript>().SetProperties(dir, 5f, 2f);
        shoot.trans.forward = Vector3.forward;
    }
}
