/*
 * Holds per-character settings set in the Inspector: effect, sounds, move speed, jump curve, clue
 * text and unlock ID.
 */
using UnityEngine;

public class CharacterInformation : MonoBehaviour {

	public GameObject effect;
	public string ambientAudio = "";
	public float moveVelocity = 9f;
	public AnimationCurve jumpCurve;
	public string walkSoundName;
	public string clueMessage = "";
	public int unlockCharacterID = - 1;
	public bool hasAnim = true;

	public void OnJump ()
	{
		
	}
}
