/*
 * Fades its CanvasRenderer's alpha along alphaCurve, sampled at elapsed time divided by lifetime,
 * so from 0 to 1, and destroys its GameObject once lifetime has passed.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasRenderer))]
public class ReportUI : MonoBehaviour {
    public float lifetime = 5f;
    public AnimationCurve alphaCurve = AnimationCurve.EaseInOut(0f, 1f, 1f, 0f);
    CanvasRenderer ren;
    float time;

    void Awake() {
        ren = GetComponent<CanvasRenderer>();
    }

    void Update() {
        if (time <= lifetime) {
            ren.SetAlpha( alphaCurve.Evaluate(time/lifetime) );
            time += Time.deltaTime;
        } else {
            Destroy(gameObject);
        }
    }
}
