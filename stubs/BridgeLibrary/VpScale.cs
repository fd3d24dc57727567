// Stand-in for the outside BridgeLibrary assembly, which no registry serves: the VP scale that
// SelfPrintClient converts IMP margins with, computed for real.
using System;
using BridgeLibrary.util;

namespace BridgeLibrary.scale
{
    /// <summary>
    /// WBF continuous 20-VP scale: for N boards and an IMP margin M, B = 15·√N, τ = (√5 − 1)/2,
    /// winner VP = min(20, 10 + 10·(1 − τ^(3M/B)) / (1 − τ³)), rounded to two decimals.
    /// </summary>
    public class VpScale
    {
        private static readonly double Tau = (Math.Sqrt(5) - 1) / 2;

        public decimal WinnerVP { get; private set; }

        public decimal LoserVP { get; private set; }

        /// <summary>
        /// imps is the winner's margin, zero or more.
        /// </summary>
        public void ConvertToVP(int boardCount, int imps)
        {
            double b = 15 * Math.Sqrt(boardCount);
            double vp = 10 + 10 * (1 - Math.Pow(Tau, 3 * imps / b)) / (1 - Math.Pow(Tau, 3));
            WinnerVP = Math.Round((decimal)Math.Min(20, vp), 2, MidpointRounding.AwayFromZero);
            LoserVP = 20 - WinnerVP;
        }
    }

    public static class SimpleVpScaleFactory
    {
        public static VpScale CreateVpScaleFactory(VPScaleType type)
        {
            return new VpScale();
        }

        /// <summary>
        /// The VP text of the scale: two decimals.
        /// </summary>
        public static string ConvertVPtoString(VPScaleType type, decimal vp)
        {
            return vp.ToString("0.00");
        }
    }
}
