// Stand-in for the outside BridgeLibrary assembly, which no registry serves: the two types that
// SelfPrintClient names, in the namespaces its usings name.

namespace BridgeLibrary.util
{
    /// <summary>
    /// The VP scales a team table can be scored by.
    /// </summary>
    public enum VPScaleType
    {
        WBFContinuous20
    }
}

namespace BridgeLibrary.commandBean
{
    /// <summary>
    /// How a pair event is scored.
    /// </summary>
    public enum PairScoreMethodType
    {
        MatchPoint
    }
}
