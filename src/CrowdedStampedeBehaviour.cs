using UnityEngine;

/// <summary>
/// No es una estampida de ciudad, es una posada de tren llena de gente
/// </summary>
public class CrowdedStampedeBehaviour : StampedeBehaviour {

    public ParticleSystem ps1, ps2;

	public void SetEuler(Vector3 euler)
    {
        transform.localEulerAngles = euler;
    }

}
