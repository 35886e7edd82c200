using UnityEngine;

/// <summary>
/// Marks a box round its object that the editor draws as a gizmo.
/// </summary>
public class DrawBounds : MonoBehaviour
{
    public Bounds bounds;

    public Color gizmoColorBase = Color.white;
}
