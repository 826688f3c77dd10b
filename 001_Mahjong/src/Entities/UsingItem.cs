/*
 * Models one seat's hand for the current room. Concealed tiles are kept only as placeholder zeros,
 * so drawing, discarding and removing just add or drop the last entry. Melds are stored as
 * tile*100 plus a kind code and a seat, in the room's UnNUsing list for this seat. Claiming a
 * discard reads it from MjHelper and pops it from the discarder's Used list.
 */
using System;
using System.Collections.Generic;
using Google.Protobuf.Collections;
using Mahjong.StaticData;
using Mahjong.StaticHelpers;
using Proto;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;

namespace Mahjong.Entities
{
    public class UsingItem
        {
            protected readonly RepeatedField<int> _unNormalItems;

            protected RepeatedField<int> _normalItems;

            public virtual void AddGetItem(int itemRealNum)
            {
                _normalItems.Add(0);
            }

            public int RealIndex { get; }

            public virtual RepeatedField<int> NormalItems {
                get { return _normalItems; }
            }

            public RepeatedField<int> UnNormalItems {
                get { return _unNormalItems; }
            }

            public List<int> FaItems { get; }

            public bool PlayWaitting
            {
                get
                {
                    var players = CurRoom.Instance.SelfRoomData.RoomData.CurPlayer;
                    return players.Count == 1 && players[ 0 ] == RealIndex;
                }
            }

            /// <summary>
            /// True when LastIndexOfEx returns a position above zero, so a match only at the first
            /// position of CurPlayer does not count.
            /// </summary>
            public bool PenGangWaitting =>
                CurRoom.Instance.SelfRoomData.RoomData.CurPlayer.LastIndexOfEx( RealIndex ) > 0;

            public virtual void PlayItem( int index )
            {
                _normalItems.RemoveLastEx();
            }

            /// <summary>
            /// Records a 99 marker and removes one hand placeholder; realItem itself is not stored.
            /// </summary>
            public void FaOneFa( int realItem )
            {
                FaItems.Add( 99 );
                NormalsRemoveOne( 99 );
            }

            /// <summary>
            /// The base version ignores the tile number and drops the last placeholder.
            /// </summary>
            public virtual void NormalsRemoveOne( int itemShowNum ) { _normalItems.RemoveLastEx(); }

            protected void UnNormalsAddOne( int realUnNormalNum ) { _unNormalItems.Add( realUnNormalNum ); }

            protected void UnNormalsChangePenToGang( int itemRealNum, out int existPenIndex )
            {
                // Finds the pung by tile number alone, since 1542 / 100 gives 15. The rewritten
                // entry uses this seat's RealIndex, so for seat 1 it becomes 1531.
                existPenIndex = _unNormalItems.IndexOfEx( s => s / 100 == itemRealNum );
                _unNormalItems[ existPenIndex ] = itemRealNum * 100 + 30 + RealIndex;
            }

            public virtual void PenItem()
            {
                int itemRealNum = MjHelper.LastPlayedItemShowNum.ToRealNum();
                var index = MjHelper.ConvertUserToReal( MjHelper.LastPlayedUserShowIndex );
                // Pung code example: tile 15 claimed from seat 2 gives 15*100 + 40 + 2 = 1542.
                int unNormalNum = itemRealNum * 100 + 40 + index;
                UnNormalsAddOne( unNormalNum );
                for ( int i = 0; i < 2; i++ ) { NormalsRemoveOne( MjHelper.LastPlayedItemShowNum ); }

                // Pops the claimed tile off the end of the discarder's Used list, so it no longer
                // shows as a discard.
                CurRoom.Instance.SelfRoomData.RoomData.Used[ index ].Sint32.RemoveLastEx();
            }

            public virtual void GanItem( Proto_GangType gangType, int itemRealNum, out int existPenIndex )
            {
                existPenIndex = -1;
                int itemShowNum = itemRealNum.ToShowNum();
                switch ( gangType )
                {
                    case Proto_GangType.AnGang://暗杠。

                        for ( int i = 0; i < 4; i++ ) NormalsRemoveOne( itemShowNum );

                        // Concealed kong: all four tiles come from the hand and the code has no
                        // seat digit, so tile 15 gives 1520.
                        UnNormalsAddOne( itemRealNum * 100 + 20 );
                        break;
                    case Proto_GangType.GangSelf://补杠。

                        // One hand tile joins the existing pung, whose entry is rewritten in
                        // place.
                        NormalsRemoveOne( itemShowNum );

                        UnNormalsChangePenToGang( itemRealNum, out existPenIndex );
                        break;
                    case Proto_GangType.GangOther://直杠

                        int itemRealNumb = MjHelper.LastPlayedItemShowNum.ToRealNum();
                        int index = MjHelper.ConvertUserToReal( MjHelper.LastPlayedUserShowIndex );
                        // Exposed kong: three tiles from the hand plus the discard, coded with the
                        // discarder's seat, so tile 15 from seat 2 gives 1532.
                        int unNormalNum = itemRealNumb * 100 + 30 + index;
                        UnNormalsAddOne( unNormalNum );
                        for ( int i = 0; i < 3; i++ ) { NormalsRemoveOne( MjHelper.LastPlayedItemShowNum ); }

                        CurRoom.Instance.SelfRoomData.RoomData.Used[ index ].Sint32.RemoveLastEx();
                        break;
                    default: throw new ArgumentOutOfRangeException( nameof(gangType), gangType, null );
                }
            }

            /// <summary>
            /// 理牌的时候不需要修改配置默认值
            /// </summary>
            public UsingItem( int realIndex, bool setDefaultNormal = true )
            {
                RealIndex = realIndex;
                _unNormalItems = CurRoom.Instance.SelfRoomData.RoomData.UnNUsing[ realIndex ].Sint32;
                int facount = CurRoom.Instance.SelfRoomData.RoomData.FaCount[ realIndex ];
                FaItems = new List<int>();
                for ( int i = 0; i < facount; i++ )
                {
                    FaItems.Add( 99 );
                }

                // With setDefaultNormal false, _normalItems stays null and must be assigned before
                // any hand method runs.
                if ( !setDefaultNormal ) return;

                _normalItems = new RepeatedField<int>();
                // Each meld takes three tiles from the 13-tile hand, and the seat due to play
                // holds one extra. Two melds give 7 placeholders, or 8 when PlayWaitting.
                int emptyCount = 13 - _unNormalItems.Count * 3;
                if ( PlayWaitting ) emptyCount++;
                for ( int i = 0; i < emptyCount; i++ ) { _normalItems.Add( 0 ); }
            }
        }
}
