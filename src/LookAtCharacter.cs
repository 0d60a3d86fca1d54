/*
 * While canLook is set, faces one unit above the player in LateUpdate, then turns 180 degrees; it
 * skips this while the player is invisible.
 */
using UnityEngine;

public class LookAtCharacter : MonoBehaviour {

    public bool canLook;

    void LateUpdate()
    {
        if(canLook)
        {
            if(PlayersManager.instance.player.isInvisible)
            {
                return;
            }
            transform.LookAt(PlayersManager.instance.player.gameObject.transform.position + Vector3.up);
            transform.Rotate(0,180,0);
        }
    }
}
