/*
 * Runs a stack of modal dialogs behind one shared background. Show pushes a DialogLoad whose
 * dialog comes from a hidden cache root or from an async load, and hands back a DialogResult that
 * a coroutine can yield on. Each Update shows the top of the stack once its prefab is ready,
 * closing the current dialog first. It also toggles the background with its events and caches
 * dialogs whose close animation has ended. Hide destroys everything at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mahjong.StaticHelpers;
using Mahjong.MonoBases;
using Mahjong.UI.StaticUI;
using UnityEngine;
using UnityEngine.UI;
using Extension = Mahjong.MonoBases.MonoExtension;


namespace Mahjong.UI.DialogBase
{
  /// <summary>
  /// Tracks one requested dialog. Setting Prefab marks it downloaded, and PrefabReady, called from
  /// Dialog.Update, parents it under the dialogs root and passes the component to its DialogResult.
  /// </summary>
  public class DialogLoad<T> : IDialogLoad where T : BaseDialog
  {
    public DialogResult<T> DialogResult { get; }
    public Transform Prefab
    {
      set
      {
        _prefab = value;
        Downloaded = true;
      }
    }

    public bool Downloaded { get; private set; }
    public bool HasInit { get; private set; }
    public bool NoShowAnim { get; }
    public bool NoCloseAnim { get; }
    public bool NoFirstShowAnim { get; }
    public bool HasShown { get; set; }

    private Transform _prefab;

    public DialogLoad(DialogResult<T> dialogResult, bool noShowAnim, bool noCloseAnim, bool firstShowNoAnim)
    {
      DialogResult = dialogResult;
      NoShowAnim = noShowAnim;
      NoCloseAnim = noCloseAnim;
      NoFirstShowAnim = firstShowNoAnim;
    }

    /// <summary>
    /// Needs Prefab to be set first; Update only calls this once Downloaded is true.
    /// </summary>
    public void PrefabReady(Transform dialogsRoot)
    {
      _prefab.gameObject.SetActive(true);
      _prefab.SetParentExUI(dialogsRoot);
      DialogResult.PrefabReady(_prefab.GetComponent<T>());
      HasInit = true;
    }

    public BaseDialog BaseDialog => DialogResult.BaseDialog;
  }

  /// <summary>
  /// MoveNext stays true while the prefab loads and afterwards while the dialog's GameObject is
  /// active. So yield return on it waits until the dialog is ready and then until it is hidden.
  /// Current is always null.
  /// </summary>
  public class DialogResult<T> : IEnumerator where T : BaseDialog
  {
    /// <summary>
    /// Invoked from PrefabReady, which runs in a later Update, so subscribing right after Show
    /// still catches it.
    /// </summary>
    public Action<T> DialogReady;

    private bool _prefabDowning = true;
    public T BaseDialog { get; private set; }

    public void PrefabReady(T baseDialog)
    {
      _prefabDowning = false;
      BaseDialog = baseDialog;
      DialogReady?.Invoke(baseDialog);
    }

    public bool MoveNext()
    {
      // Unity's overloaded null check makes a destroyed dialog end the wait.
      return _prefabDowning || (BaseDialog != null && BaseDialog.gameObject != null && BaseDialog.gameObject.activeSelf);
    }

    public void Reset()
    {
      throw new NotSupportedException();
    }

    public object Current { get; }
  }

  public class Dialog : MonoBehaviourBase, IStaticUI
  {
    private Transform _dialogsRoot;
    private Transform _bg;
    private IDialogLoad _curShow;
    private bool _isInit;
    private Transform _cacheRoot;

    public static Dialog Instance { get; private set; }
    public event Action DialogShowStart;
    public event Action DialogCloseAll;

    /// <summary>
    /// Start later invokes the stored callback with the new instance and then calls Hide.
    /// </summary>
    public static void Init(Action<IStaticUI> loadDel)
    {
      ResourceHelper.LoadRes<Transform>(GameController.Instance, UIExtension.GetPrefabPath(typeof(Dialog)), trsf =>
      {
        GameObject go = Instantiate(trsf).gameObject;
        Dialog dialog = go.AddComponentEx<Dialog>();
        dialog._loaded = loadDel;
        go.SetActive(true);
      });
    }

    public bool ShowOnLoading => false;

    public void SetParent(Transform canvas)
    {
      transform.SetParentExUI(canvas.transform);
    }

    /// <summary>
    /// The current dialog and every stacked one are destroyed rather than cached; the check in the
    /// loop skips _curShow so it is not destroyed twice.
    /// </summary>
    public void Hide()
    {
      StopAllCoroutines();
      if (_curShow != null)
      {
        DestroyDialog(_curShow.BaseDialog, true);
      }
      while (_dialogStack.Count > 0)
      {
        IDialogLoad dialog = _dialogStack.Pop();
        if (dialog != _curShow && dialog.BaseDialog)
        {
          DestroyDialog(dialog.BaseDialog, true);
        }
      }
      // Dialogs still in their close animation go too; left in the list, Update would reach them
      // after the scene that holds them is gone.
      foreach (IDialogLoad dialog in _waitAnimToDestroy)
      {
        DestroyDialog(dialog.BaseDialog, true);
      }
      _waitAnimToDestroy.Clear();
      _curShow = null;
      //清除所有弹出窗口
      _dialogsRoot.DetachChildren();
      _bg.gameObject.SetActive(false);
    }

    private Action<IStaticUI> _loaded;
    protected override void Start()
    {
      base.Start();
      _loaded?.Invoke(this);
      Hide();
    }

    public CanvasGroup BgCanvasGroup { get; private set; }
    protected override void Awake()
    {
      base.Awake();
      Instance = this;
      _bg = transform.Find("Bg");
      BgCanvasGroup = _bg.GetComponent<CanvasGroup>();
      _bg.GetComponent<Button>().onClick.AddListener(OnBgClicked);
      _dialogsRoot = transform.Find("Dialogs");
      // Holds closed dialogs inactive, named by prefab path, so Show can reuse them instead of
      // loading again.
      _cacheRoot = new GameObject("CacheRoot").transform;
      _cacheRoot.SetParent(transform);
      _cacheRoot.gameObject.SetActive(false);
      _isInit = true;
    }

    private void OnBgClicked()
    {
      _curShow?.BaseDialog.OnContainerBgClicked();
    }

    /// <summary>
    /// Without delete, the dialog waits hidden under the cache root for reuse by Show.
    /// </summary>
    private void DestroyDialog(BaseDialog dialog, bool delete = false)
    {
      dialog.gameObject.SetActive(false);
      dialog.transform.SetParent(_cacheRoot);
      if (delete)
      {
        Destroy(dialog.gameObject);
      }
    }

    private readonly Stack<IDialogLoad> _dialogStack = new Stack<IDialogLoad>();
    private readonly List<IDialogLoad> _waitAnimToDestroy = new List<IDialogLoad>();

    private bool IsCurNeedShow()
    {
      return _curShow != null || _dialogStack.Count > 0;
    }

    /// <summary>
    /// If the current dialog is still on top of the stack, it is popped, closed with false, and
    /// kept until its animation ends so Update can cache it. If a newer Show has displaced it, it
    /// is closed with true and stays in the stack, so it shows again once the newer dialog is gone.
    /// </summary>
    private void HandleCloseCur(bool noAnim = false)
    {
      if (_curShow == null)
      {
        return;
      }
      if (_dialogStack.Count > 0 && _dialogStack.Peek() == _curShow)
      {
        _dialogStack.Pop();
        _curShow.BaseDialog.Close(noAnim || _curShow.NoCloseAnim, false);
        _waitAnimToDestroy.Add(_curShow);
      }
      else
      {
        _curShow.BaseDialog.Close(noAnim || _curShow.NoCloseAnim, true);
      }

      _curShow = null;
    }

    protected override void Update()
    {
      base.Update();
      if (!_isInit)
      {
        return;
      }

      bool isCurNeedShow = IsCurNeedShow();
      // Events fire only on change: DialogShowStart when the first dialog appears, DialogCloseAll
      // when none remain.
      if (_bg.gameObject.activeSelf != isCurNeedShow)
      {
        _bg.gameObject.SetActive(isCurNeedShow);
        if (isCurNeedShow)
        {
          DialogShowStart?.Invoke();
        }
        else
        {
          DialogCloseAll?.Invoke();
        }
      }
      // ToList copies the matches first, because removing from the list while enumerating it would
      // throw.
      foreach (IDialogLoad dialog in _waitAnimToDestroy.Where(s => !s.BaseDialog.IsInAnim).ToList())
      {
        DestroyDialog(dialog.BaseDialog);
        _waitAnimToDestroy.Remove(dialog);
      }
      if (_dialogStack.Count == 0)
      {
        return;
      }

      // Only the top of the stack is shown; while the top is still loading, the previous dialog
      // stays on screen.
      IDialogLoad curDialog = _dialogStack.Peek();
      if (_curShow == curDialog)
      {
        return;
      }

      if (curDialog.Downloaded && !curDialog.HasInit)
      {
        curDialog.PrefabReady(_dialogsRoot);
      }

      if (curDialog.HasInit)
      {
        CloseCur();
        _curShow = curDialog;
        // The first display uses NoFirstShowAnim and later ones use NoShowAnim, for example
        // returning after a dialog above closes.
        _curShow.BaseDialog.Show(_curShow.HasShown ? _curShow.NoShowAnim : _curShow.NoFirstShowAnim, _curShow.HasShown);
        _curShow.HasShown = true;
      }
    }

    public bool IsCurDialog<T>()
    {
      // Compares the exact runtime type, so a subclass of T does not match.
      return _curShow != null && _curShow.BaseDialog.GetType() == typeof(T);
    }

    public DialogResult<T> Show<T>(bool noShowAnim, bool noCloseAnim, bool firstShowNoAnim) where T : BaseDialog
    {
      DialogLoad<T> dialogLoad = new DialogLoad<T>(new DialogResult<T>(), noShowAnim, noCloseAnim, firstShowNoAnim);
      string prefabPath = UIExtension.GetPrefabPath(typeof(T));
      // Transform.Find treats '/' as a path separator, so cache names use '.', matching the name
      // given to newly loaded dialogs.
      string cachePath = prefabPath.Replace("/", ".");
      Transform cached = _cacheRoot.Find(cachePath);
      if (cached)
      {
        dialogLoad.Prefab = cached;
      }
      else
      {
        ResourceHelper.LoadRes<Transform>(this, prefabPath, (trsf) =>
        {
          Transform obj = Instantiate(trsf);
          obj.name = prefabPath.Replace("/", ".");
          obj.AddComponentEx<T>();
          dialogLoad.Prefab = obj;
        });  
      }

      // The push happens at once, even while loading. For example, if Show<A>() and Show<B>() run
      // in one frame, only B shows, and A appears after B is closed.
      _dialogStack.Push(dialogLoad);
      return dialogLoad.DialogResult;
    }

    public DialogResult<T> Show<T>(bool noShowAnim, bool noCloseAnim) where T : BaseDialog
    {
      // Leaving out firstShowNoAnim makes the first showing follow noShowAnim.
      return Show<T>(noShowAnim, noCloseAnim, noShowAnim);
    }

    public DialogResult<T> Show<T>(bool noAnim) where T : BaseDialog
    {
      return Show<T>(noAnim, noAnim);
    }

    public DialogResult<T> Show<T>() where T : BaseDialog
    {
      return Show<T>(false);
    }

    public void CloseCur(bool noAnim = false)
    {
      HandleCloseCur(noAnim);
    }

    public void CloseAll(bool noAnim = false)
    {
      // The current dialog is closed while it is still in the stack, so it is cached once its
      // close animation ends.
      HandleCloseCur(noAnim);
      // Loaded dialogs left in the stack are cached at once, without a close animation; dialogs
      // still loading are just dropped.
      while (_dialogStack.Count > 0)
      {
        IDialogLoad dialog = _dialogStack.Pop();
        if (dialog != _curShow && dialog.BaseDialog)
        {
          DestroyDialog(dialog.BaseDialog);
        }
      }
    }
  }

}
