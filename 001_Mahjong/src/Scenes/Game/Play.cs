/*
 * Handles the local player's hand and action buttons during a round. Finger events raise and lower
 * hand tiles. Holding or dragging over tiles highlights matching known tiles and shows a spotlight
 * with their count. The button row (pen, gang, pass, fa, hu, sign, unsign, play) is shown or
 * hidden from the room state in CurRoom and from the raised tile. UpIndex is the shared state:
 * every change to it recomputes the buttons. Each button click sends the matching request through
 * Tcps. Update animates tiles toward MAX_Z on the z axis when raised and back to 0 when lowered.
 */
namespace Mahjong.Scenes.Game {
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using CS_Share;
    using Entities;
    using Managers.TcpManagers;
    using MonoBases;
    using Proto;
    using Proto.ProtoInterface;
    using StaticData;
    using StaticHelpers;
    using UnityEngine;
    using UnityEngine.UI;

    public class Play : FingerTouchBase {
        private const float MAX_Z = 3f;
        private const int UP_INDEX_NONE = -1;

        /// <summary>
        /// Copy of UpIndex taken when a choose button is clicked. The handlers read it after
        /// UpIndex has already been reset.
        /// </summary>
        private int _clickUpIndex;
        private MjRoot _mjRoot;
        private Transform _movingUp;

        private Transform _mjClickHelper;

        private Transform _spotLightRoot;
        private Transform _spotLightMjRoot;
        private Text _spotLightText;

        private Button _playBtn;

        private Transform _choose;
        private float _chooseXPosDiff;
        private Button _penBtn;
        private Button _ganBtn;
        private Button _passBtn;
        private Button _faBtn;
        private Button _huBtn;
        private Button _signBtn;
        private Button _unSignBtn;
        private bool _inPenGangStatus;
        /// <summary>
        /// Sibling index under MjHelper.CurSelfUsing of the raised tile, or UP_INDEX_NONE when no
        /// tile is raised.
        /// </summary>
        private int _upIndex = UP_INDEX_NONE;

        private Transform _fingerOnTrsf;

        private int UpIndex {
            get { return _upIndex; }
            // Every assignment recomputes the buttons, even when the value does not change.
            set {
                _upIndex = value;
                UpdateBtnShowForIndex();
            }
        }

        /// <summary>
        /// Tiles still sinking back to z = 0. Update drops each one once it arrives.
        /// </summary>
        private readonly HashSet<Transform> _movingDown = new HashSet<Transform>();

        private Transform MovingUp {
            get { return _movingUp; }
            set {
                // Assigning a tile also takes it out of _movingDown, so Update never moves one
                // tile both up and down.
                _movingUp = value;
                if (_movingUp) {
                    AudioHelper.Instance.PlayAudio(AudioEffectEnum.Select);
                }

                _movingDown.Remove(_movingUp);
            }
        }

        protected override void Awake() {
            base.Awake();
            var selfCamera = ScenesExtension.FindCamera(CameraNames.SelfCamera);
            // The self camera is also used below, to find _mjClickHelper as its first child.
            Cameras.Add(selfCamera);
            Cameras.Add(ScenesExtension.FindCamera(CameraNames.MjCamera));

            _mjClickHelper = selfCamera.transform.GetChild(0);

            _mjRoot = GetComponent<MjRoot>();
            MjHelper.CurSelfUsing = transform.Find("NUsing/1");

            {
                #region 已知牌

                _spotLightRoot = GameController.Instance.Canvas.Find("SpotLight");
                _spotLightText = _spotLightRoot.GetComponentInChildren<Text>();
                _spotLightMjRoot = _spotLightRoot.Find("ObjRoot").Find("MjObj");

                #endregion
            }

            var play = GameController.Instance.Canvas.Find("Play");

            {
                #region 出牌按钮

                _playBtn = play.Find("Play").GetComponent<Button>();
                _playBtn.gameObject.SetActive(false);
                _playBtn.onClick.AddListener(() => StartCoroutine(OnPlayBtnClicked()));

                #endregion

                InitChoose(play);
            }

            TcpActions.Instance.CurPlayerChanged += OnBCurPlayerChanged;
            TcpActions.Instance.EnableTouch += InstanceOnEnableTouch;

            SelfUsing.GetOneRealNum += CheckHu;
            TcpActions.Instance.StartGame += CheckHuOnStart;

            SelfUsing.RemoveOneRealNum += HideHuBtn;

            ClearSpotLight();
            // Covers entering this scene mid-round. If play is running and not paused for a hu,
            // the buttons sync at once, and hu is checked when it is our turn to play.
            if (CurRoom.Instance.SelfRoomData.RoomData.IsStart && !CurRoom.Instance.SelfRoomData.RoomData.HuPause) {
                OnBCurPlayerChanged();
                if (CurRoom.Instance.SelfUsing.PlayWaitting) {
                    CheckHu();
                }
            }
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            TcpActions.Instance.CurPlayerChanged -= OnBCurPlayerChanged;
            TcpActions.Instance.EnableTouch -= InstanceOnEnableTouch;

            SelfUsing.GetOneRealNum -= CheckHu;
            TcpActions.Instance.StartGame -= CheckHuOnStart;

            SelfUsing.RemoveOneRealNum -= HideHuBtn;
        }

