/*
 * Tints every SpriteRenderer on this object and its children white while the target room is on and
 * offTint while it is off; subclasses choose the room through GetTargetRoom.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class RoomUI : GameBehaviour {
    public Color offTint = new Color32(200, 200, 200, 128);
    protected List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
    /// <summary>
    /// Holds the last applied state, so FixedUpdate only repaints the sprites when room.on changes.
    /// </summary>
    protected bool on;
    protected abstract Room GetTargetRoom();

    protected virtual void Awake() {
        GetComponentsInChildren(spriteRenderers);
    }

    protected virtual void Start() {
        ToggleTint(on = GetTargetRoom().on);
    }

    protected virtual void FixedUpdate() {
        var room = GetTargetRoom();
        if (on != room.on) {
            ToggleTint(on = room.on);
        }
    }

    protected void ToggleTint(bool on) {
        var c = on ? Color.white : offTint;
        foreach(var r in spriteRenderers) {
            r.color = c;
        }
    }
}
