using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using AlreVan.BoardGames.BoardGameCommon.AI;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.Hive.AI
{
	/// <summary>
	/// A search node that also tracks how often each board position has occurred, for repetition
	/// handling.
	/// </summary>
	public class HiveGameTreeNode : GameTreeNode<HiveGameTreeNode, HivePlayerArmyType, HiveBoard, HivePlayerData>
	{
		/// <summary>
		/// Maps board positions to number of repetitions.
		/// </summary>
		public Dictionary<int, int> PositionHistory;

		/// <summary>
		/// The number of times that this board position has been repeated anywhere in the game.
		/// </summary>
		public int NumRepeatedPositions { get; set; }


		/// <summary>
		/// This constructor only exists to satisfy the Factory class.  SET THE BOARD and ACTIVE PLAYER after instantiation!
		/// </summary>
		[Obsolete]
		public HiveGameTreeNode()
		{
			this.PositionHistory = new Dictionary<int,int>();
			this.NumRepeatedPositions = 0;
		}

		public override void Initialize( Object A, Object B )
		{
			base.Initialize(A, B);

			// A reused node must not keep the history of its previous use.
			this.PositionHistory.Clear();
			this.NumRepeatedPositions = 0;
		}

		public override void CopyTo( HiveGameTreeNode Dest )
		{
			base.CopyTo(Dest);

			// The history is copied so positions recorded on the copy do not alter this node's
			// history.
			Dest.PositionHistory = new Dictionary<int, int>(this.PositionHistory);
			Dest.NumRepeatedPositions = this.NumRepeatedPositions;
		}

		public override void SwitchActivePlayer()
		{
			base.SwitchActivePlayer();

			// set NumRepeatedPositions: hash the current position and record it in the history

			// calculate the board-position hash!
			BList<char> hashBoard = Factory<BList<char>>.Create(100);
			HiveGameData.GetBoardPositionHashBoard(this.Board, hashBoard);
			// Hashes are keys in PositionHistory, so different boards with equal hashes count as
			// repeats of each other.
			int hashKey = GetHashCodeOfHashBoard(hashBoard);
			hashBoard.Dispose();

			this.NumRepeatedPositions = HiveGameData.StorePositionHashInHistoryAndGetNumRepeats(hashKey, this.PositionHistory);
		}

		/// <summary>
		/// Seeds with the first char, then computes hash * 17 + c, wrapping on overflow. For chars
		/// 65 and 66 the result is 65 * 17 + 66 = 1171. An empty list gives 0.
		/// </summary>
		public static int GetHashCodeOfHashBoard( BList<char> hashBoard )
		{
			int hash = 0;
			for (int i = 0; i < hashBoard.Count; i++)
			{
				if (i == 0)
				{
					hash = hashBoard[i];
				}
				else
				{
					hash = (hash * 17) + hashBoard[i];
				}
			}
			return hash;
		}
	}


}
