/*
 * Edits a room config's per-hu-item goals and flags on eighteen rows, nine from the left panel and
 * nine from the right. SetRoomConfig works on a clone, and the layer is editable only when a
 * confirm callback is given; without one the rows are locked and the confirm button is hidden.
 * SetConfig binds row i to hu item i and fills it. On confirm, ReadConfig rebuilds the goals and
 * item lists from the rows, copies the Fa settings to Zhong3 and Bai3, and sorts the lists. The
 * clone then goes to the callback and the layer closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Mahjong.StaticData;
using Mahjong.UI.DialogBase;
using Proto.ProtoInterface;
using Resources = UnityEngine.Resources;
using Mahjong.CS_Share.Statics;

namespace Mahjong.UI.DialogImple.SwitchLayers.Layers
{
    public class MTSetUpLayer : BaseLayerSwitch
    {
        /// <summary>
        /// Row i corresponds to the Proto_HuItems value i, with the left panel's rows first.
        /// </summary>
        private readonly List<Line> _allLine = new List<Line>();

        private bool _canWrite = true;

        private Proto_RoomConfig _curRoomConfig;
        private Action<Proto_RoomConfig> _configConfirmDel;

        private GameObject _confirmObj;

        public void SetRoomConfig(Proto_RoomConfig roomConfig, Action<Proto_RoomConfig> confirmDel = null)
        {
            // A null callback means view only: the inputs are locked and the confirm button is
            // hidden.
            _canWrite = confirmDel != null;
            _confirmObj.SetActive(_canWrite);
            _configConfirmDel = confirmDel;
            SetConfig(roomConfig.Clone());
        }

        private class Line
        {
            public Line(Transform rootTrsf)
            {
                Title = rootTrsf.Find("Title").GetComponent<RawImage>();
                TitleStr = rootTrsf.Find("Title").Find("Text").GetComponent<Text>();
                Goal = rootTrsf.Find("Goal").GetComponent<InputField>();
                Double = rootTrsf.Find("Double").GetComponent<Toggle>();
                CanHu = rootTrsf.Find("CanHu").GetComponent<Toggle>();
                TitleStr.fontStyle = FontStyle.Bold;
            }
            
            public RawImage Title { get; }

            public Text TitleStr { get; }

            public InputField Goal { get; }

            public Toggle Double { get; }

            public Toggle CanHu { get; }

            public Proto_HuItems HuItem { get; set; }
        }

        protected override float BgAlpha => 0.6f;

        protected override void Awake()
        {
            base.Awake();
            Transform leftBgTrsf = LeftTrsf.Find("Bg");
            // Children named 1 to 9 in each panel, giving 18 rows in order.
            for (int i = 1; i < 10; i++)
            {
                _allLine.Add(new Line(leftBgTrsf.Find($"{i}")));
            }

            Transform rightBgTrsf = RightTrsf.Find("Bg");
            for (int i = 1; i < 10; i++)
            {
                _allLine.Add(new Line(rightBgTrsf.Find($"{i}")));
            }
            
            Button confirmBtn = BottomTrsf.Find("Confirm").GetComponent<Button>();
            confirmBtn.onClick.AddListener(OnConfirmBtnClicked);
            _confirmObj = confirmBtn.gameObject;
            _confirmObj.SetActive(true);
        }

        private void OnConfirmBtnClicked()
        {
            ReadConfig();
            // The callback receives the same clone this layer edited.
            _configConfirmDel?.Invoke(_curRoomConfig);
            Dialog.Instance.CloseCur(false);
        }
        
        private void SetConfig(Proto_RoomConfig roomConfig)
        {
            _curRoomConfig = roomConfig;
            for (int i = 0; i < _allLine.Count; i++)
            {
                Line line = _allLine[i];
                // Binds the row to the enum value equal to its position, so the enum order decides
                // which item each row shows and which image is loaded.
                line.HuItem = (Proto_HuItems)i;
                line.Title.texture = Resources.Load<Texture>($"Images/MainView/MingTang/{line.HuItem}");
                line.TitleStr.enabled = false;
                // HuGoals is keyed by the item's numeric value.
                line.Goal.text = _curRoomConfig.HuGoals[(uint)line.HuItem].ToString();
                line.Double.isOn = _curRoomConfig.DoubleGoalHuItems.Contains(line.HuItem);
                line.CanHu.isOn = _curRoomConfig.CanHuItems.Contains(line.HuItem);
                
                line.Goal.interactable = _canWrite;
                // Items in CanNotInDouble or CanNotInCanHu keep these toggles locked even when the
                // layer is editable.
                line.Double.interactable = _canWrite && !RoomConfigEx.CanNotInDouble.Contains(line.HuItem);
                line.CanHu.interactable = _canWrite && !RoomConfigEx.CanNotInCanHu.Contains(line.HuItem);
            }
        }

        private void ReadConfig()
        {
            // Both lists are cleared and rebuilt from the toggles, so unchecked items drop out.
            // HuGoals entries are overwritten in place.
            _curRoomConfig.DoubleGoalHuItems.Clear();
            _curRoomConfig.CanHuItems.Clear();
            foreach (Line line in _allLine)
            {
                // Convert.ToUInt32 throws on text that is not a non-negative integer within uint
                // range.
                _curRoomConfig.HuGoals[(uint)line.HuItem] = Convert.ToUInt32(line.Goal.text);
                if (line.Double.isOn)
                {
                    _curRoomConfig.DoubleGoalHuItems.Add(line.HuItem);
                }
                if (line.CanHu.isOn)
                {
                    _curRoomConfig.CanHuItems.Add(line.HuItem);
                }
            }
            // Zhong3 and Bai3 have no line of their own and take the Fa item's goal and
            // flags.
            CopyHuItemConfig(Proto_HuItems.Fa, Proto_HuItems.Zhong3);
            CopyHuItemConfig(Proto_HuItems.Fa, Proto_HuItems.Bai3);
            
            // Sorting runs last, after the Zhong3 and Bai3 entries have been appended at the end
            // of the lists.
            RoomConfigEx.SortItems(_curRoomConfig);
        }

        /// <summary>
        /// Copies the goal, and adds toHuItem to each list that holds fromHuItem. It never removes
        /// toHuItem, so it relies on ReadConfig having cleared both lists.
        /// </summary>
        private void CopyHuItemConfig(Proto_HuItems fromHuItem, Proto_HuItems toHuItem)
        {
            _curRoomConfig.HuGoals[(uint)toHuItem] = _curRoomConfig.HuGoals[(uint)fromHuItem];
            if (_curRoomConfig.CanHuItems.Contains(fromHuItem))
            {
                _curRoomConfig.CanHuItems.Add(toHuItem);
            }
            if (_curRoomConfig.DoubleGoalHuItems.Contains(fromHuItem))
            {
                _curRoomConfig.DoubleGoalHuItems.Add(toHuItem);
            }
        }
    }
}
