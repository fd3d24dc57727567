using System;
using System.Collections.Generic;
using System.IO;

namespace SelfPrintClient.Model
{
    /// <summary>
    /// The hand files of the boards, kept in a folder beside the exe.
    /// </summary>
    public class Hand
    {
        /// <summary>
        /// Hands already loaded, by key.
        /// </summary>
        public static Dictionary<string, Hand> LoadHands = new Dictionary<string, Hand>();

        public static string HandFileDirectory
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Hand"); }
        }
    }
}
