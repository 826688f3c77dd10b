/*
 * Lists the player's past games in a scroll list and opens RankLayer for a game when its row is
 * tapped. History is fetched over HTTP on the first show and after each scene switch; otherwise
 * the list cached on CurUser is reused. Event handlers are subscribed in Start and removed in
 * OnDestroy. Tapping a row requests that game's details, and the reply event opens RankLayer with
 * its hu records, users and config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf.Collections;
using Mahjong.CS_Share;
using Mahjong.Managers.HttpManagers;
using Mahjong.MonoBases;
using Mahjong.StaticData;
using Mahjong.StaticHelpers.Extensions;
using Mahjong.UI.DialogBase;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong.UI.DialogImple.SwitchLayers.Layers
{
    public class RankHistoryLayer : BaseLayerSwitch
    {
        private ScrollList _scrollList;
        private GameObject _none;
        
        /// <summary>
        /// True once history has been fetched since the last scene switch; PreSceneSwitch resets
        /// it.
        /// </summary>
        private bool _dataValid;

        protected override void Awake()
        {
            base.Awake();
            _scrollList = new ScrollList(TopTrsf.GetComponentInChildren<ScrollRect>(), true);
            _none = TopTrsf.Find("None").gameObject;
            _none.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();
            HttpActions.Instance.GetRankHistorySucceed += InstanceOnGetRankHistorySucceed;
            HttpActions.Instance.GetGameInfoSucceed += InstanceOnGetGameInfoSucceed;
            GameController.Instance.PreSceneSwitch += InstanceOnPreSceneSwitch;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            HttpActions.Instance.GetRankHistorySucceed -= InstanceOnGetRankHistorySucceed;
            HttpActions.Instance.GetGameInfoSucceed -= InstanceOnGetGameInfoSucceed;
            GameController.Instance.PreSceneSwitch -= InstanceOnPreSceneSwitch;
        }

        public override void Show(bool noAnim, bool isBack)
        {
            if (!isBack)
            {
                // On a back navigation the list is left untouched and nothing is requested.
                _scrollList.Clear();
                if (!_dataValid)
                {
                    Https.Instance.SendMsg(InterfaceGene.GeneGetRankHistoryReq());
                }
                else
                {
                    UpdateRankHistory();
                }
            }
            base.Show(noAnim, isBack);
        }

        private void InstanceOnPreSceneSwitch()
        {
            _dataValid = false;
        }

        private void InstanceOnGetRankHistorySucceed(RepeatedField<Proto_UserGame> userGames)
        {
            CurUser.Instance.RankHistory.Clear();
            CurUser.Instance.RankHistory.AddRange(userGames);
            // Orders entries newest first by DateTime.
            CurUser.Instance.RankHistory.Sort((a, b) => a.DateTime - b.DateTime > 0 ? -1 : 1);
            _dataValid = true;
            UpdateRankHistory();
        }

        private void InstanceOnGetGameInfoSucceed(RepeatedField<Proto_User> users, Proto_RoomConfig roomConfig, RepeatedField<Proto_HuInfo> huInfos)
        {
            Dialog.Instance.Show<RankLayer>().DialogReady = layer =>
            {
                layer.SetRank(huInfos, users, roomConfig);
            };
        }

        private void UpdateRankHistory()
        {
            // Gives the list the entry count and SetItem, which fills a row from RankHistory by
            // index.
            _scrollList.SetData(CurUser.Instance.RankHistory.Count, SetItem);
            _none.SetActive(CurUser.Instance.RankHistory.Count == 0);
        }

        private void SetItem(Transform trsf, int index)
        {
            Proto_UserGame userGame = CurUser.Instance.RankHistory[index];
            trsf.Find("Index").GetComponent<Text>().text = (index + 1).ToString();
            Transform itemBg = trsf.Find("ItemBg");
            // Rows can be refilled, so old listeners are removed before this index is bound.
            itemBg.GetComponent<Button>().onClick.RemoveAllListeners();
            itemBg.GetComponent<Button>().onClick.AddListener(() => OnItemClicked(index));
            // DateTime is read as .NET ticks.
            itemBg.Find("Time").GetComponent<Text>().text = new DateTime(userGame.DateTime).ToString("yyyy-MM-dd HH:mm");
            itemBg.Find("RoomId").GetComponent<Text>().text = userGame.RoomId.ToString();
            itemBg.Find("PlayTimes").GetComponent<Text>().text = userGame.PlayTimes.ToString();
            Text win = itemBg.Find("Win").GetComponent<Text>();
            Text lose = itemBg.Find("Lose").GetComponent<Text>();
            // Both texts are cleared so that only one of them shows the score; a score of zero
            // shows under win.
            win.text = null;
            lose.text = null;
            if (userGame.SelfGoal < 0)
            {
                lose.text = userGame.SelfGoal.ToString();
            }
            else
            {
                win.text = userGame.SelfGoal.ToString();
            }
            Transform namesTrsf = itemBg.Find("Users");
            // Each child slot i shows UserNames[i] shortened by GetUserNameStr(3), with its
            // outline reset first.
            for (int i = 0; i < namesTrsf.childCount; i++)
            {
                namesTrsf.GetChild(i).GetComponentInChildren<Outline>().enabled = false;
                namesTrsf.GetChild(i).GetComponentInChildren<Text>().text = userGame.UserNames[i].GetUserNameStr(3);
            }
            // The current user is found by comparing each shown text with their own shortened
            // name. The outline is enabled only when exactly one slot matches, so two players with
            // the same shortened name leave no highlight.
            List<Text> namesImages = namesTrsf.GetComponentsInChildren<Text>().Where(s => s.text == CurUser.Instance.RedisUser.UserName.GetUserNameStr(3)).ToList();
            if (namesImages.Count == 1)
            {
                namesImages[0].transform.parent.GetComponentInChildren<Outline>().enabled = true;
            }
        }

        private void OnItemClicked(int index)
        {
            ulong gameId = CurUser.Instance.RankHistory[index].GameId;
            Https.Instance.SendMsg(InterfaceGene.GeneGetGameInfoReq(gameId));
        }
    }
}
