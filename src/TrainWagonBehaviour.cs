/*
 * Fits a wagon to a track profile by reading its Z tilt and Y height from curves keyed by world X.
 */
using UnityEngine;

public class TrainWagonBehaviour : MonoBehaviour {

    public AnimationCurve heightCurve;
    public AnimationCurve eulerZCurve;

    public TrainWagonBehaviour() { }

    public void UpdateWagon(float x) {

        Vector3 euler = this.transform.eulerAngles;
        // The curves are sampled at the transform's current X, so a wagon at x = 3 gets tilt
        // eulerZCurve(3) and height heightCurve(3).
        euler.z = eulerZCurve.Evaluate(this.transform.position.x);

        this.transform.eulerAngles = euler;

        Vector3 pos = this.transform.position;
        pos.y = heightCurve.Evaluate(this.transform.position.x);

        this.transform.position = pos;
    }
}
