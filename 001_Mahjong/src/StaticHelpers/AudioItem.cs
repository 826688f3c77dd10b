/*
 * Wraps one AudioSource on its own child object named after the enum value, and saves its on/off
 * state and volume in PlayerPrefs under keys built from that name.
 */
using Mahjong.MonoBases;
using UnityEngine;

namespace Mahjong.StaticHelpers
{
  public class AudioItem
  {
    public AudioItem(Transform trsf, AudioEnum audioEnum)
    {
      GameObject parent = new GameObject(audioEnum.ToString());
      parent.transform.SetParentEx(trsf);
      AudioSource = parent.AddComponent<AudioSource>();
      AudioSource.playOnAwake = true;
      // Saved settings are read back here, defaulting to full volume and on; e.g. Music reads the
      // AudioVolumeMusic key.
      AudioSource.volume = PlayerPrefs.GetFloat("AudioVolume" + AudioSource.name, 1);
      AudioSource.gameObject.SetActive(PlayerPrefs.GetInt("AudioOn" + AudioSource.name, 1) == 1);
    }

    public AudioSource AudioSource { get; }

    public bool On
    {
      get { return AudioSource.gameObject.activeSelf; }
      set
      {
        AudioSource.gameObject.SetActive(value);
        PlayerPrefs.SetInt("AudioOn" + AudioSource.name, value ? 1 : 0);
      }
    }

    public float Volume
    {
      get { return AudioSource.volume; }
      set
      {
        AudioSource.volume = value;
        PlayerPrefs.SetFloat("AudioVolume" + AudioSource.name, value);
      }
    }
  }
}