        private void InstanceOnEnableTouch() {
            ItemTouchEnabled = true;
        }

        private void OnBCurPlayerChanged() {
            // All buttons are hidden first, then only those the new state allows are turned back
            // on.
            ClearChooseBtn();
            UpdateBtnShowForIndex();
            UpdateBtnShowForPenGang();
        }

        private void UpdateBtnShowForPenGang() {
            if (CurRoom.Instance.SelfUsing.PenGangWaitting) {
                SetPenGanStatus(true);
            } else {
                // Leaves pen/gang status only if it was entered, so ClearCheckedMjItem is not run
                // needlessly.
                if (_inPenGangStatus) {
                    SetPenGanStatus(false);
                }
            }
        }

        private void SetPenGanStatus(bool isPenGang) {
            if (isPenGang) {
                ShowSpotLight(MjHelper.LastPlayedItemShowNum.ToRealNum());
                MjHelper.SetItemChecked(_mjRoot.LastPlayedItem);
            } else {
                ClearCheckedMjItem();
            }

            // Set before HideUpItem. Its UpIndex reset recomputes the buttons, and that reads this
            // flag to keep sign and unsign hidden.
            _inPenGangStatus = isPenGang;

            if (_inPenGangStatus) {
                HideUpItem();
            }

            SetChooseBtnActive(_passBtn, isPenGang);
            SetChooseBtnActive(_penBtn, isPenGang);
            // Runs after HideUpItem's recompute, so in this status the gang button follows
            // CanGangOthers and not the raised tile.
            SetChooseBtnActive(_ganBtn, isPenGang && CurRoom.Instance.SelfUsing.CanGangOthers());
        }

        private void UpdateBtnShowForIndex() {
            // With no raised tile, UP_INDEX_NONE is passed as the show number to the CanGang,
            // CanSignUp and CanUnSignUp checks.
            var showNum = UP_INDEX_NONE;
            if (_upIndex != UP_INDEX_NONE) {
                showNum = MjHelper.GetItemShowNum(MjHelper.CurSelfUsing.GetChild(_upIndex));
            }
            // The fa button appears only when the raised tile's show number is 99.
            SetChooseBtnActive(_faBtn, showNum == 99);
            SetChooseBtnActive(_ganBtn, CurRoom.Instance.SelfUsing.CanGang(showNum));
            SetChooseBtnActive(_signBtn, !_inPenGangStatus && CurRoom.Instance.SelfUsing.CanSignUp(showNum));
            SetChooseBtnActive(_unSignBtn, !_inPenGangStatus && CurRoom.Instance.SelfUsing.CanUnSignUp(showNum));
            // The play button needs both a raised tile and our turn to play.
            _playBtn.gameObject.SetActive(_upIndex != UP_INDEX_NONE && CurRoom.Instance.SelfUsing.PlayWaitting);
        }

        /// <summary>
        ///     当进入房间开始后检测是否可以胡牌
        /// </summary>
        private IEnumerator CheckHuOnStart() {
            // Returns right after checking, since the hu check is synchronous.
            CheckHu();
            yield break;
        }

        /// <summary>
        /// Takes an int only so it can subscribe to SelfUsing.GetOneRealNum. The result comes only
        /// from HuPaiProxy.
        /// </summary>
        private void CheckHu(int realNum = -1) {
            SetChooseBtnActive(_huBtn, HuPaiProxy.Instance.CheckHu());
        }

