/*
 * Each class here handles one kind of server response: it casts the incoming IMessage to its
 * Proto_*Res type, updates the shared state in CurRoom.Instance or CurUser.Instance, and then
 * notifies TcpActions.Instance. HandleMsg is an IEnumerator, so any TcpActions enumerator it
 * yields is run to completion before the next step. That ordering matters. Room data and seat
 * hands are updated before the UI call, and touch is re-enabled only after the animations have
 * played. Seat-indexed collections use the server index, while most UI calls get the index
 * converted through ConvertUserToShow.
 */
using System.Collections;
using System.Collections.Generic;
using Google.Protobuf;
using Mahjong.CS_Share;
using Mahjong.CS_Share.Statics;
using Mahjong.MonoBases;
using Mahjong.Scenes;
using Mahjong.StaticData;
using Mahjong.StaticHelpers;
using Mahjong.StaticHelpers.Extensions;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using Proto.ProtoTransfers.Interfaces;

namespace Mahjong.Managers.TcpManagers
{
    /// <summary>
    /// Handles a hu that carries no Proto_HuRes payload, so AddHuRes receives null instead of a
    /// result object.
    /// </summary>
    public class CardHuManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var roomData = CurRoom.Instance.SelfRoomData;
            roomData.AddHuRes(null);
            yield return TcpActions.Instance.OnCardHu();
        }
    }

    public class GameOverManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            TcpActions.Instance.OnGameOver();
            yield break;
        }
    }

    /// <summary>
    /// Stores the result in room data before OnHu runs, so the result is already recorded when the
    /// UI reacts to the hu.
    /// </summary>
    public class HuManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var curRes = (Proto_HuRes) tcpResBase;
            var roomData = CurRoom.Instance.SelfRoomData;
            roomData.AddHuRes(curRes);
              yield return TcpActions.Instance.OnHu(curRes);
        }
    }

    /// <summary>
    /// Handles a drawn extra tile. The tile is taken with PopLastOne and animated with
    /// DealType.Last, keeping the wall model and the display on the same end.
    /// </summary>
    public class FaManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var bFa = (Proto_FaRes) tcpResBase;
            // StartDealing opens the dealing phase, and EndDealing at the end of this method
            // closes it after both animations have finished.
            CurRoom.Instance.SelfUsing.StartDealing();
            CurRoom.Instance.SelfRoomData.RoomData.PopLastOne();
            CurRoom.Instance.AllUsings[bFa.UserIndex].FaOneFa(bFa.GetItem);
            // Ghh is only replaced when the drawing seat is this client's own SelfIndex; other
            // seats' draws leave it untouched.
            if (bFa.UserIndex == CurRoom.Instance.SelfRoomData.SelfIndex)
                CurRoom.Instance.SelfRoomData.RoomData.Ghh = bFa.GHH;
            CurRoom.Instance.AllUsings[bFa.UserIndex].AddGetItem(bFa.GetItem);
             // AllUsings above is indexed by the raw server seat, while OnFa and OnDealOne get the
             // seat converted to its on-screen position.
             yield return TcpActions.Instance.OnFa(bFa.UserIndex.ConvertUserToShow(),bFa.FaIndex,bFa.InsertIndex);
           
            yield return TcpActions.Instance.OnDealOne(bFa.UserIndex.ConvertUserToShow(),bFa.GetItem.ToShowNum(), DealType.Last);
            // Touch is enabled only after OnDealOne has been yielded, and only for the local
            // player, so input stays off during the animation.
            if (bFa.UserIndex == CurRoom.Instance.SelfRoomData.SelfIndex)
                TcpActions.Instance.OnEnableTouch();
            CurRoom.Instance.SelfUsing.EndDealing();
        }
    }

    /// <summary>
    /// Applies a gang and the replacement draw that follows it. NextTimerTick is set first so the
    /// turn timer reflects the server value.
    /// </summary>
    public class GangManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var                           curRes             = (Proto_GangRes) tcpResBase;
            CurRoom.Instance.SelfRoomData.RoomData.NextTimerTick = curRes.NextTimer;
            // Only GangOther counts toward PenTimes and moves the turn to the ganging seat. Other
            // gang types keep CurPlayer and only begin dealing.
            if (curRes.GangType == Proto_GangType.GangOther)
            {
                CurRoom.Instance.SelfRoomData.RoomData.PenTimes[curRes.UserIndex]++;
                CurRoom.Instance.SelfRoomData.RoomData.CurPlayer.Clear();
                CurRoom.Instance.SelfRoomData.RoomData.CurPlayer.Add(curRes.UserIndex);
                CurRoom.Instance.SelfUsing.StartDealing();
                TcpActions.Instance.OnCurPlayerChanged();
            }
            else CurRoom.Instance.SelfUsing.StartDealing();

            // The replacement tile comes from the same end as in FaManager, matching the
            // DealType.Last animation below.
            CurRoom.Instance.SelfRoomData.RoomData.PopLastOne();
            
            // GanItem reports through removedNum how many tiles it took, and that count is passed
            // to OnGang for the animation.
            CurRoom.Instance.AllUsings[curRes.UserIndex].GanItem(curRes.GangType,curRes.GanItemNum,out var removedNum);
            
            yield return TcpActions.Instance.OnGang(curRes.UserIndex.ConvertUserToShow(),
                curRes.GanIndex,
                curRes.InsertIndex,
                curRes.GangType,
                removedNum,
                curRes.GanItemNum.ToShowNum());
            // As in FaManager, Ghh changes only for the local seat, and touch is enabled only
            // after the draw animation has been yielded.
            if (curRes.UserIndex == CurRoom.Instance.SelfRoomData.SelfIndex) CurRoom.Instance.SelfRoomData.RoomData.Ghh = curRes.GHH;
            CurRoom.Instance.AllUsings[curRes.UserIndex].AddGetItem(curRes.GetItem);
            yield return TcpActions.Instance.OnDealOne(curRes.UserIndex.ConvertUserToShow(),curRes.GetItem.ToShowNum(), DealType.Last);
            if (curRes.UserIndex == CurRoom.Instance.SelfRoomData.SelfIndex) TcpActions.Instance.OnEnableTouch();
            CurRoom.Instance.SelfUsing.EndDealing();
        }
    }

    /// <summary>
    /// Moves the turn after a pass, drawing the next tile when exactly one player is current.
    /// </summary>
    public class PassManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var res = (Proto_PassRes) tcpResBase;
            CurRoom.Instance.SelfRoomData.RoomData.NextTimerTick = res.NextTimer;
            // CurPlayer is cleared and refilled from the response, so the list always mirrors the
            // server's current players.
            CurRoom.Instance.SelfRoomData.RoomData.CurPlayer.Clear();
            CurRoom.Instance.SelfRoomData.RoomData.CurPlayer.Add(res.CurPlayer);
            CurRoom.Instance.SelfUsing.StartDealing();
            TcpActions.Instance.OnCurPlayerChanged();
            // When CurPlayer holds zero or several entries (for example two players), no tile is
            // drawn and the method ends right after the turn change.
            if (res.CurPlayer.Count != 1) yield break;

            // PopNextOne takes from the opposite end to PopLastOne, matching DealType.Next below.
            CurRoom.Instance.SelfRoomData.RoomData.PopNextOne();
            CurRoom.Instance.AllUsings[res.CurPlayer[0]].AddGetItem(res.GetItem);
            yield return TcpActions.Instance.OnDealOne(res.CurPlayer[0].ConvertUserToShow(),res.GetItem.ToShowNum(), DealType.Next);
            CurRoom.Instance.SelfUsing.EndDealing();
        }
    }

    /// <summary>
    /// Applies a pen. The pen seat becomes the only current player and its PenTimes count rises by
    /// one. No tile is drawn here.
    /// </summary>
    public class PenManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var res = (Proto_PenRes) tcpResBase;
            CurRoom.Instance.SelfRoomData.RoomData.NextTimerTick = res.NextTimer;
            CurRoom.Instance.SelfRoomData.RoomData.CurPlayer.Clear();
            CurRoom.Instance.SelfRoomData.RoomData.CurPlayer.Add(res.UserIndex);
            TcpActions.Instance.OnCurPlayerChanged();
            CurRoom.Instance.SelfRoomData.RoomData.PenTimes[res.UserIndex]++;
            CurRoom.Instance.AllUsings[res.UserIndex].PenItem();
            yield return TcpActions.Instance.OnPen(res.UserIndex.ConvertUserToShow(), res.PenIndex);
        }
    }

    /// <summary>
    /// Applies a discard and then the turn change it causes.
    /// </summary>
    public class PlayOneManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var curRes = (Proto_PlayOneRes) tcpResBase;
            CurRoom.Instance.SelfRoomData.RoomData.NextTimerTick = curRes.NextTimer;
            
            // The last played seat and tile are stored in MjHelper's static fields before the
            // animation, and the same values are then passed to OnPlayOne.
            MjHelper.LastPlayedUserShowIndex = curRes.UserIndex.ConvertUserToShow();
            MjHelper.LastPlayedItemShowNum = curRes.ItemNum.ToShowNum();
            CurRoom.Instance.AllUsings[curRes.UserIndex].PlayItem(curRes.ItemNum);
            // Each discard is appended to that seat's Used list in server seat order.
            CurRoom.Instance.SelfRoomData.RoomData.Used[curRes.UserIndex].Sint32.Add(curRes.ItemNum);
             yield return TcpActions.Instance.OnPlayOne(MjHelper.LastPlayedUserShowIndex,curRes.ItemIndex,curRes.InsertIndex,
                MjHelper.LastPlayedItemShowNum);
            // Touch returns to the local player once the discard animation has finished, before
            // the turn moves on.
            if (curRes.UserIndex == CurRoom.Instance.SelfRoomData.SelfIndex) TcpActions.Instance.OnEnableTouch();
            CurRoom.Instance.SelfRoomData.RoomData.CurPlayer.Clear();
            CurRoom.Instance.SelfRoomData.RoomData.CurPlayer.Add(curRes.CurPlayer);
            CurRoom.Instance.SelfUsing.StartDealing();
            TcpActions.Instance.OnCurPlayerChanged();
            // As in PassManager, a tile is drawn only when exactly one player is current.
            if (curRes.CurPlayer.Count != 1) yield break;
            CurRoom.Instance.SelfRoomData.RoomData.PopNextOne();
            CurRoom.Instance.AllUsings[curRes.CurPlayer[0]].AddGetItem(curRes.GetItem);
            yield return TcpActions.Instance.OnDealOne(curRes.CurPlayer[0].ConvertUserToShow(),curRes.GetItem.ToShowNum(), DealType.Next);
            CurRoom.Instance.SelfUsing.EndDealing();
        }
    }

    /// <summary>
    /// Replaces the local sign-up list with the full list sent by the server rather than merging
    /// into it.
    /// </summary>
    public class SignUpManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var res = (Proto_SignUpRes) tcpResBase;
            CurRoom.Instance.SelfRoomData.SelfSignUp.Clear();
            CurRoom.Instance.SelfRoomData.SelfSignUp.AddRange(res.SelfSignUp);
            TcpActions.Instance.OnSignUpChanged();
            yield break;
        }
    }

    /// <summary>
    /// Uses the same wholesale replacement as SignUpManager; the server list is authoritative.
    /// </summary>
    public class UnSignUpManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var res = (Proto_UnSignUpRes) tcpResBase;
            CurRoom.Instance.SelfRoomData.SelfSignUp.Clear();
            CurRoom.Instance.SelfRoomData.SelfSignUp.AddRange(res.SelfSignUp);
            TcpActions.Instance.OnSignUpChanged();
            yield break;
        }
    }

    /// <summary>
    /// Clears one seat's ready flag, indexed by the server's PlayerIndex.
    /// </summary>
    public class CancelReadyManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var res = (Proto_CancelReadyRes) tcpResBase;
            CurRoom.Instance.SelfRoomData.RoomData.ReadyPlayer[res.PlayerIndex] = false;
            TcpActions.Instance.OnReadyPlayerChanged();
            yield break;
        }
    }

    public class ReadyToStartManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            // Logs the ready flags as they were before this response is applied.
            LogEx.Instance.LogInfo("HandleMsg",CurRoom.Instance.SelfRoomData.RoomData.ReadyPlayer);
            var res = (Proto_ReadyToStartRes) tcpResBase;
            CurRoom.Instance.SelfRoomData.RoomData.ReadyPlayer[res.UserIndex] = true;
            TcpActions.Instance.OnReadyPlayerChanged();
            yield break;
        }
    }

    /// <summary>
    /// StartGame fills the room data from the response before OnStartGame is waited on.
    /// </summary>
    public class StartGameManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var res = (Proto_StartGameRes) tcpResBase;
            CurRoom.Instance.SelfRoomData.StartGame(res);
            yield return TcpActions.Instance.OnStartGame();
        }
    }
    /// <summary>
    /// Notifies the UI first, then clears the local matching groups. A warning is shown only when
    /// the response carries an ErrorId greater than zero.
    /// </summary>
    public class CancelMatchManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var res = (Proto_CancelMatchRes) tcpResBase;
            TcpActions.Instance.OnMatchCanceled();
            CurUser.Instance.SelfMatchingGroups.Clear();
            if (res.GetResInfo().ErrorId > 0)
                MsgBox.Instance.ShowWarn(
                    res
                        .GetResInfo().ErrorId.GetNameStr());
            yield break;
        }
    }
    
    /// <summary>
    /// Handles a successful match by installing the server's room data and switching to the game
    /// scene.
    /// </summary>
    public class MatchedManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var curRes = (Proto_MatchedRes) tcpResBase;
            if (curRes.SelfRoomData.RoomData.GameId==CurRoom.Instance.LastDeleteGameId)//刚才解散过的房间
            {
                MsgBox.Instance.Show(Proto_ErrorIds.LastDeleted.GetNameStr());
                yield break;
            }
            // The whole SelfRoomData is replaced, and InitUsing runs after this assignment rather
            // than before it.
            CurRoom.Instance.SelfRoomData = curRes.SelfRoomData;
            CurRoom.Instance.InitUsing();
            if (CurRoom.Instance.SelfRoomData.RoomData.IsStart && CurRoom.Instance.SelfRoomData.RoomData.HuPause)
                Tcps.Instance.SendMsg(InterfaceGene.GeneReadyToStartReq());//匹配后发现开始,直接发送ReadyToStart
            // The scene switch comes last. The early exit above skips it, so a just-deleted room
            // is never entered.
            GameController.Instance.SwitchScene(SceneNames.Game);
        }

    }
    /// <summary>
    /// Stores a group's player list under its GroupId, replacing any earlier entry, then passes the
    /// same data to the UI.
    /// </summary>
    public class MatchingUpdateManager:TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var curRes = (Proto_MatchingUpdateRes) tcpResBase;
            CurUser.Instance.AllMatchingData[curRes.GroupId] = curRes.MatchingPlayers;
            TcpActions.Instance.OnMatchingGroupChanged(curRes.GroupId,curRes.MatchingPlayers);
            yield break;
        }
    }

    /// <summary>
    /// Replaces the local matching groups with the server's list. OnStartMatch gets true only when
    /// at least one group id was returned.
    /// </summary>
    public class StartMatchManager:TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var curRes = (Proto_StartMatchRes) tcpResBase;
            CurUser.Instance.SelfMatchingGroups.Clear();
            CurUser.Instance.SelfMatchingGroups.AddRange(curRes.MatchingGroupIds);
            TcpActions.Instance.OnStartMatch(curRes.MatchingGroupIds.Count>0);
            yield break;
        }
    }

    #region Sessions

    /// <summary>
    /// Passes the raw server UserIndex, unlike PlayAudioManager, which converts it for display.
    /// </summary>
    public class PhoneManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var curRes = (Proto_PhoneRes) tcpResBase;
            TcpActions.Instance.OnPhoneUserChanged(curRes.UserIndex);
            yield break;
        }
    }

    /// <summary>
    /// This response carries no payload that is read. Its arrival alone marks the phone session
    /// registration as succeeded.
    /// </summary>
    public class PhoneRegistManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            PhoneManagers.PhoneTcps.Instance.PhoneTcpProxy.SessionRegistSucceed = true;
            yield break;
        }
    }

    /// <summary>
    /// Converts the seat to its on-screen position so the audio is tied to the correct player
    /// display.
    /// </summary>
    public class PlayAudioManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var curRes = (Proto_PlayAudioRes) tcpResBase;
            TcpActions.Instance.OnPlayAudio(curRes.UserIndex.ConvertUserToShow(),
                curRes.EnumIndex);
            yield break;
        }
    }

    #endregion

    /// <summary>
    /// Forwards the raw server seat index to the UI without changing room state.
    /// </summary>
    public class CancelDeleteManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var curRes = (Proto_CancelDeleteRes) tcpResBase;
            TcpActions.Instance.OnCancelDeleteRoom(curRes.UserIndex);
            yield break;
        }
    }

    /// <summary>
    /// The message box is yielded first, so the room is cleared with the response's GameId only
    /// after it has been shown.
    /// </summary>
    public class ConfirmDeleteManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var curRes=(Proto_ConfirmDeleteRes)tcpResBase;
            yield return MsgBox.Instance.Show("房间已解散");
            CurRoom.Instance.Clear(curRes.GameId);
        }
    }
    /// <summary>
    /// Like CancelDeleteManager, this only forwards the raw seat index of the requesting player to
    /// the UI.
    /// </summary>
    public class TryDeleteManager:TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            var curRes=(Proto_TryDeleteRes)tcpResBase;
            TcpActions.Instance.OnTryDeleteRoom(curRes.UserIndex);
            yield break;
        }
    }
}
