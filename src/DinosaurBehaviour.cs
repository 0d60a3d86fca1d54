/*
 * Stampede variant with two particle systems and a local-rotation setter.
 */
using UnityEngine;

public class DinosaurBehaviour : StampedeBehaviour {

    public ParticleSystem ps1, ps2;

    public void SetEuler(Vector3 euler)
    {
        transform.localEulerAngles = euler;
    }
}
