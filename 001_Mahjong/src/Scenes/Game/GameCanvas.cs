/*
 * Drives the in-room mahjong screen from the shared room state in
 * CurRoom.Instance.SelfRoomData.RoomData. Awake caches child UI elements by name, wires the
 * buttons and subscribes handlers to TcpActions and RoomDataEx events, then paints everything once
 * through UpdateCanvas. Each server event re-reads the room data and refreshes only the affected
 * parts, such as seats, ready marks, counts or the dealer. Player actions like ready, exit and
 * dissolve votes only send requests through Tcps, and the screen changes when the matching server
 * event comes back. OnDestroy removes exactly the subscriptions Awake added.
 */
using System.Collections;
using System.Collections.Generic;
using Google.Protobuf.WellKnownTypes;
using Mahjong.CS_Share.Statics;
using Mahjong.Managers.TcpManagers;
using Mahjong.Scenes;
using Mahjong.StaticData;
using Mahjong.StaticHelpers;
using Mahjong.UI.DialogBase;
using Mahjong.UI.DialogImple.SwitchLayers.Layers;
using Mahjong.UI.StaticUI;
using Newtonsoft.Json;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Mahjong.CS_Share;
 

namespace Mahjong.Scenes.Game
{
    public class GameCanvas : BaseCanvas
    {
        /// <summary>
        /// Shown only while a timed game is running; Update rewrites it every frame with the whole
        /// seconds left before NextTimerTick.
        /// </summary>
        public Text CenterTimer;

        /// <summary>
        /// Counts the voice clips still playing for each display seat, so overlapping clips keep
        /// the Speaking icon on until the last one ends. UpdateCanvas must seed keys 0 to 3 first,
        /// because ShowSpeaking's increment reads the existing entry.
        /// </summary>
        private readonly Dictionary<int, int> _speakingCount=new Dictionary<int, int>();

        private Transform _prepare;
        private Transform _play;
        private Button _readyBtn;
        private Button _audioBtn;
        private Transform _users;
        private Transform _readys;
        private Text _roomTimes;
        private Text _leftCount;
        private RawImage _readyBtnReady;
        private RawImage _readyBtnCancel;

        /// <summary>
        /// Reads the ready flag through MjGetShow at display slot 0, which this screen treats as
        /// the local player.
        /// </summary>
        private bool SelfReady => CurRoom.Instance.SelfRoomData.RoomData.ReadyPlayer.MjGetShow(0);

        /// <summary>
        /// Set once in Awake and not refreshed afterwards; it decides whether the exit button
        /// deletes the room or only leaves it.
        /// </summary>
        private bool _isOwner;

        /// <summary>
        /// Holds the open dissolve-vote box, or null when no vote is pending; both
        /// ShowDeleteRoomConfirm and CancelDeleteRoom clear it.
        /// </summary>
        private BoxAsyn _deleteRoomMsgBox;

        private AudioClip _soundClip;
        protected override void Awake()
        {
            base.Awake();

            _isOwner = CurRoom.Instance.SelfRoomData.RoomData.Owner == CurUser.Instance.RedisUser.UserId;

            CenterTimer = transform.Find("CenterTimer").GetComponent<Text>();

            transform.Find("PenTimes").GetComponentInChildren<Text>().text = CurRoom.Instance.SelfRoomData.RoomData.RoomConfig.GetPenTimesStr();
            transform.Find("RoomID").Find("ID").GetComponent<Text>().text = CurRoom.Instance.SelfRoomData.RoomData.RoomId.ToString();
            _roomTimes = transform.Find("RoomTimes").GetComponentInChildren<Text>();
            _leftCount = transform.Find("LeftCount").GetComponentInChildren<Text>();

            _users = transform.Find("Users");
            _prepare = transform.Find("Prepare");
            _play = transform.Find("Play");
            _readys = _prepare.Find("Readys");

            var readyBtn=_prepare.Find("ReadyBtn");

            _readyBtn = readyBtn.GetComponent<Button>();
            _readyBtnReady = readyBtn.Find("Ready").GetComponent<RawImage>();
            _readyBtnCancel = readyBtn.Find("Cancel").GetComponent<RawImage>();

            _readyBtn.onClick.AddListener(OnReadyBtnClicked);
            transform.Find("ExitBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(OnExitBtnClicked());
            });
            transform.Find("Rank").GetComponent<Button>().onClick.AddListener(OnRankBtnClicked);
            transform.Find("Setting").GetComponent<Button>().onClick.AddListener(OnSettingBtnClicked);

