/*
 * Runs a push-to-talk voice button in a room. A press starts a short delay, and if the button is
 * neither dragged nor released before it runs out, a request to speak goes to the game server. The
 * server's PhoneUserChanged event then decides which seat really speaks. While this client speaks,
 * Update reads new microphone samples each frame, shows their peak on a volume bar and sends them
 * over the phone connection. While another seat speaks, received samples are written into a clip
 * that plays only while enough is buffered. Dragging moves the button within bounds and saves its
 * position to PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mahjong.CS_Share;
using Mahjong.Managers.PhoneManagers;
using Mahjong.Managers.TcpManagers;
using Mahjong.MonoBases;
using Mahjong.Scenes;
using Mahjong.StaticData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Mahjong.StaticHelpers
{
    public class PhoneHelper : MonoBehaviourBase
    {
        public static PhoneHelper Instance { get; private set; }
        
        /// <summary>
        /// This is the number of seconds after a speaker change before ShouldPhoneBeat turns true.
        /// Show also reuses the same value as a distance in rect units from the minimum corner.
        /// </summary>
        private const float PHONE_BEAT_DELAY = 10;
        public bool ShouldPhoneBeat { get; private set; }
        private float _phoneBeatDelay;

        /// <summary>
        /// Turning this on creates a fresh mono 44100 Hz clip of 485100 samples (11 seconds), plays
        /// it and pauses it at once, so Update can unpause it when data is buffered. Turning it off
        /// only records the end time, and Update releases the clip later.
        /// </summary>
        private bool OtherSpeaking
        {
            get { return _otherSpeaking; }
            set
            {
                if (_otherSpeaking == value)
                {
                    return;
                }
                
                _otherSpeaking = value;
                if (OtherSpeaking)
                {
                    _phoneBeatDelay = PHONE_BEAT_DELAY;
                    _otherAudio.Stop();
                    _otherClipPos = 0;
                    _otherClip = AudioClip.Create("OtherPhone", 485100, 1, 44100, false);
                    _otherAudio.clip = _otherClip;
                    _otherPlayStartTime = Time.time;
                    _otherPlayedTime = 0;
                    _otherAudio.Play();
                    _otherAudio.Pause();
                }
                else
                {
                    _otherPlayEndTime = Time.time;
                }
            }
        }

        /// <summary>
        /// Each change sends one phone request carrying the new value to the game server. The
        /// equality guard stops a repeated set from sending again.
        /// </summary>
        private bool TrySpeaking
        {
            get { return _trySpeaking; }
            set
            {
                if (_trySpeaking == value)
                {
                    return;
                }

                _trySpeaking = value;
                Tcps.Instance.SendMsg(InterfaceGene.GenePhoneReq(_trySpeaking));
            }
        }

        /// <summary>
        /// Turning this on starts a 60-second, non-looping, 44100 Hz recording on the default
        /// microphone and resets the read position and peak history. Turning it off ends the
        /// recording.
        /// </summary>
        private bool RealSpeaking
        {
            get { return _realSpeaking; }
            set
            {
                if (RealSpeaking == value)
                {
                    return;
                }

                _realSpeaking = value;
                _animator.SetBool("Speak", RealSpeaking);
                _bgTrsf.gameObject.SetActive(RealSpeaking);
                if (RealSpeaking)
                {
                    _phoneBeatDelay = PHONE_BEAT_DELAY;
                    _maxVolume.Clear();
                    _hasGetPhone = true;
                    _phoneReadPos = 0;
                    _phoneClip = Microphone.Start(null, false, 60, 44100);
                }
                else
                {
                    _phoneClip = null;
                    Microphone.End(null);
                }
            }
        }

        /// <summary>
        /// Holds two seconds of mono samples at 44100 Hz. When more than that has piled up, Update
        /// skips ahead to the latest two seconds.
        /// </summary>
        private readonly float[] _sendBuffer = new float[88200];

        /// <summary>
        /// Holds the peaks of the last five reads. The bar shows their maximum, so one quiet frame
        /// does not drop it.
        /// </summary>
        private readonly Queue<float> _maxVolume = new Queue<float>();

        protected override void Awake()
        {
            base.Awake();
            
            Instance = this;
            
            // Unsubscribed in OnDestroy, so a destroyed helper gets no more speaker events.
            TcpActions.Instance.PhoneUserChanged += InstanceOnPhoneUserChanged;
            
            _phoneRoot = transform.Find("PhoneRoot");

            _btnTrsf = _phoneRoot.Find("Button").GetComponent<RectTransform>();
            _btnEx = _btnTrsf.GetComponent<BtnEx>();
            _animator = _btnTrsf.GetComponent<Animator>();
            _btnEx.Down = Down;
            _btnEx.Up = Up;
            _btnEx.Drag = Drag;

            _bgTrsf = _phoneRoot.Find("Bg");
            _bgTrsf.gameObject.SetActive(false);
            _volume = _bgTrsf.Find("PhoneVolume/Volume").GetComponent<Image>();
            _volume.fillAmount = 0;
            _otherAudio = gameObject.AddComponentEx<AudioSource>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Instance = null;
            TcpActions.Instance.PhoneUserChanged -= InstanceOnPhoneUserChanged;
        }

        protected override void Start()
        {
            base.Start();
        
            // brx lets the button's center go one sixth of the button width past the half-size
            // bounds on every edge. Both axes use the width.
            var brx = _btnTrsf.rect.width / 6;
            var phoneItemTrsf = _phoneRoot.GetComponent<RectTransform>();
            _widthScale = phoneItemTrsf.rect.width / Screen.width;
            _heightScale = phoneItemTrsf.rect.height / Screen.height;
            _btnMaxPos = new Vector2(phoneItemTrsf.rect.width - _btnTrsf.rect.width / 2 + brx, phoneItemTrsf.rect.height - _btnTrsf.rect.height / 2 + brx);
            _btnMinPos = new Vector2(_btnTrsf.rect.width / 2 - brx, _btnTrsf.rect.height / 2 - brx);
            
            // This is set only after the bounds exist, because the Show setter clamps the saved
            // position to them.
            Show = PlayerPrefs.GetInt(ConstLocalKey.PhoneItemOn, 0) == 1;
        }
        
        protected override void Update()
        {
            base.Update();

            // Game audio is turned off while anyone is speaking.
            AudioHelper.Instance.gameObject.SetActive(!RealSpeaking && !OtherSpeaking);
            
            if (_phoneBeatDelay > 0)
            {
                _phoneBeatDelay -= Time.deltaTime;
            }

            // This stays false at exactly zero, and before any speaker change, since
            // _phoneBeatDelay starts at 0.
            ShouldPhoneBeat = _phoneBeatDelay < 0;

            // TrySpeaking turns true only if the button stays held for 0.12 seconds. Drag and Up
            // clear _prepareStart and cancel the start.
            if (_prepareStart)
            {
                _startDelay -= Time.deltaTime;
                if (_startDelay < 0)
                {
                    TrySpeaking = true;
                    _prepareStart = false;
                }
            }

            if (RealSpeaking)
            {
                // GetPosition returns the sample index the recording has reached. With the read
                // position at 1000 and position at 1882, 882 samples are read and sent. When
                // position has not moved past the read position, nothing is sent.
                var position = Microphone.GetPosition(null);
                if (position > _phoneReadPos)
                {
                    var offset = position - _phoneReadPos;
                    if (offset > _sendBuffer.Length)
                    {
                        _phoneReadPos = position - _sendBuffer.Length;
                    }
                    
                    // Only the first len entries of the buffer are measured and sent. The rest may
                    // hold older samples.
                    _phoneClip.GetData(_sendBuffer, _phoneReadPos);
                    var len = position - _phoneReadPos;
                    var max = 0f;
                    for (var i = 0; i < len; i++)
                    {
                        var tmp = Math.Abs(_sendBuffer[i]);
                        if (tmp > max)
                        {
                            max = tmp;
                        }
                    }
                    
                    _maxVolume.Enqueue(max);
                    if (_maxVolume.Count > 5)
                    {
                        _maxVolume.Dequeue();
                    }
                    // The highest recent peak, scaled by SceneConst.PhoneVolume, sets the fill of
                    // the volume bar.
                    _volume.fillAmount = _maxVolume.Max() * SceneConst.PhoneVolume;
                    
                    PhoneTcps.Instance.PhoneTcpProxy.SendMsg(_sendBuffer, 0, len);
                    // Moves the read position forward so the next frame starts exactly where this
                    // one ended.
                    _phoneReadPos = position;
                }
            }
            // The clip is fed until it is released, so audio that arrives after the speaker let go
            // is played now, not at the start of the next speaker.
            if (_otherClip != null)
            {
                if (_otherAudio.isPlaying)
                {
                    // Counts only time spent actually playing, so pauses for buffering are left
                    // out.
                    _otherPlayedTime += Time.deltaTime;
                }
                
                var otherData = PhoneTcps.Instance.PhoneTcpProxy.GetAudio();
                if (otherData != null)
                {
                    _otherClip.SetData(otherData, _otherClipPos);
                    _otherClipPos += otherData.Length;
                    // The clip plays only while the written samples are more than the played time
                    // plus 0.1 seconds. After 1 second played it needs more than 48510 samples, or
                    // it pauses to refill. The check runs only on frames that bring new data.
                    if (_otherClipPos > 44100 * (_otherPlayedTime + 0.1))
                    {
                        _otherAudio.UnPause();
                    }
                    else
                    {
                        _otherAudio.Pause();
                    }
                }
            }
            if (!OtherSpeaking && _otherClip != null)
            {
                // After the other speaker stops, the clip is released once the played time is
                // within 0.05 seconds of the speaking span, or half a second after the stop in any
                // case.
                if (_otherPlayEndTime - _otherPlayStartTime - _otherPlayedTime < 0.05f 
                    || Time.time - _otherPlayEndTime > 0.5f)
                {
                    _otherAudio.Stop();
                    _otherClip = null;
                }
            }
        }

        public bool Show
        {
            get { return _phoneRoot.gameObject.activeSelf; }
            set
            {
                _phoneRoot.gameObject.SetActive(value);
                
                // Missing keys return -1. That value clamps to the minimum corner and lands inside
                // the margin below, so the button is centered. Any saved position that close to
                // the minimum corner is also centered.
                var x = PlayerPrefs.GetFloat(ConstLocalKey.PhoneItemX, -1);
                var y = PlayerPrefs.GetFloat(ConstLocalKey.PhoneItemY, -1);
                var aPos = new Vector2(x, y);
                aPos = Vector2.Max(aPos, _btnMinPos);
                aPos = Vector2.Min(aPos, _btnMaxPos);
                if (aPos.x < _btnMinPos.x + PHONE_BEAT_DELAY && aPos.y < _btnMinPos.y + PHONE_BEAT_DELAY)
                {
                    aPos = (_btnMaxPos + _btnMinPos) / 2f;
                }
                _btnTrsf.anchoredPosition = aPos;
            }
        }
        
        /// <summary>
        /// userIndex is the seat that is now allowed to speak, and a negative value means no one.
        /// RealSpeaking is set first, so OtherSpeaking is false for this client's own seat. This
        /// handler needs CurRoom.Instance.SelfRoomData to be set.
        /// </summary>
        private void InstanceOnPhoneUserChanged(int userIndex)
        {
            RealSpeaking = userIndex == CurRoom.Instance.SelfRoomData.SelfIndex;
            // If another seat got the turn while this client still holds the button and has not
            // spoken since the press, the request is sent again directly. Setting TrySpeaking to
            // the same value would send nothing.
            if (!RealSpeaking && TrySpeaking && !_hasGetPhone)
            {
                Tcps.Instance.SendMsg(InterfaceGene.GenePhoneReq(true));
            }
            OtherSpeaking = userIndex >= 0 && !RealSpeaking;
        }

        /// <summary>
        /// These two values are set in Start as the phone root's rect size divided by the screen
        /// size in pixels. GetScreenPos uses them.
        /// </summary>
        private float _widthScale;
        private float _heightScale;

        private RectTransform _btnTrsf;
        private Transform _bgTrsf;
        private BtnEx _btnEx;
        private Image _volume;
        private Animator _animator;

        private Vector2 _btnMaxPos;
        private Vector2 _btnMinPos;
        /// <summary>
        /// This is the offset from the pointer to the button at press time, so a drag keeps the
        /// same grab point under the pointer.
        /// </summary>
        private Vector2 _diffPosition;
        /// <summary>
        /// Cleared on each press and set when this client becomes the speaker.
        /// InstanceOnPhoneUserChanged reads it to decide whether to send the request again.
        /// </summary>
        private bool _hasGetPhone;
        private int _phoneReadPos;
        private AudioClip _phoneClip;

        /// <summary>
        /// This is the next write index into _otherClip. It is reset to 0 with each new clip.
        /// </summary>
        private int _otherClipPos;
        private float _otherPlayStartTime;
        private float _otherPlayEndTime;
        private float _otherPlayedTime;

        private AudioClip _otherClip;
        
        private void Drag(PointerEventData eventData)
        {
            // Once the speak request is out, the button cannot move while held. Before that, any
            // drag cancels the pending start.
            if (_trySpeaking)
            {
                return;
            }

            _prepareStart = false;
            var screenData = _diffPosition + GetScreenPos(eventData);
            screenData = Vector2.Max(screenData, _btnMinPos);
            screenData = Vector2.Min(screenData, _btnMaxPos);
            _btnTrsf.anchoredPosition = screenData;
            // The clamped position is saved on every drag event, and the Show setter reads it
            // back.
            PlayerPrefs.SetFloat(ConstLocalKey.PhoneItemX, screenData.x);
            PlayerPrefs.SetFloat(ConstLocalKey.PhoneItemY, screenData.y);
        }

        private void Up(PointerEventData eventData)
        {
            _prepareStart = false;
            // If a request was sent, setting this back to false sends the matching stop request.
            // Otherwise nothing is sent.
            TrySpeaking = false;
        }

        private const float START_DELAY = 0.12f;
        private float _startDelay;
        private bool _prepareStart;

        private void Down(PointerEventData eventData)
        {
            _hasGetPhone = false;
            _diffPosition = _btnTrsf.anchoredPosition - GetScreenPos(eventData);
            _prepareStart = true;
            _startDelay = START_DELAY;
        }

        private AudioSource _otherAudio;
        private bool _otherSpeaking;
        /// <summary>
        /// Scales pointer pixels by the ratios from Start. For example, a root 1280 wide on a
        /// screen 2560 pixels wide halves x.
        /// </summary>
        private Vector2 GetScreenPos(PointerEventData eventData)
        {
            var res = eventData.position;
            res.x *= _widthScale;
            res.y *= _heightScale;
            return res;
        }
        
        private Transform _phoneRoot;

        private bool _trySpeaking;
        private bool _realSpeaking;
    }
}
