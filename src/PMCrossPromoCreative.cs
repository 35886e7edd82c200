/*
 * Holds one promoted image: the owning application, its selection weight, its full URL and its
 * layout type, plus an Id that is assigned after construction. The int overloads cast to
 * PMCrossPromoCreativeType, and every constructor leads into the last one.
 */
using System;
using UnityEngine;

public class PMCrossPromoCreative
{
	protected string id;
	protected PMCrossPromoApplication app;
	/// <summary>
	/// A 0..1 fraction when built by the campaign parser; GetCreative, GetBanner and GetScreenAd
	/// add these up against a random draw and fall back to the first item when a list's total is
	/// below the draw.
	/// </summary>
	protected float percentageChance;
	protected string link;
	protected PMCrossPromoCreativeType type;

	public PMCrossPromoCreative (PMCrossPromoApplication app, float percentageChance, string link, int type)
		: this (app, percentageChance, link, (PMCrossPromoCreativeType)type, null)
	{
	}
	
	public PMCrossPromoCreative (PMCrossPromoApplication app, float percentageChance, string link, PMCrossPromoCreativeType type)
		: this (app, percentageChance, link, type, null)
	{
	}

	public PMCrossPromoCreative (PMCrossPromoApplication app, float percentageChance, string link, int type, object additionalData)
		: this (app, percentageChance, link, (PMCrossPromoCreativeType)type, additionalData)
	{
	}
		
	public PMCrossPromoCreative (PMCrossPromoApplication app, float percentageChance, string link, PMCrossPromoCreativeType type, object additionalData)
	{
		this.app = app;
		this.percentageChance = percentageChance;
		this.link = link;
		this.type = type;
	}
	
	public string Id {
		get {
			return this.id;
		}
		set {
			this.id = value;
		}
	}

	public PMCrossPromoApplication App {
		get {
			return this.app;
		}
		set {
			this.app = value;
		}
	}

	public float PercentageChance {
		get {
			return this.percentageChance;
		}
		set {
			this.percentageChance = value;
		}
	}

	public string Link {
		get {
			return this.link;
		}
		set {
			this.link = value;
		}
	}
	
	public PMCrossPromoCreativeType Type {
		get {
			return this.type;
		}
		set {
			this.type = value;
		}
	}
}
