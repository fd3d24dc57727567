using System;
using System.Collections.Generic;

namespace SelfPrintClient.Model
{
    /// <summary>
    /// One score sheet due to an entry, as the server lists it.
    /// </summary>
    public class ScoreSheetParam
    {
        public int SectionID { get; set; }

        public string SectionName { get; set; }

        public SectionFormatType SectionFormat { get; set; }

        public TeamScoreMethodType TeamScoreMethod { get; set; }

        public int RoundNO { get; set; }

        public int SegNO { get; set; }

        public int TableNO { get; set; }

        /// <summary>
        /// The team number, or the pair number of a pair sheet.
        /// </summary>
        public int TeamNO { get; set; }

        public string TeamName { get; set; }

        public bool IsHomeTeam { get; set; }

        public bool HiddenRound { get; set; }

        /// <summary>
        /// The rounds, or the segments of a knockout, that a pair or board-a-match sheet covers.
        /// </summary>
        public List<int> PairPrintRounds { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }
    }
}
