/*
 * Makes a button blink by swapping its displayed and pressed sprites between two sets every 0.35
 * s, which gives a 0.7 s cycle. Enabling starts the loop when autoPlayOnEnable is set. Disabling
 * always calls OnDeactive, which stops the loop and restores the normal sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ButtonSpriteFlick : MonoBehaviour
{
	public Button button;

	public Sprite normalSprite;
	public Sprite normalFlickSprite;
	public Sprite pressedSprite;
	public Sprite pressedFlickSprite;
	public Sprite disabledSprite;

	public bool autoPlayOnEnable = true;

	public IEnumerator FlickButton(){
		while (true){
			SpriteState flickState = new SpriteState();

			flickState.pressedSprite = normalSprite;
			flickState.disabledSprite = disabledSprite;
			button.image.sprite = normalSprite;
			button.spriteState = flickState;

			yield return new WaitForSeconds(0.35f);

			flickState.pressedSprite = pressedFlickSprite;
			flickState.disabledSprite = disabledSprite;
			button.image.sprite = normalFlickSprite;
			button.spriteState = flickState;

			yield return new WaitForSeconds(0.35f);
		}
	}

	void OnEnable(){
		if (autoPlayOnEnable){
			OnActive();
		}
	}

	void OnDisable(){
		OnDeactive();
	}

	public void OnActive(){
		// Started by name so that OnDeactive can stop it with the string overload.
		StartCoroutine("FlickButton");
	}

	public void OnDeactive(){
		SpriteState restState = new SpriteState();
		restState.pressedSprite = normalSprite;
		button.image.sprite = normalSprite;
		restState.disabledSprite = disabledSprite;
		button.spriteState = restState;

		StopCoroutine("FlickButton");
	}
}
