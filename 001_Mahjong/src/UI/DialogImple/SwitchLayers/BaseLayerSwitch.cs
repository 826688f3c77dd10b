/*
 * Slides a dialog's Top, Bottom, Left and Right child panels in from beyond the screen edges while
 * fading its own CanvasGroup and the shared dialog background. Show recomputes each panel's hidden
 * position from the current screen size and snaps the panels there. It then cancels running tweens
 * and coroutines, and either snaps the panels home or starts MoveToShow. Close reverses this with
 * MoveToClose, which deactivates the object only after the slide ends. Subclasses tune timing and
 * background opacity through AnimSecond and BgAlpha, and IsInAnim stays true while either
 * coroutine runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mahjong.MonoBases;
using Mahjong.StaticHelpers;
using Mahjong.UI.DialogBase;
using UnityEngine;

namespace Mahjong.UI.DialogImple.SwitchLayers
{
    public class BaseLayerSwitch : BaseDialog
    {
        /// <summary>
        /// Pairs a panel with its local position when shown and when hidden; a new set is built on
        /// each Show.
        /// </summary>
        class TrsfHideShowPos
        {
            public TrsfHideShowPos(Transform trsf, Vector2 showPos, Vector2 closePos)
            {
                Trsf = trsf;
                ShowPos = showPos;
                ClosePos = closePos;
            }

            public Transform Trsf { get; }

            public Vector2 ShowPos { get; }

            public Vector2 ClosePos { get; }
        }

        /// <summary>
        /// Holds only the edge panels that exist. PreparePos rebuilds it on every Show, and Close
        /// reuses the positions from the last Show.
        /// </summary>
        private readonly List<TrsfHideShowPos> _moveTrsfObjs = new List<TrsfHideShowPos>();

        // 动画时间
        private float _curAnimSecond;

        private float _width;

        private float _height;

        private CanvasGroup _canvasGroup;

        #region 公共方法

        public override void Show(bool noAnim, bool isBack)
        {
            gameObject.SetActive(true);

            // PreparePos leaves every panel at its hidden position, so the slide always starts
            // off-screen even if an earlier close was interrupted midway.
            PreparePos();
            StopOldAnim();

            // ChangeSelfAlpha sets _curAnimSecond, which ChangeBgAlpha and MoveToShow then reuse,
            // so this call must come before them.
            ChangeSelfAlpha(1, noAnim);
            ChangeBgAlpha(noAnim);

            if (noAnim)
            {
                SetSelfShown();
                return;
            }

            AudioHelper.Instance.PlayAudio(AudioEffectEnum.LayerSwitch);
            IsInAnim = true;
            StartCoroutine(MoveToShow());
        }

        public override void Close(bool noAnim, bool isExistInStack)
        {
            StopOldAnim();

            ChangeSelfAlpha(0, noAnim);

            if (noAnim)
            {
                SetSelfClosed();
                gameObject.SetActive(false);
                return;
            }

            IsInAnim = true;
            StartCoroutine(MoveToClose());
        }

        #endregion

        #region 功能方法

        protected virtual float AnimSecond => 0.18f;

        protected virtual float BgAlpha => 0.0f;

        #endregion

        #region Function

        protected override void Awake()
        {
            base.Awake();

            // Starts fully transparent so nothing shows before the first Show fades it in.
            _canvasGroup = gameObject.AddComponentEx<CanvasGroup>();
            _canvasGroup.alpha = 0;

            // A missing child leaves its property null, and PreparePos skips that side.
            TopTrsf = transform.Find("Top");
            BottomTrsf = transform.Find("Bottom");
            LeftTrsf = transform.Find("Left");
            RightTrsf = transform.Find("Right");
        }

        protected Transform TopTrsf { get; private set; }

        protected Transform BottomTrsf { get; private set; }

        protected Transform LeftTrsf { get; private set; }

        protected Transform RightTrsf { get; private set; }

        private void PreparePos()
        {
            _width = Screen.width;
            _height = Screen.height;
            _moveTrsfObjs.Clear();
            if (TopTrsf)
            {
                // Hidden positions lie one full screen height or width from the resting point,
                // e.g. 1080 above for Top on a 1920x1080 screen.
                _moveTrsfObjs.Add(new TrsfHideShowPos(TopTrsf, Vector2.zero, new Vector3(0, _height)));
            }

            if (BottomTrsf)
            {
                _moveTrsfObjs.Add(new TrsfHideShowPos(BottomTrsf, Vector2.zero, new Vector3(0, -_height)));
            }

            if (LeftTrsf)
            {
                _moveTrsfObjs.Add(new TrsfHideShowPos(LeftTrsf, Vector2.zero, new Vector3(-_width, 0)));
            }

            if (RightTrsf)
            {
                _moveTrsfObjs.Add(new TrsfHideShowPos(RightTrsf, Vector2.zero, new Vector3(_width, 0)));
            }

            SetSelfClosed();
        }

        private void ChangeBgAlpha(bool noAnim)
        {
            var dialog = Dialog.Instance;

            if (noAnim)
            {
                dialog.BgCanvasGroup.alpha = BgAlpha;
            }
            else
            {
                MoveObj.Instance.ChangeAlphaTo(dialog.BgCanvasGroup, BgAlpha, _curAnimSecond);
            }
        }

        private void ChangeSelfAlpha(float end, bool noAnim)
        {
            if (noAnim)
            {
                _canvasGroup.alpha = end;
            }
            else
            {
                // Duration scales with the alpha still to cover. Fading from 0.5 to 1 with the
                // default 0.18 gives 0.09 seconds, and fading from 0 gives the full 0.18.
                _curAnimSecond =
                    Math.Abs(_canvasGroup.alpha - end) * AnimSecond;
                MoveObj.Instance.ChangeAlphaTo(_canvasGroup, end, _curAnimSecond);
            }
        }

        private IEnumerator MoveToShow()
        {
            foreach (var item in _moveTrsfObjs)
            {
                MoveObj.Instance.MoveTo(item.Trsf, item.ShowPos, _curAnimSecond);
            }

            yield return new WaitForSeconds(_curAnimSecond);
            IsInAnim = false;
        }

        private IEnumerator MoveToClose()
        {
            // The background drops to transparent at once rather than fading.
            Dialog.Instance.BgCanvasGroup.alpha = 0;
            foreach (var item in _moveTrsfObjs)
            {
                // Closing always takes the full AnimSecond, whatever the current alpha.
                MoveObj.Instance.MoveTo(item.Trsf, item.ClosePos, AnimSecond);
            }

            yield return new WaitForSeconds(AnimSecond);
            // Deactivates only after the slide ends. StopOldAnim cancels this step if Show runs
            // first.
            gameObject.SetActive(false);
            IsInAnim = false;
        }

        private void StopOldAnim()
        {
            foreach (var item in _moveTrsfObjs)
            {
                MoveObj.Instance.StopTrsfMoving(item.Trsf);
                MoveObj.Instance.StopTrsfAlpha(_canvasGroup);
                MoveObj.Instance.StopTrsfAlpha(Dialog.Instance.BgCanvasGroup);
            }

            // Stops a pending MoveToShow or MoveToClose so a stale coroutine cannot clear IsInAnim
            // or hide the object after a newer call.
            StopAllCoroutines();
        }

        private void SetSelfShown()
        {
            foreach (var item in _moveTrsfObjs)
            {
                item.Trsf.localPosition = item.ShowPos;
            }
        }

        private void SetSelfClosed()
        {
            foreach (var item in _moveTrsfObjs)
            {
                item.Trsf.localPosition = item.ClosePos;
            }
        }

        #endregion
    }
}
