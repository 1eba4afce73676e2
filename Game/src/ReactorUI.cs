/*
 * Lowers the production and consumption bars by how far ship power and consumption fall below
 * startPower, and shows the fast leak sprite on every leak icon whenever powerLeak exceeds
 * powerLeakNormal.
 */
using UnityEngine; 
public class ReactorUI : GameBehaviour {
    public SpriteRenderer productionBar;
    public SpriteRenderer consumptionBar;
    public SpriteRenderer[] leakIcons;
    public Sprite slowLeakSprite;
    public Sprite fastLeakSprite;
    private float barOffset;

    void Awake() {
        barOffset = -productionBar.sprite.bounds.size.y;
    }

    void FixedUpdate() {
        // Power 5 of startPower 10 lowers the bar half its height; this bar is not clamped.
        productionBar.transform.localPosition = new Vector3(0, (1f-(float)(ship.power/ship.startPower))*barOffset);
        consumptionBar.transform.localPosition = new Vector3(0, Mathf.Clamp01(1f-(float)(ship.consumption/ship.startPower))*barOffset);
        var leakSprite = ship.powerLeak <= ship.powerLeakNormal ? slowLeakSprite : fastLeakSprite;
        foreach (SpriteRenderer r in leakIcons) {
            if (r.sprite != leakSprite) r.sprite = leakSprite;
        }
    }
}
