/*
 * A variant of the configurable break-around power that adds one effect object field.
 */
using UnityEngine;

public class RudolfComponent : BreakAroundPowerComponent
{
    public GameObject effect;
}
