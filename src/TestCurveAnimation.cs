/*
 * Spins this object about its local z axis at 400 degrees per second, then settles it on a target
 * angle. Start runs Animate with 102. Animate builds a curve from stopCurve's first four keys and
 * spins for 1.5 s, about 600 degrees. It keeps spinning until the angle is within 5 degrees of the
 * target, then plays the curve for one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestCurveAnimation : MonoBehaviour {

    public AnimationCurve stopCurve;

    // Use this for initialization
    void Start () {
        StartCoroutine("Animate", 102);
	}
	
   
    /// <summary>
    /// Keyframe is a struct, so each copy keeps stopCurve's time and tangents while its value
    /// becomes target. stopCurve needs at least four keys.
    /// </summary>
    void CreateAnimationCurve(ref AnimationCurve curve, float target)
    {
        Keyframe first = new Keyframe();
        first = stopCurve.keys[0];
        first.value = target;

        Keyframe second = new Keyframe();
        second = stopCurve.keys[1];
        second.value = target;

        Keyframe third = new Keyframe();
        third = stopCurve.keys[2];
        third.value = target;

        Keyframe four = new Keyframe();
        four = stopCurve.keys[3];
        four.value = target;

        curve.AddKey(first);
        curve.AddKey(second);
        curve.AddKey(third);
        curve.AddKey(four);
    }

    public IEnumerator Animate(float target)
    {
        float timer = 0;

        AnimationCurve newAnim = new AnimationCurve();
        CreateAnimationCurve(ref newAnim, target);


        while (timer < 1.5f)
        {
            transform.Rotate(0, 0, Time.deltaTime * 400, Space.Self);
            timer += Time.deltaTime;
            yield return null;
        }

        while (true)
        {
            transform.Rotate(0, 0, Time.deltaTime * 400, Space.Self);
            // localEulerAngles.z stays between 0 and 360, so the window from target-5 to target+5
            // is met only for targets in that range; 102 matches between 97 and 107.
            if (transform.localEulerAngles.z > target - 5)
            {
                if (transform.localEulerAngles.z < target + 5)
                {
                    transform.localEulerAngles = new Vector3(0, 0, target);

                    timer = 0;

                    while (timer <= 1f)
                    {
                        timer += Time.deltaTime;
                        transform.localEulerAngles = new Vector3(0, 0, newAnim.Evaluate(timer));
                        yield return null;

                    }
                    transform.localEulerAngles = new Vector3(0, 0, newAnim.Evaluate(1f)); ;
                    yield break;
                }
            }
            yield return null;
        }

    }
}