            _audioBtn = transform.Find("AudioBtn").GetComponent<Button>();
            _audioBtn.onClick.AddListener(() =>
            {
                StartCoroutine(OnAudioBtnClicked());
            });
            // The singleton TcpActions outlives this canvas, so every handler added here needs its
            // matching removal in OnDestroy.
            TcpActions.Instance.PlayerInfoChanged += UpdatePlayerInfo;
            TcpActions.Instance.ReadyPlayerChanged += UpdateReadyPlayer;
            TcpActions.Instance.StartGame +=OnGameStarted;
            RoomDataEx.CurCountChanged += UpdateLeftCount;
            TcpActions.Instance.TryDeleteRoom += TryDeleteRoom;
            TcpActions.Instance.CancelDeleteRoom += CancelDeleteRoom;
            TcpActions.Instance.GameOver += OnGameOver;
            TcpActions.Instance.PlayAudio +=PlayAudio;
            TcpActions.Instance.PhoneUserChanged += InstanceOnPhoneUserChanged;
            // Runs last so that all cached references exist before the first full repaint.
            UpdateCanvas();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            TcpActions.Instance.PlayerInfoChanged -= UpdatePlayerInfo;
            TcpActions.Instance.ReadyPlayerChanged -= UpdateReadyPlayer;
            TcpActions.Instance.StartGame -=OnGameStarted;
            RoomDataEx.CurCountChanged -= UpdateLeftCount;
            TcpActions.Instance.TryDeleteRoom -= TryDeleteRoom;
            TcpActions.Instance.CancelDeleteRoom -= CancelDeleteRoom;
            TcpActions.Instance.GameOver -= OnGameOver;
            TcpActions.Instance.PlayAudio -=PlayAudio;
            TcpActions.Instance.PhoneUserChanged -= InstanceOnPhoneUserChanged;
        }

