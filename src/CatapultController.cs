/*
 * Runs a catapult placed on a block. UseCatapult records the player, lets it react, plays the
 * launch animation and sound, and holds the camera for the local player. OnFinish needs
 * currentPlayer from that call; it releases the camera, unparents the player and starts the
 * player's drop toward the block that the player's power finds forward of its position. A sword or
 * shot hit recycles the hitting object's pooled parent, spawns an explosion and removes the
 * catapult from its block.
 */
using UnityEngine;

public class CatapultController : MonoBehaviour {

    public Transform skinRoot;
    public Animation anim;

    public BlockInfo block;    

    public CrossyController currentPlayer;

    public void InitializeCatapult(BlockInfo b)
    {
        block = b;        
    }

    public void UseCatapult(CrossyController player)
    {
        currentPlayer = player;
        player.OnUseCatapult(this);

        anim.Play();

        AudioManager.instance.PlayClip("ambient", "catapult");

        if (PlayersManager.instance.player == player)
        {
            CameraMovement.instance.stop = true;
        }
    }

    public void OnFinish()
    {
        if (PlayersManager.instance.player == currentPlayer)
        {
            CameraMovement.instance.stop = false;
        }

        currentPlayer.transform.parent = null;

        currentPlayer.catapultFiring = true;
        // Called for its side effect: it sets lastTargetBlock, which the next line reads.
        SpecialHabilitiesManager.instance.GetPower(currentPlayer).GetAvailableBlockInForward(currentPlayer.currentBlockInfo, 15);
        currentPlayer.StartCoroutine("OnCatapultDrop", SpecialHabilitiesManager.instance.GetPower(currentPlayer).lastTargetBlock);
        currentPlayer = null;
    }

    public void Recycle()
    {
        if (block != null)
        {
            block.mBlock.catapult = null;
        }
        
        transform.parent=null;
        GetComponent<PoolItem>().Recycle();
    }

    void OnTriggerEnter(Collider col)
    {
        // Hits are ignored while the local player is on a catapult.
        if(PlayersManager.instance.player.onCatapult)   
            return;

        if (col.tag == "espada" || col.tag == "shoot" || col.tag == "EnemieShoot")
        {
            if (col.transform.parent != null && col.transform.parent.GetComponent<PoolItem>())
                col.transform.parent.GetComponent<PoolItem>().Recycle();

            AudioManager.instance.PlayClip("Characters", "destroyObstacle");
            var g = PoolManager.Spawn("miniExplosion");
            g.trans.position = transform.position + Vector3.up * 1f;

            if (block.mBlock != null)
            {
                block.mBlock.RemoveCatapult(false);
            }
        }
    }
}
