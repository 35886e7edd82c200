using UnityEngine;

/// <summary>
/// A saved transform: position, rotation and scale. A new one is the identity transform.
/// </summary>
public class TransformValue
{
    public TransformValue() : this(Vector3.zero, Quaternion.identity, Vector3.one)
    {
    }

    public TransformValue(Vector3 position, Quaternion rotation, Vector3 scale)
    {
        Position = position;
        Rotation = rotation;
        Scale = scale;
    }

    public Vector3 Position { get; set; }

    public Quaternion Rotation { get; set; }

    public Vector3 Scale { get; set; }
}
