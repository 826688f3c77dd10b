/*
 * Turns mouse or single-touch input into down, move, up, click and hold callbacks on the 3D object
 * under the pointer. Update tracks one press at a time. It raycasts through each camera in
 * Cameras, in list order, against LayerMask, and calls empty virtual OnFinger methods that
 * subclasses override. Dialog events switch item touch off while a dialog is shown and restore it
 * after. A value set during the dialog is saved for that restore instead of taking effect.
 */
using System.Collections.Generic;
using Mahjong.UI.DialogBase;
using UnityEngine;
using UnityEngine.EventSystems;

// ReSharper disable ArrangeTypeMemberModifiers

namespace Mahjong.MonoBases
{
    public class FingerTouchBase : MonoBehaviourBase
    {
        /// <summary>
        /// Empty after Awake, so nothing is hit until cameras are added.
        /// </summary>
        public List<Camera> Cameras { get; private set; }

        /// <summary>
        /// A mask of 0 selects no layer, so raycasts hit nothing until a mask is set.
        /// </summary>
        public LayerMask LayerMask = 0;

        /// <summary>
        /// Pointer position of the current press; it is zero when no press is being tracked.
        /// </summary>
        protected Vector3 CurPos = Vector3.zero;

        private bool _dialogShowing = false;

        /// <summary>
        /// The value ItemTouchEnabled returns to when dialogs close.
        /// </summary>
        private bool _savedEnabled = false;

        private bool _itemTouchEnabled = false;

        public bool ItemTouchEnabled
        {
            get { return _itemTouchEnabled; }
            set
            {
                // had dialog showing
                if (_dialogShowing)
                {
                    // While a dialog is up, the request is only stored. The real flag stays off
                    // and no change callback fires.
                    _savedEnabled = value;
                    return;
                }

                _itemTouchEnabled = value;

                OnTouchEnabledChanged();
            }
        }

        #region life cycle

        protected override void Awake()
        {
            base.Awake();

            Cameras = new List<Camera>();

            // Dialog.Instance must already exist when Awake runs; OnDestroy removes these handlers
            // again.
            Dialog.Instance.DialogShowStart += DisableItemTouch;
            Dialog.Instance.DialogCloseAll += EnableItemTouch;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Dialog.Instance.DialogShowStart -= DisableItemTouch;
            Dialog.Instance.DialogCloseAll -= EnableItemTouch;
        }

        #endregion

        #region touch

        private bool _touchIng = false;

        private long _downTicks = 0;

        private Transform _curTrsf;

        private Transform _holdTrsf;

        protected override void Update()
        {
            base.Update();

            // Pointer input is ignored while a UI element holds selection.
            if (EventSystem.current.currentSelectedGameObject)
            {
                return;
            }

            if (!ItemTouchEnabled)
            {
                return;
            }

            // begin touch
            if (Input.GetMouseButtonDown(0))
            {
                _touchIng = true;
                CurPos = Input.mousePosition;
                // DateTime ticks are 100 ns each; HoldValid measures the press duration from this
                // value.
                _downTicks = System.DateTime.Now.Ticks;
                _curTrsf = GetHitTrsf();
                OnFingerDown(_curTrsf);

                return;
            }

            // end touch
            if (_touchIng && !Input.GetMouseButton(0))
            {
                // Up is reported on the current object. Click follows only if no hold fired during
                // this press.
                _touchIng = false;
                OnFingerUp(_curTrsf);

                // finger up, no hold
                if (!_holdTrsf)
                {
                    OnFingerClicked(_curTrsf);
                }

                // Zeroing _downTicks keeps HoldValid false until the next press.
                _downTicks = 0;
                CurPos = Vector3.zero;
                _curTrsf = null;
                _holdTrsf = null;
                return;
            }

            // touching
            if (!_touchIng)
            {
                return;
            }

            // moving or static
            if (CurPos != Input.mousePosition)
            {
                // moving
                CurPos = Input.mousePosition;
                // mouse moved, update hit transform
                var oldHitTrsf = GetHitTrsf();
                // Move fires only when the hit object changes, including to or from null, and not
                // on every pointer motion.
                if (_curTrsf != oldHitTrsf)
                {
                    _curTrsf = oldHitTrsf;
                    OnFingerMove(_curTrsf);
                }
            }

            // Hold fires once per object, never for nothing. The 0.3 s counts from the press, so
            // sliding onto another object after that reports hold on it at once.
            if (_curTrsf && _curTrsf != _holdTrsf)
            {
                // hold
                if (HoldValid())
                {
                    _holdTrsf = _curTrsf;
                    OnFingerHold(_holdTrsf);
                }
            }
        }

        /// <summary>
        /// The threshold is 3000000 ticks × 100 ns = 0.3 s. For example, after a press at tick T,
        /// hold becomes valid once the current tick exceeds T + 3000000.
        /// </summary>
        private bool HoldValid()
        {
            // when one transform hitted, down duration valid
            // finger or mouse move will not change hit transform if hit transform not changed

            return _downTicks > 0 && System.DateTime.Now.Ticks - _downTicks > 3000000; // 0.3s
        }

        private void DisableItemTouch()
        {
            _savedEnabled = ItemTouchEnabled;
            // _dialogShowing is still false here, so the flag really turns off and
            // OnTouchEnabledChanged fires.
            ItemTouchEnabled = false;

            // switch to dispose through dialog event
            _dialogShowing = true;
        }

        private void EnableItemTouch()
        {
            // switch to dispose through dialog event
            _dialogShowing = false;

            // _dialogShowing is cleared first so that this assignment reaches the real flag and
            // fires OnTouchEnabledChanged.
            ItemTouchEnabled = _savedEnabled;
        }

        private Transform GetHitTrsf()
        {
            // The first camera whose ray hits something wins, so list order sets priority.
            foreach (var hitCamera in Cameras)
            {
                var rstTrsf = GetHitTrsf(hitCamera);
                if (rstTrsf)
                {
                    return rstTrsf;
                }
            }

            return null;
        }

        /// <summary>
        /// Virtual so subclasses can hit-test another way. The default casts a ray of unlimited
        /// length from CurPos.
        /// </summary>
        protected virtual Transform GetHitTrsf(Camera hitCamera)
        {
            var ray = hitCamera.ScreenPointToRay(CurPos);
            if (!Physics.Raycast(ray, out var hit, float.MaxValue, LayerMask))
            {
                return null;
            }

            return hit.transform;
        }

        protected virtual void OnFingerDown(Transform hitTrsf)
        {
        }

        protected virtual void OnFingerMove(Transform hitTrsf)
        {
        }

        protected virtual void OnFingerUp(Transform hitTrsf)
        {
        }

        protected virtual void OnFingerClicked(Transform hitTrsf)
        {
        }

        protected virtual void OnFingerHold(Transform hitTrsf)
        {
        }

        #endregion

        /// <summary>
        /// Called after each real change through the setter, not when a value is only saved during
        /// a dialog.
        /// </summary>
        protected virtual void OnTouchEnabledChanged()
        {
        }
    }
}
