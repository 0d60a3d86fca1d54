/*
 * Binds a skin's special power to its character and registers it with SpecialHabilitiesManager.
 * Each Enable method hands its component the CrossyController found on this object's parent and
 * calls OnInitCharacter. It then registers the component as the local player's power, or as the
 * opponent's when isPlayer is false. PreparePower chooses one of the four components from the
 * MarketItemInfo's powerType. A powerType matching none of the four enables nothing.
 */
using UnityEngine;


public class EditedSkinPowersController : MonoBehaviour
{
    public InvisibleComponent invisible;
    public shootComponent shoot;
    public FlyComponent fly;
    public BreakComponent destroy;

    public void EnableInvisible(bool isPlayer = true)
    {
        // The CrossyController is read from the parent, so this object is expected to sit directly
        // under the character. SetPlayer runs before OnInitCharacter here and in the other three
        // Enable methods.
        invisible.SetPlayer(transform.parent.GetComponent<CrossyController>());
        invisible.OnInitCharacter();
        if (isPlayer)
        {
            SpecialHabilitiesManager.instance.OnPlayWithPower(invisible);
        }
        else
        {
            SpecialHabilitiesManager.instance.OnPlayWithPowerOpponent(invisible);
        }
    }
    
    public void EnableShoot(bool isPlayer = true)
    {
        shoot.SetPlayer(transform.parent.GetComponent<CrossyController>());
        shoot.OnInitCharacter();

        if (isPlayer)
        {  SpecialHabilitiesManager.instance.OnPlayWithPower(shoot); }
        else
        { SpecialHabilitiesManager.instance.OnPlayWithPowerOpponent(shoot); }
    }

    public void EnableFly(bool isPlayer = true)
    {
        fly.SetPlayer(transform.parent.GetComponent<CrossyController>());
        fly.OnInitCharacter();
        if (isPlayer)
        {
            SpecialHabilitiesManager.instance.OnPlayWithPower(fly);
        }
        else
        {
            SpecialHabilitiesManager.instance.OnPlayWithPowerOpponent(fly);
        }
    }

    public void EnableDestroy(bool isPlayer = true)
    {
        destroy.SetPlayer(transform.parent.GetComponent<CrossyController>());
        destroy.OnInitCharacter();
        if (isPlayer)
        {
            SpecialHabilitiesManager.instance.OnPlayWithPower(destroy);
        }
        else
        {
            SpecialHabilitiesManager.instance.OnPlayWithPowerOpponent(destroy);
        }
    }

    /// <summary>
    /// The checks run in the order Invisible, Disparo, Volar, Romper, so one item enables at most
    /// one power; isPlayer is passed through unchanged to choose the player or opponent
    /// registration.
    /// </summary>
    public void PreparePower(MarketItemInfo mInfo, bool isPlayer = true)
    {
        if (mInfo.powerType == MarketController.SkinPowerType.Invisible)
        { EnableInvisible(isPlayer); }
        else if (mInfo.powerType == MarketController.SkinPowerType.Disparo)
        {
            EnableShoot(isPlayer);
        }
        else if (mInfo.powerType == MarketController.SkinPowerType.Volar)
        { EnableFly(isPlayer); }
        else if(mInfo.powerType == MarketController.SkinPowerType.Romper)
        { EnableDestroy(isPlayer); }
    }
}
