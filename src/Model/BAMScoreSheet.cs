namespace SelfPrintClient.Model
{
    /// <summary>
    /// Board a Match Scoresheet
    /// </summary>
    public class BAMScoreSheet
    {
        #region DB Columns

        /// <summary>
        /// indicates the RoundNO of this board.
        /// </summary>
        public int RoundNO { get; set; }

        /// <summary>
        /// indicates the SegNO of this board.
        /// </summary>
        public int SegNO { get; set; }

        /// <summary>
        /// indicates the TableNO of this board.
        /// </summary>
        public int TableNO { get; set; }

        /// <summary>
        /// indicates the BoardNO of this board.
        /// </summary>
        public int BoardNO { get; set; }

        /// <summary>
        /// indicates the VSTeamNO of this board.
        /// </summary>
        public int VSTeamNO { get; set; }

        /// <summary>
        /// indicates the VSTeamName of this board.
        /// </summary>
        public string VSTeamName { get; set; }

        /// <summary>
        /// indicates the OpenDeclarer of this board.
        /// </summary>
        public string OpenDeclarer { get; set; }

        /// <summary>
        /// indicates the OpenLeadCard of this board.
        /// </summary>
        public string OpenLeadCard { get; set; }

        /// <summary>
        /// indicates the OpenContract of this board.
        /// </summary>
        public string OpenContract { get; set; }

        /// <summary>
        /// indicates the OpenResult of this board.
        /// </summary>
        public string OpenResult { get; set; }

        /// <summary>
        /// indicates the OpenNSScore of this board.
        /// </summary>
        public int OpenNSScore { get; set; }

        /// <summary>
        /// indicates the OpenEWScore of this board.
        /// </summary>
        public int OpenEWScore { get; set; }

        /// <summary>
        /// indicates the ClosedDeclarer of this board.
        /// </summary>
        public string ClosedDeclarer { get; set; }

        /// <summary>
        /// indicates the ClosedLeadCard of this board.
        /// </summary>
        public string ClosedLeadCard { get; set; }

        /// <summary>
        /// indicates the ClosedContract of this board.
        /// </summary>
        public string ClosedContract { get; set; }

        /// <summary>
        /// indicates the ClosedResult of this board.
        /// </summary>
        public string ClosedResult { get; set; }

        /// <summary>
        /// indicates the ClosedNSScore of this board.
        /// </summary>
        public int ClosedNSScore { get; set; }

        /// <summary>
        /// indicates the ClosedEWScore of this board.
        /// </summary>
        public int ClosedEWScore { get; set; }

        /// <summary>
        /// indicates the BAMScore of this board.
        /// </summary>
        public decimal BAMScore { get; set; }
        #endregion

        /// <summary>
        /// Display-only counterparts of the DB columns above; nothing in this class fills them from
        /// those columns, so whoever builds the sheet must set both sets.
        /// </summary>
        public string BoardNOShow { get; set; }
        public string OpenResultShow { get; set; }
        /// <summary>
        /// Holds a single score per room, unlike the NS and EW pair kept in the DB columns.
        /// </summary>
        public int OpenScoreShow { get; set; }
        public string ClosedResultShow { get; set; }
        public int ClosedScoreShow { get; set; }
        /// <summary>
        /// Kept as a string so the report can show a formatted value or a blank instead of the
        /// decimal BAMScore.
        /// </summary>
        public string BAMScoreShow { get; set; }
    }
}
