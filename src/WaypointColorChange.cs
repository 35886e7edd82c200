/*
 * Swaps a waypoint's one or two renderers to materialWanted when ChangeMaterial is called, and
 * back to the original shared material on game restart. The original is taken from the first
 * renderer that is assigned in Start. With neither renderer assigned, it never subscribes to
 * restarts.
 */
using ParkingGame.Gameplay;
using UnityEngine;

public class WaypointColorChange : MonoBehaviour
{
	public Material materialWanted;

	public MeshRenderer meshRen1;
	public MeshRenderer meshRen2;

	private Material materialDefault;
	
	void OnDestroy ()
	{
		if (GameManager.Instance != null) {
			GameManager.Instance.GameRestart -= HandleGameRestart;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		if (meshRen1 != null) {
			materialDefault = meshRen1.sharedMaterial;
		} else if (meshRen2 != null) {
			materialDefault = meshRen2.sharedMaterial;
		} else {
			return;
		}

		GameManager.Instance.GameRestart += HandleGameRestart;
	}
	
	void HandleGameRestart ()
	{
		if (meshRen1 != null) {
			// Assigning sharedMaterial points both renderers at the same material asset instead of
			// a per-renderer copy.
			meshRen1.sharedMaterial = materialDefault;
		}
		if (meshRen2 != null) {
			meshRen2.sharedMaterial = materialDefault;
		}

	}
	
	public void ChangeMaterial ()
	{
		if (meshRen1 != null) {
			meshRen1.sharedMaterial = materialWanted;
		}
		if (meshRen2 != null) {
			meshRen2.sharedMaterial = materialWanted;
		}
	}
}
