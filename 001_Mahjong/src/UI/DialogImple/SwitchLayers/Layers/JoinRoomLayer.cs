/*
 * Runs a keypad for typing a room number into a fixed row of text slots, and sends a join request
 * over TCP as soon as the last slot is filled. CurPos is the next empty slot, and digit, delete
 * and clear all move it through its setter. That setter is what fires the request. Show clears
 * every slot first.
 */
using System.Collections.Generic;
using Mahjong.Managers.TcpManagers;
using Mahjong.UI.DialogBase;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using Mahjong.StaticData;
using UnityEngine;
using UnityEngine.UI;
using System;
using Mahjong.CS_Share;

namespace Mahjong.UI.DialogImple.SwitchLayers.Layers
{
    public class JoinRoomLayer : BaseLayerSwitch
    {
        private readonly List<Text> _roomIds = new List<Text>();
        private readonly List<Button> _btns = new List<Button>();

        private int _curPos;
        /// <summary>
        /// Setting this to the slot count is the only thing that sends the join request.
        /// </summary>
        private int CurPos
        {
            get => _curPos;
            set
            {
                _curPos = value;
                if (_curPos == _roomIds.Count)
                {
                    Tcps.Instance.SendMsg(InterfaceGene.GeneJoinRoomReq(ReadID()));
                }
            }
        }

        private uint ReadID()
        {
            // Builds the number from the slots left to right. For example, slots 0, 4, 2 give 0,
            // then 4, then 42; a leading 0 adds nothing to the value.
            uint id = 0;
            foreach (Text roomId in _roomIds)
            {
                uint toNum = Convert.ToUInt32(roomId.text);
                id *= 10;
                id += toNum;
            }
            return id;
        }
        
        protected override float BgAlpha => 0.3f;

        protected override void Awake()
        {
            base.Awake();
            // Slot order and the set of buttons come from the children under these nodes. A
            // button's name is the digit it enters.
            TopTrsf.Find("RoomIds").GetComponentsInChildren(_roomIds);
            TopTrsf.Find("Btns").GetComponentsInChildren(_btns);
            foreach (Button btn in _btns)
            {
                // Copied into a local so that each lambda captures its own button's name.
                string btnName = btn.name;
                switch (btnName)
                {
                    case "delete":
                        btn.onClick.AddListener(OnDeleteClicked);
                        break;
                    case "clear":
                        btn.onClick.AddListener(OnClearClicked);
                        break;
                    default:
                        btn.onClick.AddListener(() => OnNumClicked(btnName));
                        break;
                }
            }
        }

        public override void Show(bool noAnim, bool isBack)
        {
            OnClearClicked();
            base.Show(noAnim, isBack);
        }

        private void OnNumClicked(string btnName)
        {
            // Once every slot is full, further digits are ignored until delete or clear frees a
            // slot.
            if (CurPos == _roomIds.Count) return;
            _roomIds[CurPos].text = btnName;
            CurPos++;
        }

        private void OnDeleteClicked()
        {
            if (CurPos == 0) return;
            CurPos--;
            _roomIds[CurPos].text = string.Empty;
        }

        private void OnClearClicked()
        {
            CurPos = 0;
            foreach (Text text in _roomIds)
            {
                text.text = string.Empty;
            }
        }
    }
}
