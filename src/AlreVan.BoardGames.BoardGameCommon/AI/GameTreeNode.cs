using System;
using AlreVan.GameCommon;
using System.Collections.Generic;


namespace AlreVan.BoardGames.BoardGameCommon.AI {
    /// <summary>
    /// This class complies with strategy for AI computer players. The AI will recursively search a gametree based on various strategies.
    /// This class is intended to be implemented to whatever game the computer AI will be playing.
    /// The gameTreeNode should be used to describe all the parameters about the state of the board and the board grid, the player data.
    /// NOTE: does not have to make a copy of the playerData.
    /// GameTreeNodes should be created via the GameTreeSolver, and so a factory-style circumvent-constructor method calling is required.
    /// </summary>
    public class GameTreeNode<GTN, T, BT, BGPD> :
        IFactoryCreatable<GTN>, IDisposable
        where GTN: GameTreeNode<GTN, T, BT, BGPD>, new()
        where T: PlayerArmyType
        where BT: IBoard, IBoard<BT>, IFactoryCreatable<BT>, new()
        where BGPD: BoardGamePlayerData<BGPD, T>, IFactoryCreatable<BGPD>, new() {

        /// <summary>
        /// Playerdata, ensure this is done via Factory(), rather than assigning ->Create(,), which would recursively have them both point to the same
        /// child GameTreeNodes.
        /// </summary>
        public AlreVan.GameCommon.IReadOnlyList<BGPD>  PlayerDatas {
            get { return _playerDatas; }
        } BList<BGPD> _playerDatas  = Factory<BList<BGPD>>.Create(2);
        public BT Board { get; set; }
        [Obsolete] public GameTreeNode() {}

        /// <summary>
        /// Use the static Copy method instead unless you're sure about what you're doing.
        /// </summary>
        public GTN Copy() {
            return Factory<GTN>.Copy( this as GTN );
        }

        /// <summary>
        /// returns the player data for the player with moves set to 0., i.e. is supposedly playing this node.
        /// </summary>
        /// <returns>The player.</returns>
        public PlayerData<BGPD,T> GetActivePlayer () {
            // Falls back to the first entry when no player has IsMyTurn set.
            PlayerData<BGPD, T> active = PlayerDatas[0];
            for (int i = 0; i < PlayerDatas.Count; i++) {
                PlayerData<BGPD, T> playerData = PlayerDatas[ i ];
                if( playerData.IsMyTurn ) {
                    active  = playerData;
                    break;
                }
            }
            return active;
        }

        /// <summary>
        /// Game tree playerData inactive player (not the one whose turn it is).
        /// </summary>
        public BGPD GetInactivePlayer() {
            // Falls back to the first entry when every player has IsMyTurn set.
            BGPD playerData = PlayerDatas[0];
            for (int i = 0; i < PlayerDatas.Count; i++) {
                BGPD candidate  = PlayerDatas[ i ];
                if( candidate.IsMyTurn == false ) {
                    playerData  = candidate;
                    break;
                }
            }
            return playerData;
        }

        /// <summary>
        /// Inverts every player's IsMyTurn. With two players and exactly one of them active, this
        /// hands the turn to the other player.
        /// </summary>
        public virtual void SwitchActivePlayer() {
            for (int i = 0; i < PlayerDatas.Count; i++) {
                BGPD playerData = PlayerDatas[i];
                    playerData.IsMyTurn = ! playerData.IsMyTurn;
            }
        }

        public override string ToString() {
            string str  = "GameTreeNode<" + typeof(T).ToString() + ">{";
                   str +=  Board.ToString();

                   str +=   " PlayerDatas{";
                        for (int i = 0; i < PlayerDatas.Count; i++) {
                            BGPD    data    = PlayerDatas[ i ];
                            str +=    data.ToString() + ", ";
                        }
                   str +=   "} ";

                   str +=  "}";

            return str;
        }

        /// <summary>
        /// The board and each player data are copied rather than shared, so changes made through
        /// Dest never reach this node. Dest's list is cleared first so that a pooled node keeps
        /// none of its earlier entries.
        /// </summary>
        public virtual void CopyTo(GTN Dest) {
            Dest.Board      = Board.Copy();
            Dest._playerDatas.Clear();

            for (int i = 0; i < PlayerDatas.Count; i++) {
                BGPD    playerData      = PlayerDatas[i];
                Dest._playerDatas.Add( Factory<BGPD>.Copy(playerData) );
            }
        }

        /// <summary>
        /// Gives the board and the player datas of this node back to their pools, then the node itself.
        /// </summary>
        public virtual void Dispose() {
            // Board is reset to default so a later Dispose does not dispose the same board a
            // second time.
            if( Board != null ) {
                Board.Dispose();
                Board   = default(BT);
            }
            for (int i = 0; i < _playerDatas.Count; i++) {
                _playerDatas[i].Dispose();
            }
            _playerDatas.Clear();
            // The node goes back to its pool last, after its contents have been handed back. It
            // must not be used after this call.
            Factory<GTN>.Release( this as GTN );
        }

        #region IInitializeable
        /// <summary>
        /// The other overloads throw, so a node can only be set up from a board plus a collection
        /// of player datas.
        /// </summary>
        public void Initialize() { throw new NotSupportedException(); }
        public void Initialize(bool Setting) { throw new NotSupportedException(); }
        public void Initialize(int Capacity) { throw new NotSupportedException(); }
        public void Initialize(object A) { throw new NotSupportedException(); }
        public virtual void Initialize(object A, object B) {
            // A is taken as the board and B as the player datas. Argument combinations that match
            // none of the listed types leave the node unchanged.
            if( A is BT && B is BGPD[] || B is IList<BGPD> || B is AlreVan.GameCommon.IReadOnlyList<BGPD> || B is IEnumerable<BGPD> ) {
                Board       = (BT) A;
                _playerDatas.Initialize( B );
            }
        }
        #endregion
    }
}
