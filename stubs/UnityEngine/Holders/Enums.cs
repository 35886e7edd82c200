// Stand-in for the Unity engine's enumerations (UnityEngine.NetworkReachability).
namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }
}
