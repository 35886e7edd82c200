// Stand-in for the Unity engine's enumerations (UnityEngine.NetworkReachability, Space).
namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum Space
    {
        World = 0,
        Self = 1
    }
}
