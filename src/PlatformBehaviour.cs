/*
 * Drives one floating platform made of blocks. Init resets it when taken from the pool,
 * UpdatePosition moves it along x in its row, and OnJump plays a dip when something lands.
 * OnExplode breaks blocks and drops the player when their block goes, and OnRemove frees the
 * pickups riding on the blocks before returning the platform to the pool. The player counts as on
 * the platform only while its current trunk is one of these blocks and it is parented.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlatformBehaviour : DynamicObstacleBehaviour
{
    public PlatformType type;
    public List<PlatformBlockBehaviour> blocks;
    public Animation anim;
    public List<string> lastJumpData;
    private float distance;
    public float baseHeight;
    public bool jumpt;
    public float onJumpAnimationOffset=0.2f;
    public bool removeWithOneHit;
    public GameObject graphics;
    public AnimationCurve onJumpEase_Press;
    public AnimationCurve onJumpEase_Release;
    private float startHeight;
    public bool randomRotation;
    public override void Init(int z, int id=0) // se llama cuando instancio un tronco
    {
        // Killing tweens first stops a leftover jump dip from a previous use from moving the
        // reused platform.
        transform.DOKill();
        
        base.Init(z, id);
        zPos = z;
        jumpt = false;
        // jumpt is reset so that the first player jump after each Init is reported again.
        lastJumpData = new List<string>();

        foreach (PlatformBlockBehaviour pPos in blocks)
        {
            // setear nombre y grafico
            pPos.name = "Platform Block " + id + ", block " + pPos.id;
            pPos.Activate(zPos, id);
        }
        if (graphics != null)
        {
            graphics.SetActive(true);
        }
        if (type == PlatformType.Vehicle)
        {
            TrunksRow trunkRow = (TrunksRow)TerrainGenerator.instance.RowInZ(z);
            DynamicStuffGenerator dynGenerator = trunkRow.controller;
            // A vehicle faces 0 degrees when its row moves with positive speed and 180 otherwise.
            float rot = dynGenerator.speed > 0 ? 0 : 180;
            transform.eulerAngles = new Vector3(0, rot, 0);
        }
        else
        {
            if (randomRotation && blocks.Count == 1)
            {
                // A single-block platform with randomRotation turns only its mesh, by 90, -90 or 0
                // degrees.
                int[] rots = new int[] { 90, -90, 0 };
                blocks[0].meshRenderer.transform.eulerAngles = new Vector3(0, rots[UnityEngine.Random.Range(0, rots.Length)], 0);
            }
        }        
        startHeight = 0;
        // Height and x start at 0, and UpdatePosition later sets x and z.
        transform.position = new Vector3(0, startHeight, 0);
    }
    public override void UpdatePosition(float posX)
    {
        Vector3 oPos = transform.position;
        oPos.x = posX;
        oPos.z = zPos;
        transform.position = oPos;
    }
    public override void OnRemove()
    {
        // Logs when a player is still inside the platform as it is removed.
        if (GetComponentInChildren<CrossyController>())
        {
            Debug.Log("Tronco " + id + " se va a desactivar con el jugador " + GetComponentInChildren<CrossyController>().name + " dentro");
        }
        foreach (PlatformBlockBehaviour block in blocks)
        {
            if (block.pickup != null)
            {
                // Only active pickups are recycled, but every pickup is unparented and cleared
                // from its block.
                if (block.pickup.gameObject.activeSelf)
                {
                    block.pickup.GetComponent<PoolItem>().Recycle();
                }
                block.pickup.transform.parent = null;
                block.pickup = null;
            }
        }
        FenberioPool.instance.Recycle(GetComponent<PoolData>());
    }

    public void OnJump(bool isPlayer=true)
    {
        // DOKill lets repeated jumps restart the dip instead of stacking tweens.
        transform.DOKill();
        lastJumpData.Clear();
        // The platform presses down by onJumpAnimationOffset for 0.25 s, and then the delayed
        // tween raises it back over 0.15 s. Example: an offset of 0.2 from start height 0 dips to
        // -0.2.
        transform.DOMoveY(startHeight-onJumpAnimationOffset, 0.25f).SetEase(onJumpEase_Press);
        transform.DOMoveY(startHeight, 0.15f).SetEase(onJumpEase_Release).SetDelay(0.25f);
        if (!jumpt && isPlayer)
        {
            jumpt = true;
            HistoryManager.instance.OnJumpToNewPlatform();
        }
    }

    public void OnExplode(int x)
    {
        foreach (PlatformBlockBehaviour b in blocks)
        {
            // Only enabled blocks at that index break, and a player who is already dead is not
            // dropped again.
            if (b.blockIndex == x && b.enabled)
            {
                b.enabled = false;
                if (b.meshRenderer)
                {
                    b.meshRenderer.enabled = false;
                }
                if (PlayersManager.instance.player.currentTrunk == b && PlayersManager.instance.player.mState != CrossyController.CrossyControllerState.Dead)
                {
                    PlayersManager.instance.player.OnFallWater();
                }
            }
        }
        if (blocks.Exists(b => !b.enabled))
        {
            bool isAfterFuk = true;
            // Without shared graphics, the rest of the platform breaks only in two cases. Either
            // the lone broken block of a three-block platform has id 1, or every block is broken.
            // Example: three blocks with id 0 broken keep the other two, while id 1 broken
            // disables all of them.
            if(graphics == null)
            {
                isAfterFuk = false;
                int invalidBlocks = blocks.Count(b => !b.enabled);
                if (invalidBlocks == 1 && blocks.Count == 3)
                {
                    isAfterFuk = blocks.Find(b => !b.enabled).id == 1;
                }
                else if (blocks.Count == invalidBlocks)
                {
                    isAfterFuk = true;
                }
                if (isAfterFuk)
                {
                    foreach (PlatformBlockBehaviour b in blocks)
                    {
                        if (b.enabled)
                        {
                            b.enabled = false;
                            if (b.meshRenderer)
                            {
                                b.meshRenderer.enabled = false;
                            }
                            if (PlayersManager.instance.player.currentTrunk == b && PlayersManager.instance.player.mState != CrossyController.CrossyControllerState.Dead)
                            {
                                PlayersManager.instance.player.OnFallWater();
                            }
                        }
                    }
                }
            }
            else
            {
                // With shared graphics any single hit hides the whole platform, disables all its
                // blocks and drops the player.
                graphics.SetActive(false);
                foreach (PlatformBlockBehaviour b in blocks)
                {
                    b.enabled = false;
                    if (PlayersManager.instance.player.currentTrunk == b && PlayersManager.instance.player.mState != CrossyController.CrossyControllerState.Dead)
                    {
                        PlayersManager.instance.player.OnFallWater();
                    }
                }
            }
            if (isAfterFuk)
            {
                string particleString = ((WaterRowData)TerrainGenerator.instance.currentWorld.GetRowOfType(TerrainRowType.WATER)).onExplodePlatformParticles;
                if (!string.IsNullOrEmpty(particleString))
                {
                }
            }
        }
    }
    public void UpdateDistanceFromPlayer(float x, int index, float speed, CrossyBehaviour player)
    {
        foreach (PlatformBlockBehaviour b in blocks)
        {
            // Broken blocks are skipped.
            if (b.enabled)
            {
                b.UpdateDistanceFromPlayer(x, index, speed);
            }
        }
    }

    public override bool IsPlayerInPlatform(CrossyController p)
    {
        if (p.currentTrunk != null)
        {
            bool ret = blocks.Exists(b => b == p.currentTrunk);
            // A current trunk without a parent is logged as an error and reported as not on the
            // platform.
            if (ret && p.transform.parent == null)
            {
                Debug.LogError("El player " + p.name + " tiene current trunk, pero no está emparentado!!");
                return false;
            }
            return ret;
        }
        return false;
    }
}
