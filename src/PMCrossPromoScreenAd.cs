/*
 * Extends a creative with placement data read from screen-ad config: a position and a height as
 * fractions of the screen, and an alignment, all fixed at construction.
 */
using UnityEngine;

public class PMCrossPromoScreenAd : PMCrossPromoCreative
{
	/// <summary>
	/// A fraction of screen height, e.g. 0.2 for a configured 20.
	/// </summary>
	protected float screenAdHeight;
	protected PMCrossPromoCreativeAligment aligment;
	protected Vector2 position;

	public PMCrossPromoScreenAd (PMCrossPromoApplication app, float percentageChance, string link, PMCrossPromoCreativeType type, Vector2 position, float screenAdHeight, PMCrossPromoCreativeAligment aligment)
		: base (app, percentageChance, link, type)
	{
		this.aligment = aligment;
		this.screenAdHeight = screenAdHeight;
		this.position = position;
	}

	public float ScreenAdHeight {
		get {
			return this.screenAdHeight;
		}
	}
	
	public PMCrossPromoCreativeAligment Aligment {
		get {
			return this.aligment;
		}
	}
	
	public Vector2 Position {
		get {
			return this.position;
		}
	}
}
