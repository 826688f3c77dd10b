/*
 * Shows a game's final standings on four rows ordered by total score, with each player's round
 * count, wins, losses and score. SetRank without arguments reads the current room's data and shows
 * the coin balance when it is non-zero. The overload takes data passed in from elsewhere, such as
 * the history list, and hides the balance. The stored hu records also feed a button that opens
 * HuDialog with the same data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf.Collections;
using Mahjong.StaticData;
using Mahjong.UI.DialogBase;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using UnityEngine;
using UnityEngine.UI;
using Mahjong.StaticHelpers.Extensions;

namespace Mahjong.UI.DialogImple.SwitchLayers.Layers
{
    public class RankLayer : BaseLayerSwitch
    {
        /// <summary>
        /// One result row. Its texts are found by child name, and the first child is the highlight
        /// marker.
        /// </summary>
        private class UserItem
        {
            private readonly GameObject _special;
            private readonly Text _name;
            private readonly Text _total;
            private readonly Text _win;
            private readonly Text _lose;
            private readonly Text _goal;

            public UserItem(Transform trsf)
            {
                _special = trsf.GetChild(0).gameObject;
                _special.SetActive(false);
                _name = trsf.Find("Name").GetComponent<Text>();
                _name.text = null;
                _total = trsf.Find("Total").GetComponent<Text>();
                _total.text = null;
                _win = trsf.Find("Win").GetComponent<Text>();
                _win.text = null;
                _lose = trsf.Find("Lose").GetComponent<Text>();
                _lose.text = null;
                _goal = trsf.Find("Goal").GetComponent<Text>();
                _goal.text = null;
            }

            public void Highlight()
            {
                _special.SetActive(true);
            }

            public void SetInfo(string name, int total, int win, int lose, int goal)
            {
                // A row may be highlighted from an earlier rank.
                _special.SetActive(false);
                _name.text = name;
                _total.text = total.ToString();
                _win.text = win.ToString();
                _lose.text = lose.ToString();
                _goal.text = goal.ToString();
                // The score uses the lose text's color when negative and the win text's color
                // otherwise.
                _goal.color = goal < 0 ? _lose.color : _win.color;
            }
        }

        private UserItem[] _userItemTrsfs;

        private Button _showOldHuDialogBtn;

        private RepeatedField<Proto_HuInfo> _huInfos;

        private RepeatedField<Proto_User> _users;

        private Proto_RoomConfig _roomConfig;
        
        private Text _money;

        protected override void Awake()
        {
            base.Awake();
            Transform bgTrsf = TopTrsf.Find("BG");
            _showOldHuDialogBtn = bgTrsf.Find("Button").GetComponent<Button>();
            _showOldHuDialogBtn.onClick.AddListener(OnShowOldHuDialogBtnClicked);
            Transform usersTrsf = bgTrsf.Find("Users");
            // Four rows in fixed order, filled top to bottom by rank, not by seat.
            _userItemTrsfs = new UserItem[4];
            for (int i = 0; i < 4; i++)
            {
                _userItemTrsfs[i] = new UserItem(usersTrsf.GetChild(i));
            }
            _money = TopTrsf.Find("Money/Text").GetComponent<Text>();
        }

        public void SetRank()
        {
            SetRank(CurRoom.Instance.SelfRoomData.RoomData.HuInfoPerTime, CurRoom.Instance.SelfRoomData.RoomData.RoomUsers, CurRoom.Instance.SelfRoomData.RoomData.RoomConfig);
            // The overload called above has just hidden the coin line; it reappears only for a
            // non-zero balance.
            if (CurUser.Instance.UserInfoEx.Coin != 0)
            {
                _money.transform.parent.gameObject.SetActive(true);
                _money.text = CurUser.Instance.UserInfoEx.GetRealCoin().ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public void SetRank(RepeatedField<Proto_HuInfo> huInfos, RepeatedField<Proto_User> users, Proto_RoomConfig roomConfig)
        {
            _money.transform.parent.gameObject.SetActive(false);
            _huInfos = huInfos;
            _users = users;
            _roomConfig = roomConfig;
            // With no hu records the button is disabled, since HuDialog would have nothing to
            // show.
            _showOldHuDialogBtn.interactable = _huInfos.Any();
            SetInfo();
        }

        private void OnShowOldHuDialogBtnClicked()
        {
            Dialog.Instance.Show<HuDialog>().DialogReady = dialog =>
            {
                dialog.SetHuInfosData(_roomConfig, _users, _huInfos);
                dialog.SetNoAnim();
            };
        }

        private void SetInfo()
        {
            // Sums each seat's score over all rounds. HuGoals holds one signed score per seat
            // index 0 to 3.
            int[] everyUserGoals = new int[4];
            foreach (Proto_HuInfo huInfo in _huInfos)
            {
                for (int i = 0; i < 4; i++)
                {
                    everyUserGoals[i] += huInfo.HuGoals[i];
                }
            }
            
            Dictionary<int, int> keyValuePairs = new Dictionary<int, int>();
            for (int i = 0; i < everyUserGoals.Length; i++)
            {
                keyValuePairs[i] = everyUserGoals[i];
            }
            // Sorts seats by descending total, and OrderBy keeps seat order on ties. For example,
            // totals [5, -10, 20, -15] give seats 2, 0, 1, 3; the loop below takes seats in the
            // order of this result.
            Dictionary<int, int> data = keyValuePairs.OrderBy(s => -s.Value).ToDictionary(s => s.Key, o => o.Value);

            int index = 0;
            foreach (KeyValuePair<int, int> pair in data)
            {
                int userIndex = pair.Key;
                int goal = pair.Value;
                Proto_User userData = _users[userIndex];
                // A null seat is skipped without advancing index, so later players move up and the
                // unused last rows keep whatever they showed before.
                if (userData != null)
                {
                    UserItem userItem = _userItemTrsfs[index];
                    // Wins and losses count rounds where this seat scored above or below zero, so
                    // rounds at zero count in neither. Total is the number of rounds.
                    userItem.SetInfo(userData.UserName.GetUserNameStr(7), _huInfos.Count, _huInfos.Count(s => s.HuGoals[userIndex] > 0), _huInfos.Count(s => s.HuGoals[userIndex] < 0), goal);
                    // Highlight is applied after SetInfo, because SetInfo clears it.
                    if (userData.UserId == CurUser.Instance.RedisUser.UserId)
                    {
                        userItem.Highlight();
                    }
                    index++;
                }
            }
        }
    }
}
