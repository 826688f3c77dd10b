/*
 * A Unity lobby layer for group-based automatch. It lists the player's groups, lets them create,
 * edit, join, leave or delete groups, approve or remove members, pick groups to match in, and give
 * coins to another user. Awake hides every popup under "Other" and the layer itself, shows a
 * loading mask, and asks the server for group info and recommended groups. Only when
 * GetGroupInfoSucceed fires does InitDelay wire the panels, fill the lists, subscribe to the other
 * TcpActions events and show the layer. User actions then send TCP requests (HTTP for coin gifts),
 * and the event handlers refresh single rows through id-to-row dictionaries that each list rebuild
 * clears first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mahjong.CS_Share;
using Mahjong.CS_Share.Statics;
using Google.Protobuf.Collections;
using Mahjong.Managers.HttpManagers;
using Mahjong.Managers.TcpManagers;
using Mahjong.MonoBases;
using Mahjong.StaticData;
using Mahjong.StaticHelpers.Extensions;
using Mahjong.UI.DialogBase;
using Mahjong.UI.DialogImple.SwitchLayers.Layers;
using Mahjong.UI.StaticUI;
using Proto;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using UnityEngine;
using UnityEngine.UI;
using String = System.String;

namespace Mahjong.UI.DialogImple.SwitchLayers.Layers
{
    public class AutoMatchLayer : BaseLayerSwitch
    {
        #region Property

        /// <summary>
        /// Maps a group id to its row in the right-hand joined-groups list. UpdateRightGroupInfo
        /// rebuilds it, and single-row updates look rows up here. A group with no entry is skipped.
        /// </summary>
        private readonly Dictionary<ulong, Transform> _rightGroupInfoScrollItem = new Dictionary<ulong, Transform>();

        /// <summary>
        /// Maps a group id to its row in the select-group popup. OnMatchConfirmClicked reads the
        /// Check toggle of each entry here, so only rows bound through this dictionary can be sent
        /// in a match request.
        /// </summary>
        private readonly Dictionary<ulong, Transform> _groupSelectScrollItem = new Dictionary<ulong, Transform>();

        /// <summary>
        /// Maps a group id to its row in the matching panel. UpdateMatchingInfo fills it only while
        /// Matching is true.
        /// </summary>
        private readonly Dictionary<ulong, Transform> _matchingScrollItem = new Dictionary<ulong, Transform>();

        /// <summary>
        /// Keyed by user id, not group id: the member rows of the details panel for the group in
        /// _groupDetailGroupId. Event handlers use it to update one member without redrawing the
        /// panel.
        /// </summary>
        private readonly Dictionary<ulong, Transform> _userScrollItem = new Dictionary<ulong, Transform>();

        /// <summary>
        /// The "NoGroup" placeholders of the right panel and the select popup, added by InitRight
        /// and InitSelectGroup. They are always switched together because both lists show the same
        /// JoinGroupIds.
        /// </summary>
        private readonly List<Transform> _noGroupPrompt = new List<Transform>();

        /// <summary>
        /// False until InitDelay has run. Show uses it to keep the layer hidden while group data is
        /// still loading.
        /// </summary>
        private bool _init;

        /// <summary>
        /// Read by InstanceOnMatchCanceled, which also runs the base go-back only when this is
        /// true. The CancelMatch button clears it, so a manual cancel keeps the player on this
        /// layer.
        /// </summary>
        private bool _cancelMatchGoBack;

        /// <summary>
        /// The group shown in the details panel. UpdateGroupDetails with no argument redraws this
        /// group, and several handlers compare incoming ids against it.
        /// </summary>
        private ulong _groupDetailGroupId;

        /// <summary>
        /// The group being edited in the group-info panel. A value of 0 means the panel is creating
        /// a new group. InstanceOnGroupInfoChanged closes the panel when the changed group equals
        /// this id.
        /// </summary>
        private ulong _setConstInfoGroupId;

        /// <summary>
        /// Working copy of the panel's values. It is either a Clone of the cached group's ConstInfo
        /// or a new object with a cloned default RoomConfig, so edits are kept apart from CurUser's
        /// cached group until the server answers.
        /// </summary>
        private Proto_GroupConstInfo _setGroupConstInfo;

        #region UI元素

        // 修改群资料
        private Transform _groupConstInfoRoot;

        #region 加入群组

        // 加入群组
        private Transform _joinGroupRoot;

        #endregion
        
        #region 选择群组

        // 选择匹配的群组
        private Transform _selectGroupRoot;

        #endregion

        #region 正在匹配

        // 正在匹配
        private Transform _matchingRoot;

        #endregion

        #region 管理赠与

        // 管理赠与
        private Transform _giveMoneyRoot;

        #endregion
        #region 群组详情

        // 群组详情
        private Transform _groupDetailsRoot;

        #endregion

        #endregion


        #region ScrollList

        /// <summary>
        /// Each ScrollList wraps a ScrollRect found in its Init method. It is filled by
        /// SetData(count, callback), whose callback receives a row Transform and an index. The
        /// callbacks below record these rows into the dictionaries above.
        /// </summary>
        private ScrollList _rightGroupInfoScrollList;

        private ScrollList _groupSelectScrollList;

        private ScrollList _matchingScrollList;

        private ScrollList _userScrollList;

        #endregion

        #endregion


        #region Method

        #region Interface

        /// <summary>
        /// Whatever base.Show does to visibility, the object is switched off again until InitDelay
        /// has run. InitDelay switches it back on once group info has arrived.
        /// </summary>
        public override void Show(bool noAnim, bool isBack)
        {
            base.Show(noAnim, isBack);
            if(!_init) gameObject.SetActive(false);
        }

        #endregion

        /// <summary>
        /// Backing field for Matching. Always set it through the property so the panel and buttons
        /// stay in step.
        /// </summary>
        private bool _matching;
        /// <summary>
        /// The setter shows the matching panel and swaps StartMatch for CancelMatch. It uses
        /// _matchingRoot, so it must not run before InitMatching. InitDelay keeps this order by
        /// calling InitMatching before InitBottom.
        /// </summary>
        private bool Matching{
            get { return _matching; }
            set{
                _matching = value;
                _matchingRoot.gameObject.SetActive(_matching);
                BottomTrsf.Find("StartMatch").gameObject.SetActive(!_matching);
                BottomTrsf.Find("CancelMatch").gameObject.SetActive(_matching);
            }
        }

        /// <summary>
        /// Subscribes to GetGroupInfoSucceed before sending the request, so the reply cannot arrive
        /// ahead of its handler. The recommended-groups reply is sent too and only read later by
        /// UpdateJoinGroups.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Button goBack = TopTrsf.Find("GoBack").GetComponent<Button>();
            SetGoBackBtn(goBack);

            Transform others = transform.Find("Other");
            for (int i = 0; i < others.childCount; i++)
            {
                others.GetChild(i).gameObject.SetActive(false);
            }
            _init = false;
            gameObject.SetActive(false);

            GlobalMask.Instance.Show("信息载入中…");
            TcpActions.Instance.GetGroupInfoSucceed += InitDelay;
            Tcps.Instance.SendMsg(InterfaceGene.GeneGetGroupInfoReq());
            Tcps.Instance.SendMsg(InterfaceGene.GeneGetRecommendGroupsReq());
        }

        /// <summary>
        /// Removes every handler this class adds: GetGroupInfoSucceed from Awake and the ten events
        /// from InitDelay.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            TcpActions.Instance.GetGroupInfoSucceed -= InitDelay;
            TcpActions.Instance.CreateGroupSucceed -= InstanceOnCreateGroupSucceed;
            TcpActions.Instance.MatchingGroupChanged -= InstanceOnMatchingGroupChanged;
            TcpActions.Instance.GroupUserStateChanged -= InstanceOnGroupUserStateChanged;
            TcpActions.Instance.StartMatch -= InstanceOnStartMatch;
            TcpActions.Instance.MatchCanceled -= InstanceOnMatchCanceled;
            TcpActions.Instance.GroupInfoChanged -= InstanceOnGroupInfoChanged;
            TcpActions.Instance.UpdateUserInfo -= InstanceOnUpdateUserInfo;
            TcpActions.Instance.BeFiredFromGroup -= InstanceOnBeFiredFromGroup;
            TcpActions.Instance.GroupInfoAdd -= InstanceOnGroupInfoAdd;
            TcpActions.Instance.RecommendGroupsChanged -= InstanceOnRecommendGroupsChanged;
        }

        private void InitDelay()
        {
            GlobalMask.Instance.Hide();
            InitGroupConstInfo();
            InitJoinGroup();
            InitSelectGroup();
            InitMatching();
            InitGroupDetails();
            InitGiveMoney();

            InitTop();
            InitRight();
            InitBottom();

            InitLeft();
            UpdateLeft();

            UpdateGroupInfo();

            TcpActions.Instance.CreateGroupSucceed += InstanceOnCreateGroupSucceed;
            TcpActions.Instance.MatchingGroupChanged += InstanceOnMatchingGroupChanged;
            TcpActions.Instance.GroupUserStateChanged += InstanceOnGroupUserStateChanged;
            TcpActions.Instance.StartMatch += InstanceOnStartMatch;
            TcpActions.Instance.MatchCanceled += InstanceOnMatchCanceled;
            TcpActions.Instance.GroupInfoChanged += InstanceOnGroupInfoChanged;
            TcpActions.Instance.UpdateUserInfo += InstanceOnUpdateUserInfo;
            TcpActions.Instance.BeFiredFromGroup += InstanceOnBeFiredFromGroup;
            TcpActions.Instance.GroupInfoAdd += InstanceOnGroupInfoAdd;
            TcpActions.Instance.RecommendGroupsChanged += InstanceOnRecommendGroupsChanged;

            _init = true;
            gameObject.SetActive(true);
        }

        #region 顶部区域

        /// <summary>
        /// Wires the three top buttons to open their own dialog layers.
        /// </summary>
        private void InitTop()
        {
            TopTrsf.Find("RankHistoryBtn").SetBtnClick(() =>
            {
                Dialog.Instance.Show<RankHistoryLayer>();
            });
            TopTrsf.Find("CreateRoomBtn").SetBtnClick(() => Dialog.Instance.Show<CreateRoomLayer>());
            TopTrsf.Find("JoinRoomBtn").SetBtnClick(() => Dialog.Instance.Show<JoinRoomLayer>());
        }

        #endregion

        /// <summary>
        /// Replaces the base go-back with a logout prompt. The base behaviour is reached only from
        /// InstanceOnMatchCanceled when _cancelMatchGoBack is set.
        /// </summary>
        protected override void OnGoBackBtnClicked()
        {
            StartCoroutine(OnLogoutBtnClicked());
        }

        /// <summary>
        /// Waits on the OkCancel box. Only Ok clears CurUser, and nothing here closes the layer
        /// itself.
        /// </summary>
        private IEnumerator OnLogoutBtnClicked()
        {
            BoxAsyn msgBox = MsgBox.Instance.Show(
                "登出", "确定要登出吗？",
                MsgBoxStyle.OkCancel);
            yield return msgBox;
            if (msgBox.Result != MsgBoxResult.Ok) yield break;
            CurUser.Instance.Clear();
        }

        #region 左侧区域

        /// <summary>
        /// The Coin item opens the give-money popup and brings it to the front. The UserId item
        /// copies the id and name to the system clipboard through Unity's TextEditor SelectAll/Copy
        /// idiom.
        /// </summary>
        private void InitLeft()
        {
            LeftTrsf.Find("Items/Coin").SetBtnClick(() =>
            {
                _giveMoneyRoot.gameObject.SetActive(true);
                _giveMoneyRoot.SetAsLastSibling();
            });
            LeftTrsf.Find("Items/UserId").SetBtnClick(() =>
            {
                TextEditor textEditor = new TextEditor
                {
                    text = string.Format("用户ID:{0}\n", CurUser.Instance.RedisUser.UserId) +
                           "用户名:" + CurUser.Instance.RedisUser.UserName
                };
                textEditor.SelectAll();
                textEditor.Copy();
                MsgBox.Instance.Show("复制成功", MsgBoxStyle.Ok);
            });
        }

        /// <summary>
        /// Writes each value into the last child of its item. Runs at init and whenever
        /// InstanceOnUpdateUserInfo reports a change for the current user.
        /// </summary>
        private void UpdateLeft()
        {
            LeftTrsf.Find("Items/UserName").GetLastChild()
                .SetText(CurUser.Instance.RedisUser.UserName);
            LeftTrsf.Find("Items/UserId").GetLastChild()
                .SetText(CurUser.Instance.RedisUser.UserId);
            LeftTrsf.Find("Items/Coin").GetLastChild()
                .SetText(CurUser.Instance.UserInfoEx.GetRealCoin());
            LeftTrsf.Find("Items/Goal").GetLastChild()
                .SetText(CurUser.Instance.UserInfoEx.Goal);
            LeftTrsf.Find("Items/PlayTimes").GetLastChild()
                .SetText(CurUser.Instance.UserInfoEx.PlayTimes);
            LeftTrsf.Find("Items/CostTime").GetLastChild()
                .SetText(CurUser.Instance.UserInfoEx.CostTime.TrimTo2());
        }

        #endregion

        #region 右侧区域
        /// <summary>
        /// The Join button also asks again for recommended groups. ShowJoinGroups first shows the
        /// cached list, and InstanceOnRecommendGroupsChanged redraws it when the reply arrives
        /// while the popup is open.
        /// </summary>
        private void InitRight()
        {
            RightTrsf.Find("BG").SetBtnClick(() =>
            {
                _groupDetailsRoot.gameObject.SetActive(false);
            });
            RightTrsf.Find("Create").SetBtnClick(() =>
            {
                _groupDetailsRoot.gameObject.SetActive(false);
                ShowGroupConstInfoPanel();
            });
            RightTrsf.Find("Join").SetBtnClick(() =>
            {
                Tcps.Instance.SendMsg(InterfaceGene.GeneGetRecommendGroupsReq());
                _groupDetailsRoot.gameObject.SetActive(false);
                ShowJoinGroups();
            });
            _rightGroupInfoScrollList = new ScrollList(RightTrsf.Find("Items/Scroll View").GetComponent<ScrollRect>());
            _noGroupPrompt.Add(RightTrsf.Find("Items/NoGroup"));
        }
        
        /// <summary>
        /// Clears both the dictionary and the list before rebuilding, so rows from an earlier build
        /// are not updated by later events. SortJoinGroupIds reorders the list in place, and the
        /// callback's index reads that sorted list. With no groups it shows the placeholders and
        /// leaves the list empty.
        /// </summary>
        private void UpdateRightGroupInfo()
        {
            _rightGroupInfoScrollItem.Clear();
            _rightGroupInfoScrollList.Clear();
            CurUser.Instance.RedisUser.SortJoinGroupIds();
            if (CurUser.Instance.RedisUser.JoinGroupIds.Count == 0)
            {
                foreach (var trsf in _noGroupPrompt)
                    trsf.gameObject.SetActive(true);
                return;
            }
            foreach (var trsf in _noGroupPrompt)
                trsf.gameObject.SetActive(false);
            _rightGroupInfoScrollList.SetData(CurUser.Instance.RedisUser.JoinGroupIds.Count, (trsf, i) =>
            {
                var groupId = CurUser.Instance.RedisUser.JoinGroupIds[i];
                // Records the row before SetRightGroupInfoListItem runs, because that method finds
                // the row by id.
                _rightGroupInfoScrollItem[groupId] = trsf;
                SetRightGroupInfoListItem(groupId);
            });
        }

        /// <summary>
        /// Fills one row from AllGroupInfos, so groupId must be a key there. The Warn mark appears
        /// only for a group the player owns that has pending join requests. Click handlers are set
        /// again on every call.
        /// </summary>
        private void SetRightGroupInfoListItem(ulong groupId)
        {
            // Group info can change for a group that has no bound row yet; those are skipped.
            if (!_rightGroupInfoScrollItem.ContainsKey(groupId)) return;
            Transform trsf = _rightGroupInfoScrollItem[groupId];
            Proto_GroupInfo groupInfo = CurUser.Instance.AllGroupInfos[groupId];
            trsf.Find("Warn").gameObject.SetActive(groupInfo.IsSelfOwnerGroup() &&
                                                   groupInfo.AskingUsers.Count > 0);
            trsf.SetBtnClick(() =>
            {
                _groupDetailsRoot.gameObject.SetActive(true);
                _groupDetailsRoot.SetAsLastSibling();
                UpdateGroupDetails(groupId);
            });
            trsf.Find("GroupId").SetText(groupInfo.GroupId);
            trsf.Find("CoinType").SetText(groupInfo.ConstInfo.CoinType.GetNameStr());
            trsf.Find("Copy").SetBtnClick(() =>
            {
                TextEditor textEditor = new TextEditor
                {
                    text = string.Format("群ID:{0}\n", groupInfo.GroupId) +
                           "群名:" + groupInfo.ConstInfo.GroupName
                };
                textEditor.SelectAll();
                textEditor.Copy();
                MsgBox.Instance.Show("复制成功", MsgBoxStyle.Ok);
            });

            // Only four player slots exist (see UpdateRightOnlineUsers), so "More" appears from
            // five members upward.
            trsf.Find("More").gameObject.SetActive(groupInfo.Users.Count > 4);
            trsf.Find("GroupName").SetText(groupInfo.ConstInfo.GroupName);
            trsf.Find("OwnerName").SetText(groupInfo.OwnerName);

            UpdateRightOnlineUsers(trsf, groupInfo);
        }

        /// <summary>
        /// Shows "online / total", for example "2 / 5", and then sorts the cached group's Users by
        /// state in place. The first four users go into the four slots. With three users, slots 0–2
        /// show names and slot 3 is hidden.
        /// </summary>
        private void UpdateRightOnlineUsers(Transform trsf, Proto_GroupInfo groupInfo)
        {
            List<Proto_User> onlineUsers = groupInfo.GetOnlineUsers();
            var onlineNumsStr = $"{onlineUsers.Count} / {groupInfo.Users.Count}";
            trsf.Find("PlayerNums").SetText(onlineNumsStr);


            groupInfo.SortUserByState();
            for (var i = 0; i < 4; i++)
            {
                var playerTrsf = trsf.Find("Players").GetChild(i);
                if (groupInfo.Users.Count > i)
                {
                    var name = groupInfo.Users[i].UserName;
                    playerTrsf.GetLastChild().SetText(name);
                    playerTrsf.gameObject.SetActive(true);
                }
                else
                    playerTrsf.gameObject.SetActive(false);
            }
        }

        #endregion

        #region 底部区域

        /// <summary>
        /// Starts in the not-matching state. StartMatch opens the group picker. CancelMatch sends
        /// the cancel request and keeps the mask up until InstanceOnMatchCanceled hides it.
        /// </summary>
        private void InitBottom()
        {
            Matching = false;
            BottomTrsf.Find("StartMatch").SetBtnClick(() =>
            {
                _selectGroupRoot.gameObject.SetActive(true);
                _selectGroupRoot.SetAsLastSibling();
            });
            BottomTrsf.Find("CancelMatch").SetBtnClick(() =>
            {
                _cancelMatchGoBack = false;
                Tcps.Instance.SendMsg(InterfaceGene.GeneCancelMatchReq());
                GlobalMask.Instance.Show(null);
            });
        }

        #region 匹配选择群体

        /// <summary>
        /// A click on the popup's own background closes it, the same as the Cancel button.
        /// </summary>
        private void InitSelectGroup()
        {
            _selectGroupRoot = transform.Find("Other/SelectGroup");
            _groupSelectScrollList = new ScrollList(_selectGroupRoot.Find("BG/Scroll View").GetComponent<ScrollRect>());
            _noGroupPrompt.Add(_selectGroupRoot.Find("BG/NoGroup"));
            _selectGroupRoot.Find("BG/Confirm").SetBtnClick(OnMatchConfirmClicked);
            _selectGroupRoot.Find("BG/Cancel").SetBtnClick(() =>
            {
                _selectGroupRoot.gameObject.SetActive(false);
            });
            _selectGroupRoot.SetBtnClick(() =>
            {
                _selectGroupRoot.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Collects the ids whose Check toggle is on, for example toggles on for groups 7 and 9
        /// give [7, 9]. With none checked it only shows a message. Otherwise it sends the request
        /// and masks the screen until InstanceOnStartMatch answers.
        /// </summary>
        private void OnMatchConfirmClicked()
        {
            List<ulong> groupIds = new List<ulong>();
            foreach (KeyValuePair<ulong, Transform> pair in _groupSelectScrollItem)
            {
                if (pair.Value.Find("Check").GetComponent<Toggle>().isOn)
                    groupIds.Add(pair.Key);
            }
            if(groupIds.Count == 0)
            {
                MsgBox.Instance.Show("必须选择群组后才能匹配！！", MsgBoxStyle.Ok);
                return;
            }
            Tcps.Instance.SendMsg(InterfaceGene.GeneStartMatchReq(groupIds));
            GlobalMask.Instance.Show(null);
        }

        /// <summary>
        /// Uses the same rebuild pattern as UpdateRightGroupInfo over the same sorted JoinGroupIds.
        /// It also toggles the shared _noGroupPrompt entries.
        /// </summary>
        private void UpdateSelectGroupInfo()
        {
            _groupSelectScrollItem.Clear();
            _groupSelectScrollList.Clear();
            CurUser.Instance.RedisUser.SortJoinGroupIds();
            if (CurUser.Instance.RedisUser.JoinGroupIds.Count == 0)
            {
                foreach (var trsf in _noGroupPrompt)
                    trsf.gameObject.SetActive(true);
                return;
            }
            foreach (var trsf in _noGroupPrompt)
                trsf.gameObject.SetActive(false);

            _groupSelectScrollList.SetData(CurUser.Instance.RedisUser.JoinGroupIds.Count, (trsf, i) =>
            {
                var groupId = CurUser.Instance.RedisUser.JoinGroupIds[i];
                _groupSelectScrollItem[groupId] = trsf;
                SetSelectGroupItem(groupId);
            });
        }

        /// <summary>
        /// Fills one picker row from the cached group. The Check state persists in PlayerPrefs
        /// under user id + MatchGroupIdPre + group id.
        /// </summary>
        private void SetSelectGroupItem(ulong groupId)
        {
            if (!_groupSelectScrollItem.ContainsKey(groupId)) return;
            Transform trsf = _groupSelectScrollItem[groupId];
            var groupInfo = CurUser.Instance.AllGroupInfos[groupId];
            trsf.Find("GroupName").GetLastChild().SetText(groupInfo.ConstInfo.GroupName);

            var matchingUsers = groupInfo.GetMatchingUsers();
            trsf.Find("Matching").GetLastChild().SetText(matchingUsers.Count);

            trsf.Find("CoinType").GetLastChild().SetText(groupInfo.ConstInfo.CoinType.GetNameStr());
            trsf.Find("PenTimes").GetLastChild().SetText(groupInfo.ConstInfo.RoomConfig.PenTimes.GetPenTimesStr());
            trsf.Find("PlayTimes").GetLastChild().SetText(groupInfo.ConstInfo.RoomConfig.PlayTimes);


            trsf.Find("Check").GetComponent<Toggle>().SetValueChanged(isOn =>
            {
                // Written inverted to match the read below: unchecked stores 1, checked stores 0.
                PlayerPrefs.SetInt(CurUser.Instance.RedisUser.UserId +
                                   ConstLocalKey.MatchGroupIdPre + groupId, isOn ? 0 : 1);
            });
            // PlayerPrefs.GetInt returns 0 for a missing key, so a group never touched starts
            // checked, while a stored 1 starts unchecked. Setting isOn here may fire the listener
            // above, which writes back the equivalent value.
            trsf.Find("Check").GetComponent<Toggle>().isOn =
                PlayerPrefs.GetInt(CurUser.Instance.RedisUser.UserId +
                                   ConstLocalKey.MatchGroupIdPre + groupId) == 0;
        }

        #endregion

        #region 修改群资料

        /// <summary>
        /// Background and Cancel both close the panel. Confirm runs the save coroutine.
        /// </summary>
        private void InitGroupConstInfo()
        {
            _groupConstInfoRoot = transform.Find("Other/GroupConstInfo");
            _groupConstInfoRoot.SetBtnClick(() => {
                _groupConstInfoRoot.gameObject.SetActive(false);
            });
            _groupConstInfoRoot.Find("BG/Cancel").SetBtnClick(() => {
                _groupConstInfoRoot.gameObject.SetActive(false);
            });
            _groupConstInfoRoot.Find("BG/Confirm").SetBtnClick(() =>
            {
                StartCoroutine(OnConfirmSetGroupBtnClicked());
            });
        }

        /// <summary>
        /// groupId 0 means create mode. In that mode the name is editable, values start from the
        /// default room config and the exit button is hidden. Otherwise the panel edits a clone of
        /// the cached info and the exit button is labelled by GetGroupInfoDeleteStr. Toggles and
        /// Confirm are usable only when creating or by the owner. Everyone else sees CanNotConfirm
        /// and gets a null callback, so the settings dialog cannot write a config back.
        /// </summary>
        private void ShowGroupConstInfoPanel(ulong groupId = 0)
        {
            _groupConstInfoRoot.gameObject.SetActive(true);
            _groupConstInfoRoot.SetAsLastSibling();

            _setConstInfoGroupId = groupId;
            _groupConstInfoRoot.Find("BG/GroupName").GetComponentInChildren<InputField>().interactable = groupId == 0;
            Transform exitGroupBtn = _groupConstInfoRoot.Find("BG/ExitGroupBtn");

            Proto_GroupInfo curGroupInfo;
            if (groupId == 0)
            {
                curGroupInfo = null;
                _setGroupConstInfo = new Proto_GroupConstInfo
                {
                    RoomConfig = RoomConfigEx.DefaultConfig.Clone()
                };
                _groupConstInfoRoot.Find("BG/ExitGroupBtn").gameObject.SetActive(false);
            }
            else
            {
                curGroupInfo = CurUser.Instance.AllGroupInfos[groupId];
                _setGroupConstInfo = curGroupInfo.ConstInfo.Clone();
                exitGroupBtn.gameObject.SetActive(true);
                exitGroupBtn.SetText(curGroupInfo.GetGroupInfoDeleteStr());
                exitGroupBtn.SetBtnClick(() =>
                {
                    StartCoroutine(OnDeleteGroupInfoBtnClicked(curGroupInfo));
                });
            }
            bool canModGroupInfo = curGroupInfo == null || curGroupInfo.IsSelfOwnerGroup();
            foreach (Toggle toggle in _groupConstInfoRoot.GetComponentsInChildren<Toggle>())
                toggle.interactable = canModGroupInfo;
            _groupConstInfoRoot.Find("BG/Confirm").gameObject.SetActive(canModGroupInfo);
            _groupConstInfoRoot.Find("BG/CanNotConfirm").gameObject.SetActive(!canModGroupInfo);

            Action<Proto_RoomConfig> del = null;
            if (canModGroupInfo)
                del = rc => { _setGroupConstInfo.RoomConfig = rc; };

            _groupConstInfoRoot.Find("BG/GroupName").GetLastChild().SetText(_setGroupConstInfo.GroupName);
            // Each toggle is found by a child name equal to the value: the enum name for CoinType,
            // and digits for the counts (PlayTimes 8 selects child "8"). Every possible value
            // needs a matching child.
            _groupConstInfoRoot.Find("BG/CoinType/" + _setGroupConstInfo.CoinType).GetComponent<Toggle>().isOn = true;
            _groupConstInfoRoot.Find("BG/GroupPlayTimes/" + _setGroupConstInfo.RoomConfig.PlayTimes).GetComponent<Toggle>().isOn = true;
            _groupConstInfoRoot.Find("BG/GroupPenTimes/" + _setGroupConstInfo.RoomConfig.PenTimes).GetComponent<Toggle>().isOn = true;
            // The lambda reads _setGroupConstInfo when clicked, so the settings dialog sees the
            // current working copy. del replaces its RoomConfig only when editing is allowed.
            _groupConstInfoRoot.Find("BG/Setting").SetBtnClick(delegate {
                Dialog.Instance.Show<MTSetUpLayer>().DialogReady =
                    mtSetUp =>
                    {
                        mtSetUp.SetRoomConfig(_setGroupConstInfo.RoomConfig, del);
                    };
            });
        }

        /// <summary>
        /// Rejects null or empty names first, then any GetUserNameLen outside 4..16 inclusive. A
        /// length of 3 fails and a length of 16 passes.
        /// </summary>
        private bool CheckGroupName(string groupName)
        {
            if (String.IsNullOrEmpty(groupName))
            {
                MsgBox.Instance.Show("请填写群组名称", MsgBoxStyle.Ok);
                return false;
            }
            if (groupName.GetUserNameLen() < 4)
            {
                MsgBox.Instance.Show("群组名称不少于2个汉字\n(或者4个字母)", MsgBoxStyle.Ok);
                return false;
            }
            if (groupName.GetUserNameLen() > 16)
            {
                MsgBox.Instance.Show("群组名称不多于8个汉字\n(或者16个字母)", MsgBoxStyle.Ok);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the active toggle of each group from its GameObject name. Enum.TryParse leaves the
        /// default coin type when parsing fails, Convert.ToUInt32 throws on non-numeric names, and
        /// First() needs one active toggle. In create mode it sends the create request, and
        /// InstanceOnCreateGroupSucceed hides the mask. In edit mode an unchanged copy (protobuf
        /// value equality) just closes the panel without sending. A changed copy is sent, and
        /// InstanceOnGroupInfoChanged closes the panel.
        /// </summary>
        private IEnumerator OnConfirmSetGroupBtnClicked()
        {
            string groupName = _groupConstInfoRoot.Find("BG/GroupName").GetLastChild()
                        .GetComponent<InputField>().text;
            if (!CheckGroupName(groupName))
                yield break;

            Enum.TryParse(((Toggle)_groupConstInfoRoot.Find("BG/CoinType").GetComponent<ToggleGroup>().ActiveToggles().First()).name,
                out Proto_CoinType coinType);
            uint groupPenTimes = Convert.ToUInt32(((Toggle)_groupConstInfoRoot.Find("BG/GroupPenTimes")
                .GetComponent<ToggleGroup>().ActiveToggles().First()).name);
            uint groupPlayTimes = Convert.ToUInt32(((Toggle)_groupConstInfoRoot.Find("BG/GroupPlayTimes")
                .GetComponent<ToggleGroup>().ActiveToggles().First()).name);
            _setGroupConstInfo.CoinType = coinType;
            _setGroupConstInfo.GroupName = groupName;
            _setGroupConstInfo.RoomConfig.PenTimes = groupPenTimes;
            _setGroupConstInfo.RoomConfig.PlayTimes = groupPlayTimes;
            if(_setConstInfoGroupId == 0)
                Tcps.Instance.SendMsg(InterfaceGene.GeneCreateGroupReq(_setGroupConstInfo));
            else
            {
                if (CurUser.Instance.AllGroupInfos[_setConstInfoGroupId]
                    .ConstInfo.Equals(_setGroupConstInfo))
                {
                    _groupConstInfoRoot.gameObject.SetActive(false);
                    yield break;
                }
                Tcps.Instance.SendMsg(
                    InterfaceGene.GeneChangeGroupConstInfoReq(
                        _setConstInfoGroupId, _setGroupConstInfo));
            }
            GlobalMask.Instance.Show(null);
        }
        
        /// <summary>
        /// Owners confirm twice and then delete the group. Other members confirm once and then
        /// leave it. Answering anything but Yes leaves the panel open. After a request is sent, the
        /// panel closes without waiting for a reply.
        /// </summary>
        private IEnumerator OnDeleteGroupInfoBtnClicked(Proto_GroupInfo groupInfo)
        {
            BoxAsyn msgBox = MsgBox.Instance.ShowWarn(
                "确认要" + groupInfo.GetGroupInfoDeleteStr() + ":\n[" + groupInfo.ConstInfo.GroupName + "]?" ,
                MsgBoxStyle.YesNo);
            yield return msgBox;
            if (msgBox.Result != MsgBoxResult.Yes) yield break;
            if (groupInfo.IsSelfOwnerGroup())
            {
                msgBox = MsgBox.Instance.ShowWarn(
                    "删除群组后，将不可恢复\n" +
                    $"群内{groupInfo.Users.Count}个成员将无家可归！\n" +
                    "确认要删除吗？？？",
                    MsgBoxStyle.YesNo);
                yield return msgBox;
                if (msgBox.Result != MsgBoxResult.Yes) yield break;
                Tcps.Instance.SendMsg(InterfaceGene.GeneDeleteGroupReq(groupInfo.GroupId));
            }
            else
            {
                // 离开群组
                Tcps.Instance.SendMsg(InterfaceGene.GeneQuitFromGroupReq(groupInfo.GroupId));
            }
            _groupConstInfoRoot.gameObject.SetActive(false);
        }

        #endregion

        #region 加入群组

        /// <summary>
        /// Background and Cancel both close the panel. Confirm runs the join coroutine.
        /// </summary>
        private void InitJoinGroup()
        {
            _joinGroupRoot = transform.Find("Other/JoinGroup");
            _joinGroupRoot.SetBtnClick(() =>
            {
                _joinGroupRoot.gameObject.SetActive(false);
            });
            _joinGroupRoot.Find("BG/Cancel").SetBtnClick(() =>
            {
                _joinGroupRoot.gameObject.SetActive(false);
            });
            _joinGroupRoot.Find("BG/Confirm").SetBtnClick(() =>
            {
                StartCoroutine(OnConfirmJoinGroupBtnClicked());
            });
        }

        /// <summary>
        /// Activates the panel first, because UpdateJoinGroups does nothing while the panel is
        /// inactive.
        /// </summary>
        private void ShowJoinGroups()
        {
            _joinGroupRoot.gameObject.SetActive(true);
            _joinGroupRoot.SetAsLastSibling();
			UpdateJoinGroups();
        }

        /// <summary>
        /// Fills up to six fixed slots from RecommendGroupInfos, ignoring any beyond six and hiding
        /// unused slots. Checking a slot writes its id into the GroupID field. Editing the field
        /// checks only the slot whose id equals the parsed text, and text that does not parse
        /// becomes 0 and unchecks all. Finally the field is set to the first recommended id.
        /// </summary>
        private void UpdateJoinGroups()
        {
            if(!_joinGroupRoot.gameObject.activeSelf) return;
            Dictionary<ulong, Toggle> groupIdToCheckBox = new Dictionary<ulong, Toggle>();
            for (var i = 0; i < 6; i++)
            {
                Transform trsf = _joinGroupRoot.Find("BG/RecommendGroups").GetChild(i);
                if (CurUser.Instance.RecommendGroupInfos.Count <= i)
                {
                    trsf.gameObject.SetActive(false);
                    continue;
                }
                trsf.gameObject.SetActive(true);
                Proto_GroupInfo tmpGroupInfo = CurUser.Instance.RecommendGroupInfos[i];

                trsf.Find("GroupName").SetText(tmpGroupInfo.ConstInfo.GroupName);
                trsf.Find("OwnerName").SetText(tmpGroupInfo.OwnerName);
                trsf.Find("PlayerNums").SetText(tmpGroupInfo.Users.Count);
                groupIdToCheckBox[tmpGroupInfo.GroupId] =
                    trsf.Find("Check").GetComponent<Toggle>();
                groupIdToCheckBox[tmpGroupInfo.GroupId].SetValueChanged(isOn =>
                {
                    if (isOn)
                    {
                        _joinGroupRoot.Find("BG/GroupID").SetText(tmpGroupInfo.GroupId);
                    }
                });
            }

            _joinGroupRoot.Find("BG/NoRecommend").gameObject.SetActive(
                CurUser.Instance.RecommendGroupInfos.Count == 0);

            _joinGroupRoot.Find("BG/GroupID").SetTextChanged(str =>
            {
                var tmpGroupId = ulong.TryParse(str, out var groupId)
                    ? groupId
                    : 0;
                foreach (KeyValuePair<ulong, Toggle> pair in groupIdToCheckBox)
                    pair.Value.isOn = pair.Key == tmpGroupId;
            });

            if (groupIdToCheckBox.Count > 0)
                _joinGroupRoot.Find("BG/GroupID").SetText(groupIdToCheckBox.First().Key);
        }

        /// <summary>
        /// A failed parse leaves inputGroupId at 0, so bad text and an explicit 0 both get the
        /// prompt. The panel closes right after sending, without waiting for a reply.
        /// </summary>
        private IEnumerator OnConfirmJoinGroupBtnClicked()
        {
            ulong.TryParse(_joinGroupRoot.Find("BG/GroupID").GetText(), out var inputGroupId);
            if (inputGroupId == 0)
            {
                MsgBox.Instance.Show("请填写群组ID！", MsgBoxStyle.Ok);
                yield break;
            }
            Tcps.Instance.SendMsg(InterfaceGene.GeneJoinGroupReq(inputGroupId));
            _joinGroupRoot.gameObject.SetActive(false);
        }
        #endregion

        #region 匹配中

        /// <summary>
        /// Finds the matching panel and builds its scroll list. Rows are filled later by
        /// UpdateMatchingInfo.
        /// </summary>
        private void InitMatching()
        {
            _matchingRoot = transform.Find("Other/Matching");
            _matchingScrollList = new ScrollList(_matchingRoot.Find("Scroll View").GetComponent<ScrollRect>());
        }

        /// <summary>
        /// Shows the first three matching users in three slots. With one matching user, slot 0
        /// shows and slots 1–2 are hidden.
        /// </summary>
        private void UpdateMatchingGroupItem(Transform trsf, Proto_GroupInfo groupInfo)
        {
            var matchingUsers = groupInfo.GetMatchingUsers();
            trsf.Find("GroupName").GetLastChild().SetText(groupInfo.ConstInfo.GroupName);
            for (var i = 0; i < 3; i++)
            {
                Transform itemTrsf = trsf.Find("GroupItem").GetChild(i);
                if (matchingUsers.Count > i)
                {
                    Proto_User user = matchingUsers[i];
                    itemTrsf.gameObject.SetActive(true);
                    itemTrsf.GetLastChild().SetText(user.UserName.GetUserNameStr());
                }
                else
                    itemTrsf.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Always clears first, so leaving the matching state empties the panel. It refills from
        /// SelfMatchingGroups only while Matching, and each id there must be a key in
        /// AllGroupInfos.
        /// </summary>
        private void UpdateMatchingInfo()
        {
            _matchingScrollList.Clear();
            _matchingScrollItem.Clear();

            if (!Matching) return;

            _matchingScrollList.SetData(CurUser.Instance.SelfMatchingGroups.Count, (trsf, i) =>
            {
                Proto_GroupInfo groupInfo = CurUser.Instance.AllGroupInfos[CurUser.Instance.SelfMatchingGroups[i]];
                _matchingScrollItem[groupInfo.GroupId] = trsf;
                UpdateMatchingGroupItem(trsf, groupInfo);
            });
        }

        #endregion

        #region 群组详情

        /// <summary>
        /// Every child of "Cancels" closes the details panel.
        /// </summary>
        private void InitGroupDetails()
        {
            _groupDetailsRoot = transform.Find("Other/GroupDetails");
            Transform cancels = _groupDetailsRoot.Find("Cancels");
            for (var i = 0; i < cancels.childCount; i++)
                cancels.GetChild(i).SetBtnClick(() =>
                {
                    _groupDetailsRoot.gameObject.SetActive(false);
                });
            _userScrollList = new ScrollList(_groupDetailsRoot.Find("BG/Scroll View").GetComponent<ScrollRect>());
        }

        /// <summary>
        /// Does nothing while the panel is hidden, so event handlers may call it freely. An
        /// argument of 0 redraws the group already shown. The member list is rebuilt and
        /// _userScrollItem is keyed by user id, and FixGroupInfo opens the group-info panel in edit
        /// mode for this group.
        /// </summary>
        private void UpdateGroupDetails(ulong groupId = 0)
        {
            if(!_groupDetailsRoot.gameObject.activeSelf) return;
            if (groupId == 0) groupId = _groupDetailGroupId;

            _groupDetailGroupId = groupId;
            _userScrollList.Clear();
            _userScrollItem.Clear();

            Proto_GroupInfo groupInfo = CurUser.Instance.AllGroupInfos[groupId];
            List<GroupUserInfo> allUserInfos = groupInfo.GetAllUserInfo();

            _groupDetailsRoot.Find("BG/FixGroupInfo").SetBtnClick(() =>
            {
                ShowGroupConstInfoPanel(groupId);
            });
            _groupDetailsRoot.Find("BG/GroupName").GetLastChild().SetText(groupInfo.ConstInfo.GroupName);
            _groupDetailsRoot.Find("BG/GroupOwner").GetLastChild().SetText(groupInfo.OwnerName);
            _groupDetailsRoot.Find("BG/CoinType").GetLastChild().SetText(groupInfo.ConstInfo.CoinType.GetNameStr());
            _groupDetailsRoot.Find("BG/PenTimes").GetLastChild().SetText(groupInfo.ConstInfo.RoomConfig.PenTimes.GetPenTimesStr());
            _groupDetailsRoot.Find("BG/PlayTimes").GetLastChild().SetText(groupInfo.ConstInfo.RoomConfig.PlayTimes);

            _userScrollList.SetData(allUserInfos.Count, (trsf, index) =>
            {
                GroupUserInfo userInfo = allUserInfos[index];
                _userScrollItem[userInfo.User.UserId] = trsf;
                SetGroupDetailsItemData(trsf, userInfo, groupInfo);
            });
            UpdateGroupDetailsOnlineUsers(groupId);
        }

        /// <summary>
        /// Refreshes the "online / total" label only when groupId is the group shown in details.
        /// </summary>
        private void UpdateGroupDetailsOnlineUsers(ulong groupId)
        {
            if(groupId != _groupDetailGroupId) return;
            Proto_GroupInfo groupInfo = CurUser.Instance.AllGroupInfos[groupId];
            List<Proto_User> onlineUsers = groupInfo.GetOnlineUsers();
            var onlineNumsStr = $"{onlineUsers.Count} / {groupInfo.Users.Count}";
            _groupDetailsRoot.Find("BG/GroupUserNum").SetText(onlineNumsStr);
        }

        /// <summary>
        /// Hides a child named "&lt;status&gt;BG" for every GroupUserStatus name, then shows the
        /// one for status, for example "OnlineBG". Each enum name needs such a child.
        /// </summary>
        private void SetGroupDetailsUserBG(Transform trsf, GroupUserStatus status)
        {
            foreach (var statusName in Enum.GetNames(typeof(GroupUserStatus)))
            {
                trsf.Find(statusName + "BG").gameObject.SetActive(false);
            }
            trsf.Find(status + "BG").gameObject.SetActive(true);
        }

        /// <summary>
        /// The action button appears only for the owner and never on the owner's own row. It
        /// approves join requests for Asking users and removes everyone else. "Matching" wins over
        /// "Gaming" when both apply. AllMatchingData must hold the group id and AllUserStates the
        /// user id.
        /// </summary>
        private void SetGroupDetailsItemData(Transform trsf, GroupUserInfo userInfo, Proto_GroupInfo groupInfo)
        {
            SetGroupDetailsUserBG(trsf, userInfo.GroupUserStatus);

            trsf.Find("Button").GetChild(0).SetText( userInfo.GroupUserStatus.GetNameStr());
            trsf.Find("Button").gameObject.SetActive(groupInfo.IsSelfOwnerGroup() &&
                                                     userInfo.User.UserId != CurUser.Instance.RedisUser.UserId);
            trsf.Find("Leader").gameObject.SetActive(groupInfo.OwnerId == userInfo.User.UserId);
            if (userInfo.GroupUserStatus == GroupUserStatus.Asking)
            {
                trsf.Find("Button").SetBtnClick(() =>
                {
                    StartCoroutine(OnAskingUserApplyBtnClicked(userInfo.User.UserId, groupInfo.GroupId));
                });
            }
            else
            {
                trsf.Find("Button").SetBtnClick(() =>
                {
                    StartCoroutine(OnFireUserBtnClicked(userInfo.User.UserId, groupInfo.GroupId, userInfo.User.UserName));
                });
            }
            trsf.Find("UserName").GetLastChild().SetText(userInfo.User.UserName);
            trsf.Find("PlayTimes").GetLastChild().SetText(userInfo.UserInfoEx.PlayTimes);
            trsf.Find("CostTime").GetLastChild().SetText(userInfo.UserInfoEx.CostTime.TrimTo2());

            trsf.Find("Gaming").gameObject.SetActive(false);
            trsf.Find("Matching").gameObject.SetActive(false);
            if (CurUser.Instance.AllMatchingData[groupInfo.GroupId].Contains(userInfo.User.UserId))
            {
                trsf.Find("Matching").gameObject.SetActive(true);
            }
            else if (CurUser.Instance.AllUserStates[userInfo.User.UserId] == Proto_UserState.Fighting)
            {
                trsf.Find("Gaming").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Yes approves and No refuses. Cancel, or any other result, sends nothing and leaves the
        /// request pending.
        /// </summary>
        private IEnumerator OnAskingUserApplyBtnClicked(ulong userId, ulong groupId)
        {
            BoxAsyn msgBox = MsgBox.Instance.Show(
                "是否同意玩家加入群组？",
                MsgBoxStyle.YesNoCancel);
            yield return msgBox;

            switch (msgBox.Result)
            {
                case MsgBoxResult.Yes:
                    Tcps.Instance.SendMsg(InterfaceGene.GeneApplyJoinGroupReq(userId, groupId));
                    break;
                case MsgBoxResult.No:
                    Tcps.Instance.SendMsg(InterfaceGene.GeneRefuseJoinGroupReq(userId, groupId));
                    break;
            }
        }

        /// <summary>
        /// Sends the removal only on Yes.
        /// </summary>
        private IEnumerator OnFireUserBtnClicked(ulong userId, ulong groupId, string userName)
        {
            BoxAsyn msgBox = MsgBox.Instance.Show(
                "确定要踢出成员[" + userName + "]?",
                MsgBoxStyle.YesNo);
            yield return msgBox;
            if (msgBox.Result == MsgBoxResult.Yes)
            {
                Tcps.Instance.SendMsg(InterfaceGene.GeneFireUserInGroupReq(userId, groupId));
            }
        }
        #endregion

        /// <summary>
        /// Background and Cancel close the popup. Confirm runs the transfer coroutine.
        /// </summary>
        private void InitGiveMoney()
        {
            _giveMoneyRoot = transform.Find("Other/GiveMoneyPanel");
            _giveMoneyRoot.Find("BG/Confirm").SetBtnClick(() =>
            {
                StartCoroutine(OnGiveMoneyConfirmBtnClicked());
            });
            _giveMoneyRoot.SetBtnClick(() =>
            {
                _giveMoneyRoot.gameObject.SetActive(false);
            });
            _giveMoneyRoot.Find("BG/Cancel").SetBtnClick(() =>
            {
                _giveMoneyRoot.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// The amount is entered in whole units, while Coin holds hundredths, as the ×100 check and
        /// /100f display show. With Coin 12345 (123.45) and money 100, 10000 ≤ 12345 passes and
        /// 23.45 is shown as remaining. Non-numeric text makes Convert throw before any message
        /// appears.
        /// </summary>
        private IEnumerator OnGiveMoneyConfirmBtnClicked()
        {
            var money = Convert.ToUInt32(_giveMoneyRoot.Find("BG/Money").GetLastChild().GetComponent<InputField>().text);
            if (money == 0)
            {
                MsgBox.Instance.ShowWarn("赠与数量必须大于0!", MsgBoxStyle.Ok);
                yield break;
            }
            if (money * 100L > CurUser.Instance.UserInfoEx.Coin)
            {
                MsgBox.Instance.ShowWarn("剩余代币不足！!", MsgBoxStyle.Ok);
                yield break;
            }

            var id = Convert.ToUInt64(_giveMoneyRoot.Find("BG/UserId").GetLastChild().GetComponent<InputField>().text);
            if (id == 0)
            {
                MsgBox.Instance.ShowWarn("用户Id必须大于0!", MsgBoxStyle.Ok);
                yield break;
            }

            BoxAsyn msgBox = MsgBox.Instance.Show(
                "确认赠与",
                $"确认赠与用户ID:[{id}]\n代币[{money}]个?\n" +
                $"赠与后账户剩余{CurUser.Instance.UserInfoEx.Coin / 100f - money}。",
                MsgBoxStyle.YesNo);
            yield return msgBox;
            if (msgBox.Result != MsgBoxResult.Yes) yield break;
            // The transfer goes through Https, not Tcps, and the popup closes without waiting for
            // a reply.
            Https.Instance.SendMsg(InterfaceGene.GeneGiveMoneyToOthersReq(money * 100, id));
            _giveMoneyRoot.gameObject.SetActive(false);
        }

        #endregion

        #endregion

        #region 响应函数

        /// <summary>
        /// Redraws the join popup, which does nothing unless it is open.
        /// </summary>
        private void InstanceOnRecommendGroupsChanged()
        {
            UpdateJoinGroups();
        }

        /// <summary>
        /// A new group rebuilds both group lists and the join popup.
        /// </summary>
        private void InstanceOnGroupInfoAdd(ulong obj)
        {
            UpdateGroupInfo();
            UpdateJoinGroups();
        }

        /// <summary>
        /// Hides the removed group's rows instead of rebuilding the lists, and closes the details
        /// panel. Placeholders reappear once JoinGroupIds is empty.
        /// </summary>
        private void InstanceOnBeFiredFromGroup(ulong groupId)
        {
            _groupDetailsRoot.gameObject.SetActive(false);
            if (_groupSelectScrollItem.ContainsKey(groupId))
                _groupSelectScrollItem[groupId].gameObject.SetActive(false);
            if (_rightGroupInfoScrollItem.ContainsKey(groupId))
                _rightGroupInfoScrollItem[groupId].gameObject.SetActive(false);
            if (_matchingScrollItem.ContainsKey(groupId))
                _matchingScrollItem[groupId].gameObject.SetActive(false);
            if(_groupDetailGroupId == groupId) _groupDetailsRoot.gameObject.SetActive(false);
            if (CurUser.Instance.RedisUser.JoinGroupIds.Count == 0)
            {
                foreach (var trsf in _noGroupPrompt)
                    trsf.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Closes the group-info panel if it is editing this group. UpdateGroupDetails() redraws
        /// whichever group the details panel shows, if it is open.
        /// </summary>
        private void InstanceOnGroupInfoChanged(ulong groupId)
        {
            if (groupId == _setConstInfoGroupId)
                _groupConstInfoRoot.gameObject.SetActive(false);
            SetRightGroupInfoListItem(groupId);
            SetSelectGroupItem(groupId); 
            UpdateGroupDetails();
        }

        /// <summary>
        /// Refreshes the left panel for the current user, and the stats of a member row if one is
        /// bound for userId.
        /// </summary>
        private void InstanceOnUpdateUserInfo(ulong userId)
        {
            if (CurUser.Instance.RedisUser.UserId == userId)
            {
                UpdateLeft();
            }
            if (_userScrollItem.ContainsKey(userId))
            {
                Transform trsf = _userScrollItem[userId];
                Proto_UserInfoEx userInfoEx = CurUser.Instance.AllUserInfoEx[userId];
                trsf.Find("PlayTimes").GetLastChild().SetText(userInfoEx.PlayTimes);
                trsf.Find("CostTime").GetLastChild().SetText(userInfoEx.CostTime.TrimTo2());
            }
        }

        /// <summary>
        /// Clearing Matching before UpdateMatchingInfo makes that call empty the panel. It also
        /// hides the mask raised by CancelMatch.
        /// </summary>
        private void InstanceOnMatchCanceled()
        {
            Matching = false;
            UpdateMatchingInfo();
            GlobalMask.Instance.Hide();
            if(_cancelMatchGoBack) base.OnGoBackBtnClicked();
        }

        /// <summary>
        /// Hides the mask from OnMatchConfirmClicked in both cases. On success it sets Matching
        /// before UpdateMatchingInfo, because that method fills rows only while matching.
        /// </summary>
        private void InstanceOnStartMatch(bool succeed)
        {
            GlobalMask.Instance.Hide();
            if (succeed)
            {
                Matching = true;
                _selectGroupRoot.gameObject.SetActive(false);
                UpdateMatchingInfo();
            }
            else
            {
                MsgBox.Instance.Show("匹配失败!", MsgBoxStyle.Ok);
            }
        }

        /// <summary>
        /// Hides the mask and the create panel, then rebuilds both lists to include the new group.
        /// </summary>
        private void InstanceOnCreateGroupSucceed(Proto_GroupInfo obj)
        {
            GlobalMask.Instance.Hide();
            _groupConstInfoRoot.gameObject.SetActive(false);
            MsgBox.Instance.Show("创建成功!", MsgBoxStyle.Ok);
            UpdateGroupInfo();
        }

        /// <summary>
        /// Takes the first group in AllGroupInfos enumeration order that contains the user, so only
        /// one right-hand row is refreshed even when the user shares several groups. If no such
        /// group or row exists, it returns before the details-row update below.
        /// </summary>
        private void InstanceOnGroupUserStateChanged(ulong userId, Proto_UserState userState)
        {
            #region 群组列表内容更新

            ulong groupId = 0;
            foreach (var pair in CurUser.Instance.AllGroupInfos
                                .Where(pair => pair.Value.Users.Any(s => s.UserId == userId)))
            {
                groupId = pair.Key;
                break;
            }
            if (groupId == 0 ||
                !_rightGroupInfoScrollItem.ContainsKey(groupId))
                return;
            Transform rightTrsf = _rightGroupInfoScrollItem[groupId];
            Proto_GroupInfo groupInfo = CurUser.Instance.AllGroupInfos[groupId];
            UpdateRightOnlineUsers(rightTrsf, groupInfo);
            UpdateGroupDetailsOnlineUsers(groupId);
            #endregion

            #region 群组详情列表内容更新

            if (_userScrollItem.ContainsKey(userId))
            {
                Transform trsf = _userScrollItem[userId];
                // Any state other than Fighting or Online shows as Outline.
                SetGroupDetailsUserBG(trsf, userState == Proto_UserState.Fighting
                    ? GroupUserStatus.Fighting
                    : userState == Proto_UserState.Online
                        ? GroupUserStatus.Online
                        : GroupUserStatus.Outline);
                // Matches the Fighting branch of the background choice above.
                trsf.Find("Gaming").gameObject.SetActive(userState == Proto_UserState.Fighting);
            }
            #endregion
        }

        /// <summary>
        /// Uses the pushed id list for the picker count and the details markers. The matching-panel
        /// row instead reads GetMatchingUsers from the cached group.
        /// </summary>
        private void InstanceOnMatchingGroupChanged(ulong groupId, RepeatedField<ulong> matchingUserId)
        {

            if (_groupSelectScrollItem.ContainsKey(groupId))
            {
                _groupSelectScrollItem[groupId].Find("Matching").GetLastChild()
                    .SetText(matchingUserId.Count);
            }

            if (groupId == _groupDetailGroupId)
            {
                foreach (var pair in _userScrollItem)
                {
                    pair.Value.Find("Matching").gameObject.SetActive(matchingUserId.Contains(pair.Key));
                }
            }

            if (Matching && _matchingScrollItem.ContainsKey(groupId))
            {
                UpdateMatchingGroupItem(_matchingScrollItem[groupId], CurUser.Instance.AllGroupInfos[groupId]);
            }
        }

        /// <summary>
        /// Rebuilds the picker and the right list. Both end with the same placeholder state, since
        /// they read the same JoinGroupIds.
        /// </summary>
        private void UpdateGroupInfo()
        {
            UpdateSelectGroupInfo();
            UpdateRightGroupInfo();
        }

        #endregion
    }
}
