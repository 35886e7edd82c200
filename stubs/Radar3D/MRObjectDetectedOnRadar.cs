// Stand-in for the 3D radar asset's marker component: it marks an object for the radar and holds the values the game sets on it.
using UnityEngine;

public enum Radar3DObjectType
{
    TARGET
}

public class MRObjectDetectedOnRadar : MonoBehaviour
{
    public Radar3DObjectType objectType;
    public bool alwaysShowOnRadar;
    public bool updateRadarPosition;
}
