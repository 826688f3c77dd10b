/*
 * Holds two user settings, play speed and phone volume. Each setter clamps the value into its
 * const range and writes it to PlayerPrefs. The volume setter also passes the value to
 * AudioDataHelper. Both getters return only the in-memory value, which starts at the minimum.
 */
using Mahjong.CS_Share.Entities;
using UnityEngine;

namespace Mahjong.Scenes
{
    public static class SceneConst
    {
        #region 倍速

        public const float SpeedMax = 0.12f;
        public const float SpeedMin = 0.0001f;
        private static float _speed = SpeedMin;

        public static float Speed
        {
            get { return _speed; }
            set
            {
                _speed = value;
                // Example: assigning 0.5 stores 0.12, and assigning 0 stores 0.0001; the clamped
                // value is what gets saved.
                if (_speed > SpeedMax)
                    _speed = SpeedMax;
                if (_speed < SpeedMin)
                    _speed = SpeedMin;
                PlayerPrefs.SetFloat("PlaySpeed", _speed);
            }
        }

        #endregion

        #region 音量

        public const float PhoneVolumeMax = 2f;
        public const float PhoneVolumeMin = 1f;
        private static float _phoneVolume = PhoneVolumeMin;

        public static float PhoneVolume
        {
            get { return _phoneVolume; }
            set
            {
                _phoneVolume = value;
                // The literals 2 and 1 are the same bounds as PhoneVolumeMax and PhoneVolumeMin.
                if (_phoneVolume > 2)
                    _phoneVolume = 2;
                if (_phoneVolume < 1f)
                    _phoneVolume = 1f;
                AudioDataHelper.Volume = _phoneVolume;
                PlayerPrefs.SetFloat("PhoneVolume", _phoneVolume);
            }
        }

        #endregion
    }
}
