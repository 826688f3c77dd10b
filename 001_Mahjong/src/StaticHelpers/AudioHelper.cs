/*
 * Loads the game's sound clips once at startup and plays them through per-channel AudioItem
 * sources kept on one scene object. Init creates the object under GameController, and Awake sets
 * Instance, builds an AudioItem for each AudioEnum, starts the looping background music and fills
 * the effect and per-gender dictionaries from Resources. Effect and tips clips play at once as
 * one-shots. Tile and action clips go into a queue that Update plays one at a time on the MjItem
 * channel. Each channel's On flag is checked at play time, so a muted channel skips its sounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mahjong.CS_Share.Statics;
using Mahjong.MonoBases;
using Mahjong.StaticHelpers;
using UnityEngine;
using Proto.ProtoInterface;
using Proto.ProtoTransfers.Interfaces;
using UnityEngine.Analytics;
using Debug = UnityEngine.Debug;

namespace Mahjong.StaticHelpers
{
    public class AudioHelper : MonoBehaviourBase
    {
        public static AudioHelper Instance { get; private set; }

        /// <summary>
        /// Needs GameController.Instance to exist, since the object is parented to it. AddComponent
        /// runs Awake at once, so Instance is set when Init returns.
        /// </summary>
        public static void Init()
        {
            var go = new GameObject("AudioHelper");
            go.transform.SetParent(GameController.Instance.transform);
            go.AddComponent<AudioHelper>();
        }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;

            foreach (AudioEnum value in Enum.GetValues(typeof(AudioEnum)))
            {
                // Each AudioEnum value gets its own AudioItem on this transform. Later lookups
                // index this dictionary directly, so an AudioEnum value not filled here would
                // throw KeyNotFoundException.
                _audioItems[value] = new(transform, value);
            }

            var bgAudio = Resources.Load<AudioClip>("Audio/Common/Bg");
            _audioItems[AudioEnum.Music].AudioSource.loop = true;
            _audioItems[AudioEnum.Music].AudioSource.clip = bgAudio;
            // Music starts only if its channel is on at startup; otherwise the clip is assigned
            // but stays stopped.
            if (_audioItems[AudioEnum.Music].On)
            {
                _audioItems[AudioEnum.Music].AudioSource.Play();
            }

            foreach (AudioEffectEnum value in Enum.GetValues(typeof(AudioEffectEnum)))
            {
                _effectAudios[value] = Resources.Load<AudioClip>($"Audio/Common/{value}");
            }

            foreach (Proto_Gender value in Enum.GetValues(typeof(Gender)))
            {
                _genderAudios[value] = new();
            }

            foreach (AudioTipsGenderEnum value in Enum.GetValues(typeof(AudioTipsGenderEnum)))
            {
                foreach (Proto_Gender gender in Enum.GetValues(typeof(Gender)))
                {
                    // Resource paths are built from the gender and enum names, so renaming an enum
                    // member changes which clip is loaded.
                    _genderAudios[gender].TipsAudios[value] = Resources.Load<AudioClip>($"Audio/{gender}/MjEx/{value}");
                }
            }

            foreach (AudioMjExGenderEnum value in Enum.GetValues(typeof(AudioMjExGenderEnum)))
            {
                foreach (Proto_Gender gender in Enum.GetValues(typeof(Gender)))
                {
                    _genderAudios[gender].MjExAudios[value] = Resources.Load<AudioClip>($"Audio/{gender}/Act/{value}");
                }
            }

            for (var tileType = 0; tileType < MjConst.MjIndexLength.Length; tileType++)
            {
                var end = MjConst.MjIndexLength[tileType];
                for (var tileValue = 0; tileValue <= end; tileValue++)
                {
                    // A tile's key is tileType * 10 + tileValue, with values from 0 up to and
                    // including the length entry. For tileType 2 with an end of 9 the keys are 20
                    // through 29, and PlayAudio(int, ...) must be given the same form.
                    var itemRealNum = tileType * 10 + tileValue;
                    foreach (Proto_Gender gender in Enum.GetValues(typeof(Gender)))
                    {
                        _genderAudios[gender].MjAudios[itemRealNum] = Resources.Load<AudioClip>($"Audio/{gender}/Mj/{itemRealNum}");
                    }
                }
            }
        }

        protected override void Update()
        {
            base.Update();

            // Queued MjItem clips play in order. A new one starts only when the queue is not empty
            // and the source no longer reports isPlaying, so back-to-back tile and action calls do
            // not overlap.
            if (!_mjItemClipsQueue.Any() || _audioItems[AudioEnum.MjItem].AudioSource.isPlaying) return;
            _audioItems[AudioEnum.MjItem].AudioSource.PlayOneShot(_mjItemClipsQueue.Dequeue());
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Update does not run while the object is disabled, so clips queued then would pile
            // up. Clearing here drops them rather than playing stale calls after re-enable.
            _mjItemClipsQueue.Clear();
        }

        public AudioItem GetAudioItem(AudioEnum type) => _audioItems[type];

        /// <summary>
        /// Returns the clip length in seconds even when the Tips channel is off, so callers wait
        /// the same time either way. Returns 0 and logs when the tip has no entry.
        /// </summary>
        public float PlayAudio(Proto_Gender gender, AudioTipsGenderEnum audioTipsGenderEnum)
        {
            AudioItem item = _audioItems[AudioEnum.Tips];
            Dictionary<AudioTipsGenderEnum, AudioClip> audios = _genderAudios[gender].TipsAudios;
            if (!audios.ContainsKey(audioTipsGenderEnum))
            {
                Debug.LogError("No AudioTipsGenderEnum:" + audioTipsGenderEnum);
                return 0;
            }

            if (item.On)
            {
                item.AudioSource.PlayOneShot(audios[audioTipsGenderEnum]);
            }

            return audios[audioTipsGenderEnum].length;
        }

        public void PlayAudio(AudioEffectEnum audioEffectEnum)
        {
            if (!_effectAudios.ContainsKey(audioEffectEnum))
            {
                Debug.LogError("No AudioEffectEnum:" + audioEffectEnum);
                return;
            }

            AudioItem item = _audioItems[AudioEnum.Effect];
            if (item.On)
            {
                item.AudioSource.PlayOneShot(_effectAudios[audioEffectEnum]);
            }
        }

        private void SyncPlayMjItemClip(AudioClip clip)
        {
            // Clips for a muted MjItem channel are dropped rather than queued, so nothing builds
            // up to play once the channel is turned back on.
            if (!_audioItems[AudioEnum.MjItem].On) return;

            _mjItemClipsQueue.Enqueue(clip);
        }

        public void PlayAudio(AudioMjExGenderEnum audioMjExGenderEnum, Proto_Gender gender)
        {
            Dictionary<AudioMjExGenderEnum, AudioClip> audios = _genderAudios[gender].MjExAudios;
            if (!audios.ContainsKey(audioMjExGenderEnum))
            {
                Debug.LogError("No AudioMjExGenderEnum:" + audioMjExGenderEnum);
                return;
            }

            if (!_audioItems[AudioEnum.MjItem].On) return;

            SyncPlayMjItemClip(audios[audioMjExGenderEnum]);
        }

        public void PlayAudio(int itemRealNum, Proto_Gender gender)
        {
            Dictionary<int, AudioClip> audios = _genderAudios[gender].MjAudios;
            if (!audios.ContainsKey(itemRealNum))
            {
                Debug.LogError("No AudioMjItem:" + itemRealNum);
                return;
            }

            SyncPlayMjItemClip(audios[itemRealNum]);
        }

        public void PlaySound(byte[] bytes)
        {
        }

        #region Class

        public class GenderAudioDick
        {
            public readonly Dictionary<AudioTipsGenderEnum, AudioClip> TipsAudios = new();
            public readonly Dictionary<int, AudioClip> MjAudios = new();
            public readonly Dictionary<AudioMjExGenderEnum, AudioClip> MjExAudios = new();
        }

        #endregion

        #region Field

        private readonly Dictionary<AudioEffectEnum, AudioClip> _effectAudios = new();
        private readonly Dictionary<Proto_Gender, GenderAudioDick> _genderAudios = new();
        private readonly Dictionary<AudioEnum, AudioItem> _audioItems = new();
        /// <summary>
        /// FIFO of pending MjItem clips. SyncPlayMjItemClip fills it and Update plays one whenever
        /// the source is idle.
        /// </summary>
        private readonly Queue<AudioClip> _mjItemClipsQueue = new();

        #endregion
    }
}