        protected override void Update()
        {
            base.Update();
            // Returns before RoomData is touched once the player no longer has a room.
            if (CurRoom.Instance.SelfRoomData == null)
                return;
            if (CurRoom.Instance.SelfRoomData.RoomData.IsStart)
            {
                if (CurRoom.Instance.SelfRoomData.RoomData.NextTimerTick > 0)
                {
                    // Ticks are 100 ns, so dividing by 10,000,000 yields whole seconds, truncated.
                    // For example, 25,000,000 ticks left gives 2. When the result reaches 0 the
                    // text is not updated, so the last value shown is 1.
                    long i = (CurRoom.Instance.SelfRoomData.RoomData.NextTimerTick-MjTimer.CurTime.Ticks) / 10000000;
                    if (i > 0)
                    {
                        CenterTimer.text = i.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// userIndex is a real seat index. Each display slot is converted to real and only the
        /// matching slot shows OnPhone, so an index that matches no seat clears all four.
        /// </summary>
        private void InstanceOnPhoneUserChanged(int userIndex)
        {
            for (int i = 0; i < 4; i++)
            {
                _users.GetChild(i).Find("OnPhone").gameObject.SetActive(MjHelper.ConvertUserToReal(i)== userIndex);
            }
        }

        private IEnumerator OnAudioBtnClicked()
        {
            // Hiding the button while the tips dialog is open stops it from being opened twice; it
            // returns when the dialog finishes.
            _audioBtn.gameObject.SetActive(false);
            yield return Dialog.Instance.Show<AudioTipsLayer>(true);
            _audioBtn.gameObject.SetActive(true);
        }

        private  void PlayAudio(int userShowIndex,int audioEnum)
        {
            // The returned clip length in seconds decides how long the speaking icon stays
            // visible.
            float audioSecond=AudioHelper.Instance.PlayAudio(MjHelper.GetGender(userShowIndex), (AudioTipsGenderEnum)audioEnum);
            StartCoroutine(ShowSpeaking(userShowIndex,audioSecond));
        }

        private IEnumerator ShowSpeaking(int userShowIndex,float audioSecond)
        {
            // A zero or negative length means nothing played, so neither the counter nor the icon
            // changes.
            if (audioSecond <= 0)
            {
                yield break;
            }
            // Example: clips of 3 s and 1 s start together, raising the count to 2. After 1 s it
            // falls to 1 and the icon stays, and after 3 s it reaches 0 and the icon hides.
            _speakingCount[userShowIndex]++;
            _users.GetChild(userShowIndex).Find("Speaking").gameObject.SetActive(true);
            yield return new WaitForSeconds(audioSecond);

            _speakingCount[userShowIndex]--;
            if (_speakingCount[userShowIndex]==0)
            {
                _users.GetChild(userShowIndex).Find("Speaking").gameObject.SetActive(false);
            }
        }


        private void OnGameOver()
        {
            StartCoroutine(HandleGameOver());
        }

        /// <summary>
        /// Shows the rank dialog, fills it once the layer is ready, and returns to the main view
        /// only after the dialog closes.
        /// </summary>
        private IEnumerator HandleGameOver()
        {
            DialogResult<RankLayer> dialog=Dialog.Instance.Show<RankLayer>();
            dialog.DialogReady =(layer)=>
            {
                layer.SetRank();
            };
            yield return dialog;
            GameController.Instance.SwitchScene(SceneNames.MainView);
        }

        private void OnSettingBtnClicked()
        {
            Dialog.Instance.Show<MTSetUpLayer>().DialogReady =(layer)=> { layer.SetRoomConfig(CurRoom.Instance.SelfRoomData.RoomData.RoomConfig, null); };
        }

        private void OnRankBtnClicked()
        {
            Dialog.Instance.Show<RankLayer>().DialogReady =(layer)=>
            {
                layer.SetRank();
            };
        }



        private void UpdateCanvas()
        {
            for (int i = 0; i < 4; i++)
            {
                _speakingCount[i] = 0;
            }
            // While play is paused after a hu, the prepare panel comes back so players can ready
            // up for the next hand.
            UpdateGameStarted(CurRoom.Instance.SelfRoomData.RoomData.IsStart&& !CurRoom.Instance.SelfRoomData.RoomData.HuPause);
            UpdateRoomTimes();
            UpdateLeftCount();
            UpdatePlayerInfo();
            UpdateReadyPlayer();
        }

        /// <summary>
        /// Toggles the ready state through the server; the button's look changes only when
        /// ReadyPlayerChanged arrives and UpdateReadyPlayer runs.
        /// </summary>
        private void OnReadyBtnClicked()
        {
            if (SelfReady)
            {
                Tcps.Instance.SendMsg(InterfaceGene.GeneCancelReadyReq());
            }
            else
            {
                Tcps.Instance.SendMsg(InterfaceGene.GeneReadyToStartReq());
            }
        }

        private IEnumerator OnExitBtnClicked()
        {
            var msgBox = MsgBox.Instance.ShowWarn("确定要退出房间？", MsgBoxStyle.YesNo);
            yield return msgBox;

            if (msgBox.Result != MsgBoxResult.Yes)
            {
                yield break;
            }

            // The owner, or anyone once play has begun, starts a room-deletion request. Other
            // players simply leave.
            if (_isOwner || CurRoom.Instance.SelfRoomData.RoomData.IsStart)
            {
                Tcps.Instance.SendMsg(InterfaceGene.GeneDeleteRoomReq());
            }
            else
            {
                Tcps.Instance.SendMsg(InterfaceGene.GeneLeaveRoomReq());
            }
            // The mask stays up after either request until a later server event such as
            // CancelDeleteRoom hides it.
            GlobalMask.Instance.Show("请等待其他玩家选择....");
        }

        private void UpdateLeftCount()
        {
            _leftCount.text = CurRoom.Instance.SelfRoomData.RoomData.CurCount.ToString();
        }

        /// <summary>
        /// Has a coroutine signature to fit the StartGame event, but does all its work at once;
        /// seat and ready displays are not refreshed here.
        /// </summary>
        private IEnumerator OnGameStarted()
        {
            UpdateGameStarted(true);
            UpdateRoomTimes();
            UpdateLeftCount();
            yield break;
        }

        private void UpdateGameStarted(bool isStarted)
        {
            _prepare.gameObject.SetActive(!isStarted);
            _play.gameObject.SetActive(isStarted);
            // The timer shows only in games configured with a positive TimeInterval.
            CenterTimer.gameObject.SetActive(isStarted&&CurRoom.Instance.SelfRoomData.RoomData.TimeInterval>0);
        }

        private void UpdateRoomTimes()
        {
            Proto_RoomData roomData = CurRoom.Instance.SelfRoomData.RoomData;
            // CurPlayTimes and CurHuTimes count from zero, so both are shown plus one. Example:
            // CurPlayTimes 0, PlayTimes 4 and CurHuTimes 1 give "1/4圈", then the dealer's HuFang
            // entry and "(2庄)" in the highlight colour.
            _roomTimes.text = (roomData.CurPlayTimes + 1)+ "/"
                              +roomData.RoomConfig.PlayTimes + "圈" 
                              + "<color=#FCF25EFF> "+MjConst.HuFang[roomData.CurDealer]
                              + "("+(roomData.CurHuTimes + 1)+"庄)"+"</color>";
            for (int i = 0; i < _users.childCount; i++)
            {
                // CurDealer is a real seat, so it is converted to a display index to mark the
                // dealer's slot.
                _users.GetChild(i).Find("Zhuang").gameObject.SetActive(MjHelper.ConvertUserToShow(roomData.CurDealer)==i);
            }
        }

        private void UpdatePlayerInfo()
        {
            var roomUsers = CurRoom.Instance.SelfRoomData.RoomData.RoomUsers;
            var userConnect = CurRoom.Instance.SelfRoomData.RoomData.UserConnects;

            for (int i = 0; i < 4; i++)
            {
                // Every player-info update resets the Speaking and OnPhone icons for all four
                // slots.
                _users.GetChild(i).Find("Speaking").gameObject.SetActive(false);
                _users.GetChild(i).Find("OnPhone").gameObject.SetActive(false);
                var nameTran = _users.GetChild(i).Find("Name");
                var nameText = nameTran.GetComponent<Text>();
                // The name box's laid-out width is the limit that the trimming loop below fits the
                // name into.
                float preWidth = nameTran.GetComponent<RectTransform>().rect.width;
                Image nameImge=_users.GetChild(i).GetComponent<Image>();

                // A positive UserId marks an occupied seat; empty seats get no name and a fully
                // transparent background.
                if (roomUsers.MjGetShow(i).UserId > 0)
                {
                    nameText.text = roomUsers.MjGetShow(i).UserName.GetUserNameStr(5);
                    // Removes one trailing character at a time until the rendered text fits the
                    // box width.
                    while (nameText.preferredWidth > preWidth)
                    {
                        nameText.text = nameText.text.Substring(0, nameText.text.Length - 1);
                    }

                    // Connected players are drawn white and disconnected ones gray.
                    nameImge.color = userConnect.MjGetShow(i) ? Color.white : Color.gray;
                }
                else
                {
                    nameText.text = string.Empty;
                    nameImge.color = new Color(0, 0, 0, 0);
                }
            }
        }

        private void UpdateReadyPlayer()
        {
            var readyPlayers = CurRoom.Instance.SelfRoomData.RoomData.ReadyPlayer;
            for (int i = 0; i < 4; i++)
            {
                _readys.GetChild(i).gameObject.SetActive(readyPlayers.MjGetShow(i));
            }

            // The ready button is hidden once the game has started, though its images are still
            // updated below.
            _readyBtn.gameObject.SetActive(!CurRoom.Instance.SelfRoomData.RoomData.IsStart);
            _readyBtnReady.gameObject.SetActive(false);
            _readyBtnCancel.gameObject.SetActive(false);
            if (SelfReady)
            {
                _readyBtnCancel.gameObject.SetActive(true);
                // The visible image becomes the button's target graphic so its colour transitions
                // apply to whichever image is shown.
                _readyBtn.targetGraphic = _readyBtnCancel  ;
            }
            else
            {
                _readyBtnReady.gameObject.SetActive(true);
                _readyBtn.targetGraphic = _readyBtnReady  ;
            }
            
        }

        private void TryDeleteRoom(int realUserIndex)
        {
            StartCoroutine(ShowDeleteRoomConfirm(realUserIndex));
        }

        private IEnumerator ShowDeleteRoomConfirm(int realUserIndex)
        {
            // realUserIndex indexes RoomUsers directly as a real seat, without any display
            // conversion.
            var sendUser = CurRoom.Instance.SelfRoomData.RoomData.RoomUsers[realUserIndex];
            _deleteRoomMsgBox=MsgBox.Instance.Show("解散确认", $"{sendUser.UserName}提议解散房间\n是否同意?", MsgBoxStyle.YesNo);
            yield return _deleteRoomMsgBox;

            // Yes confirms and masks the screen while other votes arrive, and No cancels the vote.
            // Any other result sends nothing.
            switch (_deleteRoomMsgBox.Result)
            {
                case MsgBoxResult.Yes:
                    Tcps.Instance.SendMsg(InterfaceGene.GeneConfirmDeleteReq());
                    GlobalMask.Instance.Show("请等待其他玩家选择....");
                    break;
                case MsgBoxResult.No:
                    Tcps.Instance.SendMsg(InterfaceGene.GeneCancelDeleteReq());
                    break;
            }

            _deleteRoomMsgBox = null;
        }

        private void CancelDeleteRoom(int realUserIndex)
        {
            // A refused vote ends the whole dissolve flow, so the pending box and the wait mask
            // are both closed here.
            MsgBox.Instance.Hide();
            _deleteRoomMsgBox = null;
            GlobalMask.Instance.Hide();
            // The index names the seat of the player who refused.
            if (realUserIndex >= 0)
            {
                AlertText.Instance.Show($"{CurRoom.Instance.SelfRoomData.RoomData.RoomUsers[realUserIndex].UserName}  不同意解散房间！");
            }
        }
    }
}
