/*
 * Shows ship.heat, from 0 to 1, as a lowered, gradient-coloured bar, and heatTrend as an arrow
 * whose sprite grows with its size, flipped and coloured from the gradient's hot end when heating.
 */
using System; 
using UnityEngine;

public class ThermometerUI : GameBehaviour {
    public SpriteRenderer bar;
    public SpriteRenderer trendArrow;
    public Sprite slowSprite, fastSprite, realFastSprite;
    public Gradient barGradient;
    float barOffset;

    void Awake() {
        barOffset = -bar.sprite.bounds.size.y;
    }

    void FixedUpdate() {
        bar.transform.localPosition = new Vector3(0, (1f-(float)ship.heat)*barOffset);
        bar.color = barGradient.Evaluate((float)ship.heat);
        var heatSpeed = Math.Abs(ship.heatTrend);
        // Thresholds are thirds: trend -0.5 gives fastSprite, unflipped, coloured from the
        // gradient start.
        trendArrow.sprite =  heatSpeed < 1.0/3.0 ? slowSprite :
                            (heatSpeed < 2.0/3.0 ? fastSprite : realFastSprite);
        trendArrow.flipY = ship.heatTrend > 0;
        trendArrow.color = barGradient.Evaluate(ship.heatTrend > 0 ? 1f : 0f);
    }
}
