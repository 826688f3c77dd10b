/*
 * Shows a room-creation panel whose two toggle groups are bound to a cloned working copy of the
 * user's room config. On confirm it sends that config to the server only when it differs, then
 * always requests a new room and closes every dialog. Show refills the toggles from a fresh clone
 * except on a back navigation, so edits made in MTSetUpLayer survive the round trip. SetToggle and
 * ReadToggle convert between config values and toggle positions through the two lookup tables.
 */
using System.Linq;
using Mahjong.Entities;
using Mahjong.Managers.HttpManagers;
using Mahjong.UI.DialogBase;
using Mahjong.StaticData;
using UnityEngine;
using UnityEngine.UI;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using Mahjong.CS_Share;

namespace Mahjong.UI.DialogImple.SwitchLayers.Layers
{
    public class CreateRoomLayer : BaseLayerSwitch
    {
        /// <summary>
        /// Maps a PlayTimes value to the sibling index of its toggle, so 4 selects the third child
        /// of the group. ReadToggle searches this table in reverse, so each index must appear only
        /// once.
        /// </summary>
        private static readonly SafeDict<uint, int> PlayTimeToIndex = new SafeDict<uint, int>
        {
            { 1, 0 },
            { 2, 1 },
            { 4, 2 },
        };

        /// <summary>
        /// Same scheme for PenTimes: 0, 1 and 10 select the first, second and third toggle.
        /// </summary>
        private static readonly SafeDict<uint, int> PenTimeToIndex = new SafeDict<uint, int>
        {
            { 0, 0 },
            { 1, 1 },
            { 10, 2 },
        };

        private ToggleGroup _playTimeToggle;

        private ToggleGroup _penTimeToggle;

        private GameObject _mtAlert;

        /// <summary>
        /// Working copy edited by this layer and replaced by MTSetUpLayer's callback; compared
        /// against CurUser's config on confirm.
        /// </summary>
        private Proto_RoomConfig _curRoomConfig;

        protected override float BgAlpha => 0.3f;

        protected override void Awake()
        {
            base.Awake();
            _playTimeToggle = LeftTrsf.Find("PlayTimes").GetComponentInChildren<ToggleGroup>();
            _penTimeToggle = RightTrsf.Find("PenTimes").GetComponentInChildren<ToggleGroup>();
            BottomTrsf.Find("Confirm").GetComponent<Button>().onClick.AddListener(OnConfirmBtnClicked);
            Button mtSetUPBtn = RightTrsf.Find("MTSetUp").GetComponent<Button>();
            mtSetUPBtn.onClick.AddListener(OnMTSetUpBtnClicked);
            _mtAlert = mtSetUPBtn.transform.Find("Alert").gameObject;
        }

        public override void Show(bool noAnim, bool isBack)
        {
            // The MT set-up alert stays visible until the stored flag is 1, and that flag is set
            // only when an MT edit is confirmed.
            _mtAlert.SetActive(PlayerPrefs.GetInt(ConstLocalKey.MTAlert) != 1);
            // The clone keeps edits out of CurUser's config. On a back navigation the existing
            // working copy, possibly changed by MTSetUpLayer, is kept and the toggles are left as
            // they were.
            if (!isBack) SetConfigs(CurUser.Instance.RoomConfig.Clone());
            base.Show(noAnim, isBack);
        }

        private void OnConfirmBtnClicked()
        {
            // Toggle state is written into the working copy only here, so the save request below
            // carries the latest selection.
            ReadConfigs();
            // The save request is skipped when nothing changed; the create request below is sent
            // either way.
            if (!_curRoomConfig.Equals(CurUser.Instance.RoomConfig))
            {
                Https.Instance.SendMsg(InterfaceGene.GeneSaveRoomConfigReq(_curRoomConfig));
            }
            Https.Instance.SendMsg(InterfaceGene.GeneCreateRoomReq());
            Dialog.Instance.CloseAll(false);
        }

        private void OnMTSetUpBtnClicked()
        {
            _mtAlert.SetActive(false);
            // Passing a non-null callback makes MTSetUpLayer editable. Its confirmed config
            // replaces the working copy, so the toggle values read on confirm are written onto
            // that new object.
            Dialog.Instance.Show<MTSetUpLayer>().DialogReady = mtSetUp => mtSetUp.SetRoomConfig(_curRoomConfig, rc =>
            {
                PlayerPrefs.SetInt(ConstLocalKey.MTAlert, 1);
                _curRoomConfig = rc;
            });
        }

        private void SetConfigs(Proto_RoomConfig roomConfig)
        {
            _curRoomConfig = roomConfig;
            SetToggle(PlayTimeToIndex, _playTimeToggle, _curRoomConfig.PlayTimes);
            SetToggle(PenTimeToIndex, _penTimeToggle, _curRoomConfig.PenTimes);
        }

        private void ReadConfigs()
        {
            _curRoomConfig.PlayTimes = ReadToggle(PlayTimeToIndex, _playTimeToggle);
            _curRoomConfig.PenTimes = ReadToggle(PenTimeToIndex, _penTimeToggle);
        }

        private void SetToggle(SafeDict<uint, int> timeToIndex, ToggleGroup toggleGroup, uint times)
        {
            // For example, PlayTimes 2 gives index 1, which turns on the second child; the
            // ToggleGroup then turns the others off.
            int index = timeToIndex[times];
            toggleGroup.transform.GetChild(index).GetComponent<Toggle>().isOn = true;
        }

        private uint ReadToggle(SafeDict<uint, int> timeToIndex, ToggleGroup toggleGroup)
        {
            // Takes the first active toggle's sibling position and returns the key stored with
            // that index. For example, the third toggle (index 2) in the pen group yields 10.
            int onIndex = toggleGroup.ActiveToggles().First().transform.GetSiblingIndex();
            return timeToIndex.First(s => s.Value == onIndex).Key;
        }
    }
}
