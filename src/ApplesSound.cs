/*
 * Plays the Characters apple clip when OnAppleDisappear is called.
 */
using UnityEngine;

public class ApplesSound : MonoBehaviour {

    public void OnAppleDisappear()
    {
        AudioManager.instance.PlayClip("Characters", "apple");
    }
}
