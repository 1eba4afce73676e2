/*
 * Sets ship.throttle from the scroll wheel or by dragging or clicking the crank, and turns the
 * handle from stopAngle at throttle 0 to fullAngle at throttle 1. Drag input is snapped to
 * multiples of 1/steps.
 */
using JamSuite;
using UnityEngine;
using UnityEngine.EventSystems;

public class ThrottleCrankUI : GameBehaviour, IInitializePotentialDragHandler, IDragHandler, IPointerClickHandler {
    public SpriteRenderer handle;
    public float stopAngle = 150f;
    public float fullAngle = 30f;
    public int steps = 4;

    Plane plane;
    bool hovered;

    void Start() {
        DisplayThrottle((float)ship.throttle);
    }

    void Update() {
        // Each wheel notch changes throttle by 1/steps, clamped to 0..1.
        ship.throttle = Mathd.Clamp01(ship.throttle + Input.mouseScrollDelta.y / steps);
        DisplayThrottle((float)ship.throttle);
    }

    void DisplayThrottle(float throttle) {
        handle.transform.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(stopAngle, fullAngle, throttle));
    }

    public void OnInitializePotentialDrag(PointerEventData e) {
        if (e.button != PointerEventData.InputButton.Left) return;
        e.useDragThreshold = false;
        // Pointer down sets the plane the pointer ray is cast onto; a click reuses OnDrag with
        // that plane.
        plane = new Plane(Vector3.back, transform.position);
    }

    public void OnDrag(PointerEventData e) {
        if (e.button != PointerEventData.InputButton.Left) return;
        var ray = e.pressEventCamera.ScreenPointToRay(e.position);
        float dist;
        plane.Raycast(ray, out dist);
        var localPoint = transform.InverseTransformPoint(ray.GetPoint(dist));
        var theta = Mathf.Atan2(localPoint.y, localPoint.x) * Mathf.Rad2Deg;
        if (theta < fullAngle || theta > stopAngle) return;
        // Example: theta 90 between 150 and 30 gives 0.5, times steps 4 rounds to 2, so throttle
        // 0.5.
        var throttle = Mathf.Round(Mathf.InverseLerp(stopAngle, fullAngle, theta)*steps)/steps;
        ship.throttle = throttle;
        DisplayThrottle(throttle);
    }

    public void OnPointerClick(PointerEventData e) {
        OnDrag(e);
    }
}
