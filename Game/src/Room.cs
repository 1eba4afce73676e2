/*
 * Adds each room to the rooms list while it exists, toggles its on state with a left click and its
 * lit state with any other button, and keeps the lit and unlit variant objects matching lit. Ship
 * adds each on room's consumption and a light cost for each lit room.
 */
using JamSuite;
using UnityEngine; 
using UnityEngine.EventSystems;

public class Room : GameBehaviour, IPointerClickHandler {
    [Header("Readouts")]
    public bool on;
    public bool lit;

    [Header("Settings")]
    public double consumption = 2;
    public float minX = -1.8f;
    public float maxX = 1.8f;

    public GameObject litVariant;
    public GameObject unlitVariant;

    public float doorX = 1.45f;

    protected virtual void Awake() {
        rooms.Add(this);
    }
    protected virtual void OnDestroy() {
        rooms.SwapRemove(this);
    }

    protected virtual void FixedUpdate() {
        if (litVariant.activeSelf != lit) {
            litVariant.SetActive(lit);
            unlitVariant.SetActive(!lit);
        }
    }

    public void OnPointerClick(PointerEventData e) {
        if (e.button == PointerEventData.InputButton.Left) {
            on = !on;
        } else {
            lit = !lit;
        }
    }
    /// <summary>
    /// Floor positions are x coordinates in the room's local space; these methods convert them to
    /// and from world points at local y 0.
    /// </summary>
    public float WorldToFloorPoint(Vector3 p) {
        return transform.InverseTransformPoint(p).x;
    }
    public Vector3 FloorToWorldPoint(float x) {
        return transform.TransformPoint(new Vector3(x, 0));
    }
    public Vector3 GetDoorWorldPoint() {
        return FloorToWorldPoint(doorX);
    }
    public float GetRandomFloorPoint() {
        return UnityEngine.Random.Range(minX, maxX);
    }

    public virtual double CalculateNeed(Crewman man) {
        return 0;
    }
}