        private void HideHuBtn(int realNum = -1) {
            CurRoom.Instance.SelfRoomData.RoomData.Ghh = false;
            SetChooseBtnActive(_huBtn, false);
        }

        private void InitChoose(Transform play) {
            _choose = play.Find("Choose");
            _penBtn = _choose.Find("Pen").GetComponent<Button>();
            _ganBtn = _choose.Find("Gang").GetComponent<Button>();
            _passBtn = _choose.Find("Pass").GetComponent<Button>();
            _faBtn = _choose.Find("Fa").GetComponent<Button>();
            _huBtn = _choose.Find("Hu").GetComponent<Button>();
            _signBtn = _choose.Find("Sign").GetComponent<Button>();
            _unSignBtn = _choose.Find("UnSign").GetComponent<Button>();

            // Button spacing is taken from the first two children's editor positions. The layout
            // therefore needs at least two children under Choose.
            _chooseXPosDiff = _choose.GetChild(1).localPosition.x - _choose.GetChild(0).localPosition.x;

            for (var i = 0; i < _choose.childCount; ++i) {
                var btn = _choose.GetChild(i).gameObject.GetComponent<Button>();
                btn.gameObject.SetActive(false);
                // Added before the per-button handlers below, so it runs first. It records the
                // raised index in _clickUpIndex, lowers that tile and hides all buttons before the
                // specific action reads _clickUpIndex.
                btn.onClick.AddListener(() => {
                    {
                        _clickUpIndex = UpIndex;

                        if (UpIndex != UP_INDEX_NONE) {
                            _movingDown.Add(MjHelper.CurSelfUsing.GetChild(UpIndex));
                            UpIndex = UP_INDEX_NONE;
                        }

                        ClearChooseBtn();
                    }
                });
            }

            _huBtn.onClick.AddListener(OnHuBtnClicked);
            _signBtn.onClick.AddListener(OnSignBtnClicked);
            _unSignBtn.onClick.AddListener(OnUnSignBtnClicked);
            _passBtn.onClick.AddListener(OnPassBtnClicked);
            _penBtn.onClick.AddListener(OnPenBtnClicked);
            _faBtn.onClick.AddListener(() => StartCoroutine(OnFaBtnClicked()));
            _ganBtn.onClick.AddListener(() => StartCoroutine(OnGanBtnClicked()));
        }

        private IEnumerator OnPlayBtnClicked() {
            // Touch stays off until TcpActions raises EnableTouch.
            ItemTouchEnabled = false;
            // Waits while our own deal is in progress, so the indices sent match the hand.
            while (CurRoom.Instance.SelfUsing.DealingSelf) {
                yield return null;
            }

            // A second click while the first waited finds the tile already played.
            if (UpIndex == UP_INDEX_NONE) yield break;
            _clickUpIndex = UpIndex;
            // Clearing the index also hides the play button through UpdateBtnShowForIndex.
            UpIndex = UP_INDEX_NONE;

            // The tile's real number, its current index and the index where the hand reinserts are
            // all sent together.
            var realNum = MjHelper.GetItemRealNum(MjHelper.CurSelfUsing.GetChild(_clickUpIndex));
            var insertIndex = MjHelper.GetInsertIndex(_clickUpIndex);

            Tcps.Instance.SendMsg(InterfaceGene.GenePlayOneReq(realNum, _clickUpIndex, insertIndex));
        }

