/*
 * Serializable record of a CallType plus the omitir and recuperable flags.
 */
using UnityEngine;

[System.Serializable]
public class CallData {

	public CallType callType;
	public bool omitir;
	public bool recuperable;
}
