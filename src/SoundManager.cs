/*
 * Plays named audio clips through one shared manager object. Reading Instance finds or creates the
 * manager and, on first use, adds three AudioSources: one for music, one for looping or delayed
 * sounds and one for one-shot effects. The play, stop and mute methods use these static sources,
 * so Instance must have been read before them; LoadSound does so. Clips must be cached with
 * AddAudioClip before they can be played, and names not in the cache are ignored. Mute changes are
 * mirrored into MapManager.Instance.saveData.SoundMute.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager mInstance = null;
    public static SoundManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(SoundManager)) as SoundManager;

                if (!mInstance)
                {
                    // The listener is added only when the manager object is created here.
                    mInstance = new GameObject { name = "SoundManager" }.AddComponent(typeof(SoundManager)) as SoundManager;
                    mInstance.gameObject.AddComponent(typeof(AudioListener));
                }
            }
            // The three audio sources are added to the manager in use, also one placed in the scene.
            if (audioSourceBGM == null)
            {
                audioSourceBGM = mInstance.gameObject.AddComponent<AudioSource>();
                audioSource = mInstance.gameObject.AddComponent<AudioSource>();
                audioSourceOneShot = mInstance.gameObject.AddComponent<AudioSource>();
            }
            return mInstance;
        }
    }

    void Awake()
    {
        // A manager placed in the scene registers itself here, so a later Instance read reuses it
        // instead of searching.
        mInstance = this;
    }

    public static AudioSource audioSourceBGM;
    public static AudioSource audioSource;
    public static AudioSource audioSourceOneShot;

    string PATH = "Snd/";

    public Dictionary<string, AudioClip> clipDic = new Dictionary<string, AudioClip>();

    public void AddAudioClip ( string _name ) {

        if ( string.IsNullOrEmpty(_name) ) {
            return ;
        }

        // Clips load from Resources/Snd/<name>. A missing clip is skipped, and a name already
        // cached keeps its first clip.
        AudioClip audioClip = Resources.Load(PATH + _name, typeof( AudioClip )) as AudioClip;
        if ( audioClip == null ) {
            return ;
        }

        if ( clipDic.ContainsKey(_name) ) {
            return ;
        }

        clipDic.Add(_name, audioClip);
    }

    public void OnBGM ( string _name ) {
        OnBGM(_name, 0);
    }

    public void OnBGM ( string _name, ulong _delay ) {
        OnBGM(_name, _delay, true);
    }

    public void OnBGM(string _name, ulong _delay, bool _loop) {

        if ( string.IsNullOrEmpty(_name) ) {
            return ;
        }

        AudioClip audioClip;
        if ( !clipDic.TryGetValue(_name, out audioClip) ) {
            return ;
        }

        OnPlay(SoundManager.audioSourceBGM, audioClip, _delay, _loop);
    }

    public void SetBGMPitch (float value) {
        SoundManager.audioSourceBGM.pitch = value;
    }

    /// <summary>
    /// Like the OnBGM overloads, the shorter overloads default to no delay and looping, so an
    /// effect played this way repeats until OnStop.
    /// </summary>
    public void OnPlay ( string _name ) {
        OnPlay(_name, 0);
    }

    public void OnPlay ( string _name, ulong _delay )
    {
        OnPlay(_name, _delay, true);
    }


    public void OnPlay(string _name, ulong _delay, bool _loop) {

        if (string.IsNullOrEmpty(_name)) {
            return;
        }

        AudioClip audioClip;
        if (!clipDic.TryGetValue(_name, out audioClip)) {
            return;
        }
        
        OnPlay(SoundManager.audioSource, audioClip, _delay, _loop);
    }

    void OnPlay(AudioSource audioSource, AudioClip _clip, ulong _delay, bool _loop) {

        if ( _clip == null ) {
            return ;
        }

        audioSource.loop = _loop;
        audioSource.clip = _clip;
        // Assigning a new clip replaces whatever this source was playing. Play(ulong) takes the
        // delay in samples.
        audioSource.Play(_delay);
    }

    public void OnPlayOneShot(string _name) {

        if (string.IsNullOrEmpty(_name)) {
            return;
        }

        AudioClip audioClip;
        if (!clipDic.TryGetValue(_name, out audioClip)) {
            return;
        }

        // One-shot clips use their own source, so they overlap each other and are not cut by
        // OnStop or OnStopBGM.
        SoundManager.audioSourceOneShot.PlayOneShot(audioClip);
    }

    public void OnStopBGM ()
    {
        SoundManager.audioSourceBGM.Stop();
    }

    public void OnStop ()
    {
        SoundManager.audioSource.Stop();
    }

    public void LoadSound () {
        Instance.AddAudioClip("sound_move");
        Instance.AddAudioClip("sound_block_decrease");
        Instance.AddAudioClip("sound_popup_open");
        Instance.AddAudioClip("sound_dont_move");
        Instance.AddAudioClip("sound_congratulation");
    }

    public bool IsMute()
    {
        // Reports the saved flag rather than any AudioSource's mute state.
        return MapManager.Instance.saveData.SoundMute;
    }

    public bool OnToggleSound ()
    {
        // The BGM source is flipped last because the two lines above read its old value: starting
        // unmuted, all three become muted. The saved flag is flipped on its own rather than
        // copied, and the return value is the new BGM state.
        audioSource.mute = !audioSourceBGM.mute;
        audioSourceOneShot.mute = !audioSourceBGM.mute;
        audioSourceBGM.mute = !audioSourceBGM.mute;
        MapManager.Instance.saveData.SoundMute = !MapManager.Instance.saveData.SoundMute;
        return audioSourceBGM.mute;
    }

    public void SetMute(bool isMute)
    {
        audioSource.mute = isMute;
        audioSourceOneShot.mute = isMute;
        audioSourceBGM.mute = isMute;
        MapManager.Instance.saveData.SoundMute = isMute;
    }


}