        private IEnumerator OnGanBtnClicked() {
            ItemTouchEnabled = false;
            while (CurRoom.Instance.SelfUsing.DealingSelf) {
                yield return null;
            }

            /*碰杠*/
            Proto_GangType gangType;
            int realNum;
            // No tile was raised when the button was clicked, so this gangs the last tile another
            // player played. Otherwise the raised tile is used: an AnGang if CanAnGang allows it,
            // else a GangSelf.
            if (_clickUpIndex == UP_INDEX_NONE) {
                gangType = Proto_GangType.GangOther;
                realNum = MjHelper.LastPlayedItemShowNum.ToRealNum();
            } else {
                realNum = MjHelper.GetItemRealNum(MjHelper.CurSelfUsing.GetChild(_clickUpIndex));
                gangType = CurRoom.Instance.SelfUsing.CanAnGang(realNum.ToShowNum())
                    ? Proto_GangType.AnGang
                    : Proto_GangType.GangSelf;
            }

            // Index of the first tile in the hand with this real number, sent as the start of the
            // gang.
            var firstIndex = MjHelper.GetFirstItemInSelfUsing(realNum).GetSiblingIndex();
            var pengInsertIndex = UP_INDEX_NONE;

            // Only when it is our turn to play is an insert index computed. Otherwise
            // UP_INDEX_NONE is sent.
            if (CurRoom.Instance.SelfUsing.PlayWaitting) {
                if (MjHelper.GetItemRealNum(MjHelper.CurSelfUsing.GetLastChild()) == realNum) {
                    // When the hand's last tile has the gang number, -2 is sent instead of a
                    // computed index.
                    pengInsertIndex = -2;
                } else {
                    pengInsertIndex = MjHelper.GetInsertIndex(99);
                    // If the tile at the computed index shows a larger number than the gang tile,
                    // the index moves back by how many tiles the gang takes from before it: 4 for
                    // AnGang, 1 for GangSelf, 3 for GangOther. For example, an index of 10 becomes
                    // 6 for an AnGang.
                    if (pengInsertIndex > 0 &&
                        MjHelper.GetItemShowNum(MjHelper.CurSelfUsing.GetChild(pengInsertIndex)) >
                        realNum.ToShowNum()) {
                        switch (gangType) {
                            case Proto_GangType.AnGang:
                                pengInsertIndex -= 4;
                                break;
                            case Proto_GangType.GangSelf:
                                pengInsertIndex -= 1;
                                break;
                            case Proto_GangType.GangOther:
                                pengInsertIndex -= 3;
                                break;
                        }
                    }
                }
            }

            var req = InterfaceGene.GeneGangReq(realNum, gangType, firstIndex, pengInsertIndex);
            Tcps.Instance.SendMsg(req);

            if (gangType == Proto_GangType.GangOther) {
                // Only a gang of another player's tile used the spotlight, so only that case
                // clears it.
                ClearSpotLight();
            }

            // Rechecks the pen/gang status right after sending, and leaves it if PenGangWaitting
            // is no longer set.
            UpdateBtnShowForPenGang();
        }

        private IEnumerator OnFaBtnClicked() {
            ItemTouchEnabled = false;
            while (CurRoom.Instance.SelfUsing.DealingSelf) {
                yield return null;
            }

            var insertIndex = UP_INDEX_NONE;
            if (CurRoom.Instance.SelfUsing.PlayWaitting) {
                // Uses the index recorded at click time, since UpIndex has already been reset.
                insertIndex = MjHelper.GetInsertIndex(_clickUpIndex);
            }

            Tcps.Instance.SendMsg(InterfaceGene.GeneFaReq(_clickUpIndex, insertIndex));
            UpdateBtnShowForPenGang();
        }

        private void OnSignBtnClicked() {
            var tcp = Tcps.Instance;

            var list = new List<int>();
            // Sends a one-element list holding the real number of the tile raised when the button
            // was clicked.
            list.Add(MjHelper.GetItemRealNum(MjHelper.CurSelfUsing.GetChild(_clickUpIndex)));

            tcp.SendMsg(InterfaceGene.GeneSignUpReq(list));
        }

        private void OnUnSignBtnClicked() {
            var tcp = Tcps.Instance;

            var list = new List<int>();
            list.Add(MjHelper.GetItemRealNum(MjHelper.CurSelfUsing.GetChild(_clickUpIndex)));

            tcp.SendMsg(InterfaceGene.GeneUnSignUpReq(list));
        }

        private void OnPassBtnClicked() {
            ClearSpotLight();
            Tcps.Instance.SendMsg(InterfaceGene.GenePassReq());
        }

        private void OnPenBtnClicked() {
            ClearSpotLight();
            // The insert position is the first hand tile with the same real number as the last
            // played tile.
            var insertItem = MjHelper.GetFirstItemInSelfUsing(MjHelper.LastPlayedItemShowNum.ToRealNum());
            Tcps.Instance.SendMsg(InterfaceGene.GenePenReq(insertItem.GetSiblingIndex()));
        }

        private void OnHuBtnClicked() {
            Tcps.Instance.SendMsg(InterfaceGene.GeneHuReq(HuPaiProxy.Instance.Result, HuPaiProxy.Instance.HuType));
            ClearChooseBtn();
        }

