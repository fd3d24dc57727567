using BridgeLibrary.commandBean;
using BridgeLibrary.scale;
using System;
using System.Collections.Generic;
using BridgeLibrary.util;
namespace SelfPrintClient.Model {
	/// <summary>
	/// 桌的信息，包括桌的所有牌局、本身是哪个桌、对手是哪队
	/// </summary>
	public class BridgeTable {

		public List<ReceiveData> OpenBoards;

		public List<ReceiveData> CloseBoards;

		#region property

		/// <summary>
		/// indicates the total IMPS of this bridgeTable
		/// </summary>
		public decimal HomeIMPs { get; set; }

		/// <summary>
		/// indicates the total IMPS of the other side.
		/// </summary>
		public decimal VisitingIMPs { get; set; }

		/// <summary>
		/// indicates the total BAM IMPs of this bridgeTable
		/// </summary>
		public decimal HomeBAMIMPs { get; set; }

		/// <summary>
		/// indicates the total BAM IMPs of the other side
		/// </summary>
		public decimal VisitingBAMIMPs { get; set; }

		/// <summary>
		/// indicates home team VPs of this bridgeTable,
		/// </summary>
		public decimal HomeVP { get; set; }

		/// <summary>
		/// indicates visiting team VPs.
		/// </summary>
		public decimal VisitingVP { get; set; }

		/// <summary>
		/// indicates hometeam total point.
		/// </summary>
		public int HomeTP { get; set; }

		/// <summary>
		/// indicates visitingteam total point.
		/// </summary>
		public int VisitingTP { get; set; }


		/// <summary>
		/// indicates the vpscaletype.
		/// </summary>
		public VPScaleType VpScale { get; set; }

		#endregion

		#region  function

		/// <summary>
		/// calculate this bridgeTable's and other side's IMPS and VP.
		/// </summary>
		/// <param name="homeAdjustIMP">this bridgeTable's adjust IMP</param>
		/// <param name="visitingAdjustIMP">other side's adjust IMP</param>
		public void SetIMPVP(decimal homeAdjustIMP, decimal visitingAdjustIMP) {
			// The board count is taken from the open boards and passed to the VP scale, because
			// the VP awarded depends on match length.
			int bCount = OpenBoards.Count;

			//初始化IMP成绩
			this.HomeIMPs = homeAdjustIMP;
			this.VisitingIMPs = visitingAdjustIMP;

			// Only open-room records carry the IMPs for the match, so only they are summed here;
			// the adjustments passed in are the starting totals.
			foreach (var board in this.OpenBoards) {
				HomeIMPs += board.HomeIMP;
				VisitingIMPs += board.VisitingIMP;
			}


			// The IMP margin is rounded half away from zero, so a margin of 2.5 becomes 3 and -2.5
			// becomes -3, before it is converted to VP.
			int iWinIMPCount = (int)Math.Round(this.HomeIMPs - this.VisitingIMPs, 0, MidpointRounding.AwayFromZero);
			BridgeLibrary.scale.VpScale vpScale = SimpleVpScaleFactory.CreateVpScaleFactory(this.VpScale);
			// The scale receives the absolute margin and the winner is decided afterwards by its
			// sign. A tie (0) goes through the home-wins branch.
			vpScale.ConvertToVP(bCount, Math.Abs(iWinIMPCount));

			if (iWinIMPCount >= 0) {
				this.HomeVP = vpScale.WinnerVP;
				this.VisitingVP = vpScale.LoserVP;
			} else {
				this.HomeVP = vpScale.LoserVP;
				this.VisitingVP = vpScale.WinnerVP;
			}
		}

		/// <summary>
		/// calculate this bridgeTable's and other side's BAM IMPS
		/// </summary>
		/// <param name="homeBAMAdj">this bridgeTable's BAM adjust IMP</param>
		/// <param name="visitingBAMAdj">other side's BAM adjust IMP.</param>
		public void SetBoardAMatchScore(decimal homeBAMAdj, decimal visitingBAMAdj) {
			//初始化BAM IMP成绩
			this.HomeBAMIMPs = homeBAMAdj;
			this.VisitingBAMIMPs = visitingBAMAdj;

			// As with IMPs, BAM figures come only from the open-room records, added on top of the
			// adjustments passed in.
			foreach (var board in OpenBoards) {
				this.HomeBAMIMPs += board.HomeBAMIMP;
				this.VisitingBAMIMPs += board.VisitingBAMIMP;
			}
		}

		/// <summary>
		/// 计算当前桌的所有TP  用于IMP/TP和BAM/TP
		/// </summary>
		public void ScoringTP() {
			//TP
			int homeScore = 0;
			int visitingScore = 0;

			// In the open room the home team sits NS, so NS scores go to home and EW scores to
			// visiting.
			foreach (var board in OpenBoards) {
				homeScore += board.NSScore;
				visitingScore += board.EWScore;
			}

			// In the closed room the seats are swapped, so EW scores are counted for home and NS
			// scores for visiting.
			foreach (var board in this.CloseBoards) {
				homeScore += board.EWScore;
				visitingScore += board.NSScore;
			}

			this.HomeTP = homeScore;
			this.VisitingTP = visitingScore;
		}

		#endregion  function  
	}
}
