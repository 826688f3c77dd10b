/*
 * Settings panel that binds three audio rows and two sliders to shared state. Awake binds the UI
 * listeners once, and Show loads the current values into the controls without adding listeners
 * again. Each audio row drives one or more AudioItems together and takes its initial state from
 * the first of them.
 */
using Mahjong.StaticData;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong.UI.DialogImple.SwitchLayers.Layers
{
  public class SetUpLayer : BaseLayerSwitch
  {
    private Scrollbar _phoneVolumeBar;
    private Scrollbar _speedBar;

    /// <summary>
    /// audioItems must hold at least one item, since the controls show only the first item's state.
    /// </summary>
    public void SetUpAudioItem(Transform trsf, bool bindMsg, params StaticHelpers.AudioItem[] audioItems)
    {
      Toggle toggle = trsf.Find("CheckBox").GetComponent<Toggle>();
      Scrollbar bar = trsf.Find("Scrollbar").GetComponent<Scrollbar>();
      toggle.isOn = audioItems[0].On;
      bar.value = audioItems[0].Volume;

      // Listeners apply a change to every item in the group, e.g. the EffectAudio row sets both
      // Effect and MjItem.
      if (bindMsg)
      {
        toggle.onValueChanged.AddListener(value =>
        {
          foreach (StaticHelpers.AudioItem item in audioItems)
          {
            item.On = value;
          }
        });
        bar.onValueChanged.AddListener(value =>
        {
          foreach (StaticHelpers.AudioItem item in audioItems)
          {
            item.Volume = value;
          }
        });
      }
    }

    private void ResetAudioSetUp(bool bindMsg)
    {
      Transform bg = TopTrsf.Find("Bg");
      SetUpAudioItem(bg.Find("MusicAudio"), bindMsg, StaticHelpers.AudioHelper.Instance.GetAudioItem(StaticHelpers.AudioEnum.Music));
      SetUpAudioItem(bg.Find("EffectAudio"), bindMsg, StaticHelpers.AudioHelper.Instance.GetAudioItem(StaticHelpers.AudioEnum.Effect), StaticHelpers.AudioHelper.Instance.GetAudioItem(StaticHelpers.AudioEnum.MjItem));
      SetUpAudioItem(bg.Find("SoundAudio"), bindMsg, StaticHelpers.AudioHelper.Instance.GetAudioItem(StaticHelpers.AudioEnum.Tips), StaticHelpers.AudioHelper.Instance.GetAudioItem(StaticHelpers.AudioEnum.Phone));
    }

    protected override void Awake()
    {
      base.Awake();
      ResetAudioSetUp(true);
      Transform bg = TopTrsf.Find("Bg");
      _phoneVolumeBar = bg.Find("PhoneVolume/Scrollbar").GetComponent<Scrollbar>();
      _phoneVolumeBar.onValueChanged.AddListener(value =>
      {
        // Maps the bar range 0 to 1 onto 1 to 2, e.g. 0.5 gives 1.5.
        Scenes.SceneConst.PhoneVolume = Mathf.Lerp(1, 2, value);
      });
      _speedBar = bg.Find("PlaySpeed/Scrollbar").GetComponent<Scrollbar>();
      _speedBar.onValueChanged.AddListener(value =>
      {
        // The mapping runs in reverse: bar 0 gives 0.12 and bar 1 gives 0.0001, so 0.5 gives about
        // 0.06.
        Scenes.SceneConst.Speed = Mathf.Lerp(0.12f, 0.0001f, value);
      });
    }

    public override void Show(bool noAnim, bool isBack)
    {
      // Setting the controls here fires the listeners added in Awake when a value changes, which
      // copies the first item's setting onto the rest of its group.
      ResetAudioSetUp(false);
      // InverseLerp undoes the Awake mappings so each bar lands where the stored value puts it.
      _phoneVolumeBar.value = Mathf.InverseLerp(1, 2, Scenes.SceneConst.PhoneVolume);
      _speedBar.value = Mathf.InverseLerp(0.12f, 0.0001f, Scenes.SceneConst.Speed);
      base.Show(noAnim, isBack);
    }
  }
}
