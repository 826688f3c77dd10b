/*
 * Fills a vertical ScrollRect with rows cloned from a template. Without useCache it builds one row
 * per data item. With useCache it keeps a recycled window of rows that get new indices as the view
 * scrolls. The constructor moves the template out of the content into a hidden cache node and
 * waits, by coroutine, until the viewport has a height. A SetData call made before that point is
 * held and applied when setup ends, and the caller's setItem callback fills each row given its
 * data index.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong.MonoBases
{
    public class ScrollList
    {
        private bool _init;

        private readonly bool _useCache;

        private readonly ScrollRect _scrollRect;

        /// <summary>
        /// Inactive holder for spare rows. Child 0 is handed out next, and a clone is added
        /// whenever only one child remains, so one row always stays here.
        /// </summary>
        private readonly Transform _cacheItemRoot;

        private readonly Transform _item;

        private float _itemH;

        private int _onceShowCount;

        private Action<Transform, int> _setItem;

        private int _dataCount;

        #region life cycle

        public ScrollList(ScrollRect scrollRect, bool useCache = false)
        {
            _scrollRect = scrollRect;
            _useCache = useCache;

            _cacheItemRoot = new GameObject("cacheItem").transform;
            _cacheItemRoot.SetParent(_scrollRect.transform);
            _cacheItemRoot.gameObject.SetActive(false);

            // The content's first child is taken as the row template, so the content must start
            // with at least one child.
            _item = _scrollRect.content.GetChild(0);
            _item.SetParent(_cacheItemRoot);

            GameController.Instance.ScrollHelper.StartCoroutine(TryInit());
        }

        #endregion

        #region init

        private IEnumerator TryInit()
        {
            // Layout may not have sized the viewport yet, so row height and window size are read
            // only once it has.
            while (Math.Abs(_scrollRect.viewport.rect.height) < 0.1)
            {
                yield return null;
            }

            _init = true;

            _itemH = _item.GetComponent<RectTransform>().rect.height;

            if (_useCache)
            {
                var v = _scrollRect.content.GetComponent<VerticalLayoutGroup>();
                if (v)
                {
                    v.enabled = false;
                }

                // Top-left anchors and pivot let SetCurShowItem place a row by its y offset from
                // the content's top.
                var rt = _item.GetComponent<RectTransform>();
                rt.anchorMin = Vector2.up;
                rt.anchorMax = Vector2.up;
                rt.pivot = Vector2.up;

                // The window holds twice the rows that fit on screen. For example, a 500-high
                // viewport with 100-high rows fits 5, doubled to 10 pooled rows.
                _onceShowCount = (int) Math.Ceiling(_scrollRect.viewport.rect.height / _itemH);
                _onceShowCount *= 2;

                _scrollRect.onValueChanged.AddListener(Scroll);
            }

            if (_dataCount > 0)
            {
                HandleSetData();
            }
        }

        #endregion

        #region set data

        public void SetData(int dataCount, Action<Transform, int> setItem)
        {
            _dataCount = dataCount;
            _setItem = setItem;

            if (_init)
            {
                HandleSetData();
            }
        }

        public void Clear()
        {
            while (_scrollRect.content.childCount > 0)
            {
                _scrollRect.content.GetChild(0).SetParent(_cacheItemRoot);
            }

            _scrollRect.verticalNormalizedPosition = 1;

            // With the window reset, scroll events do nothing until the next SetData builds it
            // again.
            _curShowInit = false;
        }

        private void HandleSetData()
        {
            // Content height is rows × row height, so the scroll range matches the data even when
            // only a window of rows exists.
            _scrollRect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _itemH * _dataCount);

            if (_useCache)
            {
                InitCurShow();
            }
            else
            {
                InitVertical();
            }
        }

        private void InitVertical()
        {
            for (int i = 0; i < _dataCount; i++)
            {
                // When one row is left in the cache, a copy is made before child 0 is taken, so
                // there is always something to clone from.
                if (_cacheItemRoot.childCount == 1)
                {
                    UnityEngine.Object.Instantiate(_item, _cacheItemRoot);
                }

                var instance = _cacheItemRoot.GetChild(0);
                instance.SetParentEx(_scrollRect.content);
                instance.gameObject.SetActive(true);

                _setItem.Invoke(instance, i);
            }
        }

        #endregion

        #region cache show

        private bool _curShowInit;

        private int _curStart;

        private int _curOnceShowCount;

        private void Scroll(Vector2 arg0)
        {
            RefreshCurShow();
        }

        private void RefreshCurShow()
        {
            if (!_curShowInit)
            {
                return;
            }

            int curStart = GetCurStart();

            // Clamps the start so the window ends at the last data item. For example, 50 items
            // with a 10-row window never start past 40.
            if (curStart + _curOnceShowCount > _dataCount)
            {
                curStart = _dataCount - _curOnceShowCount;
            }

            if (_curStart == curStart)
            {
                return;
            }

            // Rows keep their child order; each one is refilled and moved to its new index.
            for (int i = 0; i < _curOnceShowCount; i++)
            {
                var instance = _scrollRect.content.GetChild(i);
                SetCurShowItem(instance, i + curStart);
            }

            _curStart = curStart;
        }

        private int GetCurStart()
        {
            // Pixels scrolled from the top, divided by row height, give the first visible index.
            // Backing off by a quarter of the window keeps rows ready above it. Example: content
            // 5000, viewport 500, normalized 0.5, row 100, window 10 gives floor(2250/100 − 2.5) =
            // 20.
            float normalized = _scrollRect.verticalNormalizedPosition;
            float contentLenth = _scrollRect.content.rect.height;
            float viewportLenth = _scrollRect.viewport.rect.height;

            // start index
            int curStart = (int) Math.Floor((contentLenth - viewportLenth) * (1 - normalized) / _itemH - _onceShowCount / 4f);
            if (curStart < 0)
            {
                curStart = 0;
            }

            return curStart;
        }

        private void InitCurShow()
        {
            _curShowInit = true;

            // Scrolling to the top first makes GetCurStart go negative and clamp to 0, so the
            // window starts at index 0.
            _scrollRect.verticalNormalizedPosition = 1;

            _curStart = GetCurStart();

            int curEnd = _curStart + _onceShowCount;
            if (curEnd > _dataCount)
            {
                curEnd = _dataCount;
            }

            // The window is smaller when data is short; for example, 4 items with a 10-row window
            // make 4 rows.
            _curOnceShowCount = curEnd - _curStart;

            for (int i = _curStart; i < curEnd; i++)
            {
                if (_cacheItemRoot.childCount == 1)
                {
                    UnityEngine.Object.Instantiate(_item, _cacheItemRoot);
                }

                var instance = _cacheItemRoot.GetChild(0);
                instance.SetParentEx(_scrollRect.content);
                instance.gameObject.SetActive(true);

                SetCurShowItem(instance, i);
            }
        }

        private void SetCurShowItem(Transform trsf, int index)
        {
            _setItem.Invoke(trsf, index);

            // Rows are placed by index rather than by a layout group, which is why cache mode
            // disables the layout group.
            trsf.GetComponent<RectTransform>().localPosition = new Vector2(0, -index * _itemH);
        }

        #endregion
    }
}
