/*
 * Message panel shown while a server call is pending; once it is opened, later ShowWindow calls
 * are ignored until HideWindow(CallType) runs.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ServerTransactionWindow : MonoBehaviour {

	public static ServerTransactionWindow instance;

	public GameObject window;
	public Text msgLabel;

	public CallType waitingCall;
	public bool opened;

	void Awake(){
		instance = this;
	}
		
	public void ShowWindow(string text, CallType call){
		
		if (opened)
			return;
		
		this.waitingCall = call;
		this.opened = true;
		this.window.SetActive (true);
		this.msgLabel.text = text;
	}

	public void HideWindow(bool hide){
		if(hide)
			this.window.SetActive (false);
	}
	public void HideWindow(CallType call){
		
		this.opened = false;
		
		// opened is cleared for any call, but the panel hides only for the awaited one;
		// HideWindow(bool) hides the panel without clearing opened.
		if(call == waitingCall)
			this.window.SetActive (false);
	}
}
