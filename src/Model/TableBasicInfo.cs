namespace SelfPrintClient.Model
{
    /// <summary>
    /// Teams, players, adjustments, penalties and running totals of one team table.
    /// </summary>
    public class TableBasicInfo
    {
        public string SectionLetter { get; set; }

        public int HomeTeamNO { get; set; }
        public string HomeTeamName { get; set; }
        public int visitingTeamNO { get; set; }
        public string VisitingTeamName { get; set; }

        /// <summary>
        /// Players of the open room (O) and the closed room (C) by seat.
        /// </summary>
        public string ONPlayer { get; set; }
        public string OSPlayer { get; set; }
        public string OEPlayer { get; set; }
        public string OWPlayer { get; set; }
        public string CNPlayer { get; set; }
        public string CSPlayer { get; set; }
        public string CEPlayer { get; set; }
        public string CWPlayer { get; set; }

        public decimal HomeAdjustIMP { get; set; }
        public decimal VisitingAdjustIMP { get; set; }
        public decimal HomeAdjustBAM { get; set; }
        public decimal VisitingAdjustBAM { get; set; }

        /// <summary>
        /// Penalties of this table.
        /// </summary>
        public decimal HomePenaltyVP { get; set; }
        public decimal VisitingPenaltyVP { get; set; }
        public decimal HomePenaltyBAM { get; set; }
        public decimal VisitingPenaltyBAM { get; set; }

        /// <summary>
        /// Knockout totals of the earlier segments, their penalties and the carry-over.
        /// </summary>
        public decimal HomeTotalIMP { get; set; }
        public decimal VisitingTotalIMP { get; set; }
        public decimal HomeTotalPenalty { get; set; }
        public decimal VisitingTotalPenalty { get; set; }
        public decimal HomeTotalCarryOver { get; set; }
        public decimal VisitingTotalCarryOver { get; set; }
        public decimal HomeTotalBAM { get; set; }
        public decimal VisitingTotalBAM { get; set; }
        public decimal HomeTotalPenaltyBAM { get; set; }
        public decimal VisitingTotalPenaltyBAM { get; set; }
        public decimal HomeTotalCarryOverBAM { get; set; }
        public decimal VisitingTotalCarryOverBAM { get; set; }
    }
}
