/*
 * Raises the spikes 0.6 to 1.2 s after Start with a sound and an animation. Two seconds later it
 * sinks one unit over 0.5 s and destroys itself as the move ends.
 */
using UnityEngine;
using DG.Tweening;

public class DestroyByTime : MonoBehaviour {

    public Animation anim;
    public GameObject[] puas;
    
	void Start ()
    {
        Invoke("Attack", Random.Range(0.6f, 1.2f));
	}

    public void Attack()
    {
        foreach (var pua in puas)
            pua.SetActive(true);

        AudioManager.instance.PlayClip("Effects", "bitExplosion");

        anim.Play();
        Invoke("GoDown", 2);
    }

    public void GoDown()
    {
        transform.DOMoveY(transform.position.y - 1, 0.5f);
        Destroy(gameObject, 0.5f);
    }
}
