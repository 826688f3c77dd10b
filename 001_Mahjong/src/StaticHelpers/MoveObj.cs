/*
 * Animates transform local position and rotation, and CanvasGroup alpha, at a constant rate per
 * second from one scene object. MoveTo and ChangeAlphaTo add or replace one entry per target and
 * return a WaitForSeconds of the duration, so coroutines can yield on it. Each Update advances
 * every entry by Time.deltaTime, snaps finished ones to their exact target and removes them, along
 * with any whose target was destroyed. The Stop methods remove an entry and leave the value where
 * it is.
 */
using System.Collections.Generic;
using Mahjong.MonoBases;
using UnityEngine;

namespace Mahjong.StaticHelpers
{
    public class MoveObj : MonoBehaviourBase
    {
        #region Var

        private const float TOLERANCE = 0.01f;

        #endregion

        #region Property

        /// <summary>
        /// Assigned in Awake, so it stays null until a MoveObj component has woken.
        /// </summary>
        public static MoveObj Instance { get; private set; }
        private readonly Dictionary<Transform, TrsfHandMsg> _movingTrsf = new();
        private readonly Dictionary<CanvasGroup, ChangeToMsg> _alphaChangeMsgs = new();

        #endregion

        #region Life

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        protected override void Update()
        {
            base.Update();

            #region MoveTo

            UpdateMoveTo();

            #endregion

            #region ChangeTo

            UpdateChangeTo();

            #endregion
        }

        #endregion

        public bool StopTrsfMoving(Transform trsf)
        {
            return _movingTrsf.Remove(trsf);
        }

        public bool StopTrsfAlpha(CanvasGroup canvasGroup)
        {
            return _alphaChangeMsgs.Remove(canvasGroup);
        }

        public WaitForSeconds MoveTo(Transform trsf, Vector3 targetLocalPos, float totalSecond, Vector3? targetLocalEulerAngles = null)
        {
            // Rates are computed from the current value, so calling again mid-move restarts from
            // where the object is now. Moving (0,0,0) to (10,0,0) over 2 s gives 5 units per
            // second. With totalSecond 0 the rates go unused, and the next Update snaps straight
            // to the target.
            var diffPerSecond = (targetLocalPos - trsf.localPosition) / totalSecond;
            _movingTrsf[trsf] = new(diffPerSecond, targetLocalPos, totalSecond);
            if (targetLocalEulerAngles != null)
            {
                _movingTrsf[trsf].SetRota((targetLocalEulerAngles.Value - trsf.localEulerAngles) / totalSecond, targetLocalEulerAngles.Value);
            }

            return new(totalSecond);
        }

        /// <summary>
        /// Returns null and sets alpha at once (ending an earlier change) when already within 0.01 of
        /// the target; otherwise it changes at a constant rate per second.
        /// </summary>
        public WaitForSeconds ChangeAlphaTo(CanvasGroup canvasGroup, float end, float second)
        {
            if (Mathf.Abs(end - canvasGroup.alpha) < TOLERANCE)
            {
                _alphaChangeMsgs.Remove(canvasGroup);
                canvasGroup.alpha = end;
                return null;
            }

            // For example, alpha 0 to 1 over 0.5 s gives a rate of 2 per second.
            var diff = (end - canvasGroup.alpha) / second;
            _alphaChangeMsgs[canvasGroup] = new(diff, end);
            return new(second);
        }

        #region Class

        private class TrsfHandMsg
        {
            public bool Rota { get; private set; }

            public TrsfHandMsg(Vector3 addPerSecond, Vector3 targetPos, float totalSecond)
            {
                AddPerSecond = addPerSecond;
                TargetPos = targetPos;
                TotalSecond = totalSecond;
            }

            public void SetRota(Vector3 rotaPerSecond, Vector3 targetEulerAngles)
            {
                Rota = true;
                RotaPerSecond = rotaPerSecond;
                TargetEulerAngles = targetEulerAngles;
            }

            public Vector3 AddPerSecond { get; }
            public Vector3 TargetPos { get; }

            /// <summary>
            /// Counts down the remaining time. The entry object is updated in place each frame, so
            /// the dictionary itself is not rewritten.
            /// </summary>
            public float TotalSecond { get; set; }
            public Vector3 RotaPerSecond { get; private set; }
            public Vector3 TargetEulerAngles { get; private set; }
        }

        private class ChangeToMsg
        {
            public ChangeToMsg(float diff, float end)
            {
                Diff = diff;
                End = end;
            }

            public float Diff { get; }
            public float End { get; }
        }

        #endregion

        #region Update

        private void UpdateChangeTo()
        {
            List<CanvasGroup> removing = new();
            // Finished and destroyed entries are collected and removed after the loop, because
            // changing a Dictionary while enumerating it throws.
            foreach ((CanvasGroup key, ChangeToMsg value) in _alphaChangeMsgs)
            {
                if (!key)
                {
                    removing.Add(key);
                    continue;
                }

                var alpha = value.Diff * Time.deltaTime;
                key.alpha += alpha;
                // Stops when alpha gets within 0.01 of the target, or a step takes it past it.
                if (Mathf.Abs(key.alpha - value.End) < TOLERANCE || (key.alpha - value.End) * value.Diff > 0)
                {
                    key.alpha = value.End;
                    removing.Add(key);
                }
            }

            foreach (CanvasGroup t in removing)
            {
                _alphaChangeMsgs.Remove(t);
            }
        }

        private void UpdateMoveTo()
        {
            List<Transform> removing = new();
            foreach ((Transform key, TrsfHandMsg value) in _movingTrsf)
            {
                // A destroyed Unity object tests false, so its entry is dropped without touching
                // it.
                if (!key)
                {
                    removing.Add(key);
                    continue;
                }

                // Steps while more time remains than this frame's delta. On the last frame it sets
                // the exact target instead, so rounding in the added steps never leaves the object
                // short of the target or past it.
                if (value.TotalSecond > Time.deltaTime)
                {
                    key.localPosition += value.AddPerSecond * Time.deltaTime;
                    if (value.Rota)
                    {
                        key.localEulerAngles += value.RotaPerSecond * Time.deltaTime;
                    }

                    value.TotalSecond -= Time.deltaTime;
                }
                else
                {
                    key.localPosition = value.TargetPos;
                    if (value.Rota)
                    {
                        key.localEulerAngles = value.TargetEulerAngles;
                    }

                    removing.Add(key);
                }
            }

            foreach (Transform t in removing)
            {
                _movingTrsf.Remove(t);
            }
        }

        #endregion
    }
}