        private void SetChooseBtnActive(Button btn, bool active) {
            // Skips buttons that are not under _choose and calls that change nothing, so the row
            // is only laid out again on a real change.
            if (btn.transform.parent != _choose || btn.gameObject.activeSelf == active) {
                return;
            }

            btn.gameObject.SetActive(active);
            UpdateChooseBtnPos();
            return;
        }

        private void ClearChooseBtn() {
            for (var i = 0; i < _choose.childCount; ++i) {
                // Only deactivates. Positions are recomputed the next time a button is turned on.
                _choose.GetChild(i).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Packs the active buttons from x = 0 at steps of _chooseXPosDiff, in child order. For
        /// example, if only children 1 and 4 are active, they land at 0 and _chooseXPosDiff.
        /// </summary>
        private void UpdateChooseBtnPos() {
            var v = 0;
            for (var i = 0; i < _choose.childCount; ++i) {
                var btnObj = _choose.GetChild(i).gameObject;
                if (!btnObj.activeSelf) {
                    continue;
                }

                btnObj.transform.localPosition = new Vector3(_chooseXPosDiff * v, 0);
                ++v;
            }
        }

        private void CheckSameItems(int realNum) {
            // Only tiles outside our own hand are highlighted.
            MjHelper.SetItemChecked(MjHelper.GetAllKnowItems(realNum).Where(s => s.parent != MjHelper.CurSelfUsing)
                .ToList());
        }

        private void ShowSpotLight(int realNum) {
            _spotLightRoot.gameObject.SetActive(true);
            _spotLightText.text = $"已知{MjHelper.GetAllKnowItems(realNum).Count}张";
            // If the spotlight already holds a tile with this real number, it is kept. Otherwise
            // the old tile is despawned and a new one is fetched from AllMjItems.
            if (_spotLightMjRoot.childCount > 0) {
                var child = _spotLightMjRoot.GetChild(0);
                if (MjHelper.GetItemRealNum(child) == realNum) {
                    return;
                }

                AllMjItems.Instance.DespawnItem(child);
            }

            AllMjItems.Instance.GetItemByInt(realNum.ToShowNum(), false, -1).SetParentEx(_spotLightMjRoot);
        }

        private void ClearSpotLight() {
            for (var i = 0; i < _spotLightMjRoot.childCount; ++i) {
                AllMjItems.Instance.DespawnItem(_spotLightMjRoot.GetChild(i));
            }

            _spotLightRoot.gameObject.SetActive(false);
        }

        private void ClearCheckedMjItem() {
            MjHelper.RevertItemChecked();

            ClearSpotLight();
        }

        private void HideUpItem() {
            if (UpIndex != UP_INDEX_NONE) {
                _movingDown.Add(MjHelper.CurSelfUsing.GetChild(UpIndex));

                UpIndex = UP_INDEX_NONE;
            }
        }

        #region FingerTouchBase

        /// <summary>
        /// Tapping the raised tile while the play button shows plays it. Any other tap lowers the
        /// raised tile, then raises the tapped hand tile unless it was the one just lowered, so a
        /// second tap toggles it down.
        /// </summary>
        protected override void OnFingerClicked(Transform trsf) {
            base.OnFingerClicked(trsf);

            // 选中出牌
            if (_playBtn.gameObject.activeSelf &&
                trsf &&
                trsf.parent == MjHelper.CurSelfUsing &&
                UpIndex == trsf.GetSiblingIndex()) {
                StartCoroutine(OnPlayBtnClicked());
                return;
            }

            // Stops any tile still rising. It is left where it is rather than sent back down.
            MovingUp = null;
            var lastUpIndex = UpIndex;

            if (UpIndex != UP_INDEX_NONE) {
                _movingDown.Add(MjHelper.CurSelfUsing.GetChild(UpIndex));

                UpIndex = UP_INDEX_NONE;
            }

            if (!trsf || trsf.parent != MjHelper.CurSelfUsing) {
                return;
            }

            var showNum = MjHelper.GetItemShowNum(trsf);
            // 碰杠状态下,点击不可杠的牌,不生效
            if (_inPenGangStatus && !CurRoom.Instance.SelfUsing.CanGang(showNum) && showNum != 99) {
                return;
            }

            var index = trsf.GetSiblingIndex();
            if (index != lastUpIndex) {
                MovingUp = trsf;
                UpIndex = index;
            }
        }

        /// <summary>
        /// A null hit clears the highlights. A repeat of the current tile does nothing. When
        /// isSelfUsing is true, only tiles in our hand count, and when false only tiles outside it.
        /// A new tile replaces the old highlight and spotlight with those for its real number.
        /// </summary>
        private void CheckTrsfWithSelfUsing(Transform trsf, bool isSelfUsing) {
            if (!trsf) {
                ClearCheckedMjItem();
                return;
            }

            // 指向点为同一点,不做任何事情
            if (_fingerOnTrsf == trsf) {
                return;
            }

            // 检查是否需要显示已知牌
            if ((isSelfUsing && trsf.parent != MjHelper.CurSelfUsing) ||
                (!isSelfUsing && trsf.parent == MjHelper.CurSelfUsing)) {
                return;
            }

            _fingerOnTrsf = trsf;

            ClearCheckedMjItem();
            var realNum = MjHelper.GetItemRealNum(_fingerOnTrsf);
            CheckSameItems(realNum);
            ShowSpotLight(realNum);
        }

        protected override Transform GetHitTrsf(Camera hitCamera) {
            var hitTrsf = base.GetHitTrsf(hitCamera);

            // A hit on _mjClickHelper is retried one fifteenth of the screen height higher, for
            // example 72 pixels on a 1080-pixel screen. If the retry hits the helper again, the
            // result is null.
            if (hitTrsf != _mjClickHelper) {
                return hitTrsf;
            }

            CurPos += new Vector3(0f, Screen.height / 15f);

            var hitTrsf1 = base.GetHitTrsf(hitCamera);
            return hitTrsf1 == _mjClickHelper ? null : hitTrsf1;
        }

        protected override void OnFingerDown(Transform trsf) {
            base.OnFingerDown(trsf);
            if (_inPenGangStatus) {
                return;
            }

            // Down and move look only at tiles outside our hand. Hold, below, looks only at tiles
            // inside it.
            CheckTrsfWithSelfUsing(trsf, false);
        }

        protected override void OnFingerMove(Transform trsf) {
            base.OnFingerMove(trsf);
            if (_inPenGangStatus) {
                return;
            }

            CheckTrsfWithSelfUsing(trsf, false);
        }

        protected override void OnFingerHold(Transform trsf) {
            base.OnFingerHold(trsf);
            // In pen/gang status, all finger highlighting is skipped, so the spotlight for the
            // played tile stays up.
            if (_inPenGangStatus) {
                return;
            }

            CheckTrsfWithSelfUsing(trsf, true);
        }

        protected override void OnFingerUp(Transform trsf) {
            base.OnFingerUp(trsf);
            if (_inPenGangStatus) {
                return;
            }

            // Clearing the remembered tile lets the next touch on that same tile highlight it
            // again.
            _fingerOnTrsf = null;

            ClearCheckedMjItem();
        }

        #endregion

        #region MonoBehaviour

        protected override void Update() {
            base.Update();
            // Distance moved per frame. For example, with SceneConst.Speed at 1 and a 0.02 s
            // frame, a tile moves 0.2 per frame and reaches MAX_Z of 3 in 15 frames.
            var needMove = 10f / SceneConst.Speed * Time.deltaTime;
            {
                // Tiles within one step of 0 snap to exactly 0 and are removed before the rest are
                // moved, so none overshoots below 0.
                _movingDown.RemoveWhere(trsf => {
                    if (trsf.localPosition.z > needMove) {
                        return false;
                    }

                    trsf.localPosition = new Vector3(trsf.localPosition.x, trsf.localPosition.y, 0);
                    return true;
                });
                foreach (var trsf in _movingDown) {
                    trsf.localPosition = new Vector3(
                        trsf.localPosition.x,
                        trsf.localPosition.y,
                        trsf.localPosition.z - needMove);
                }
            }

            if (!MovingUp) {
                return;
            }

            // The rising tile stops exactly at MAX_Z and is then released, leaving MovingUp null
            // until the next tap.
            if (MovingUp.localPosition.z + needMove < MAX_Z) {
                MovingUp.localPosition = new Vector3(
                    MovingUp.localPosition.x,
                    MovingUp.localPosition.y,
                    MovingUp.localPosition.z + needMove);
            } else {
                MovingUp.localPosition = new Vector3(
                    MovingUp.localPosition.x,
                    MovingUp.localPosition.y,
                    MAX_Z);
                MovingUp = null;
            }
        }

        #endregion
    }
}
