/*
 * Plays background music and sound effects by id, loading each clip and its table row once and
 * caching them in one of two pools. The host must call OnStart to hand over the music, sound and
 * loop sources before any play or volume call, because the properties read those sources directly.
 * OnFixedUpdate must run each fixed step so rate-limited sounds are released. Volumes are written
 * to and read from exposed mixer parameters, with values taken from saved user settings.
 */
using Config;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class LimitSoundPoolPiece
{
    /// <summary>
    /// True while this id is blocked from replaying; PlayLimitSound sets it and
    /// LimitSoundExcuteBody clears it.
    /// </summary>
    public bool LimitSwitch;        //音频开关
    /// <summary>
    /// Seconds left before the block lifts, counted down in OnFixedUpdate.
    /// </summary>
    public float LimitTime;         //音效开关解除限制时间
}

public class AudiosManager
{
    public class AudioData
    {
        public AudioSource Source;
        public AudioSource LoopSource;
        public AudioMixer Mixer;
    }

    private struct AudioInfo
    {
        public AudioClip Clip;
        public AudiosTableData TableData;
    }

    private static AudiosManager s_instance;
    public static AudiosManager Instance { get { return s_instance; } }

    public AudioMixer MusicMixer
    {
        get 
        {
            if (m_music != null)
            {
                return m_music.Mixer;
            }
            return null;
        }
    }

    public AudioSource MusicAudioSource
    {
        get
        {
            if (m_music != null)
            {
                return m_music.Source;
            }
            return null;
        }
    }

    public AudioMixer SoundMixer
    {
        get
        {
            if (m_sound != null)
            {
                return m_sound.Mixer;
            }
            return null;
        }
    }

    public AudioSource SoundAudioSource
    {
        get
        {
            if (m_sound != null)
            {
                return m_sound.Source;
            }
            return null;
        }
    }

    public AudioSource SoundLoopAudioSource
    {
        get
        {
            if (m_sound != null)
            {
                return m_sound.LoopSource;
            }
            return null;
        }
    }

    private const int m_HomeAudio = 1;
    private const int m_GamePlayAudio = 2;
    /// <summary>
    /// Number of PlayLimit loop requests not yet stopped, so the loop source keeps playing until
    /// the last caller stops it.
    /// </summary>
    private int m_loopCount = 0;

    //音频播放限制  不会清空清空
    private Dictionary<int, LimitSoundPoolPiece> m_limitPool;
    //当前还没过限制的播放音频
    private List<int> m_LimitSoundTypes;

    /// <summary>
    /// 场景中存储的音频id,场景切换时会清空
    /// </summary>
    private Dictionary<int, AudioInfo> m_AudioClipPool;

    /// <summary>
    /// 过程中临时存储的音频id，没有限制场景生命周期
    /// </summary>
    private Dictionary<int, AudioInfo> m_TmpAudioClipPool;

    private AudioData m_music;
    private AudioData m_sound;

    /// <summary>
    /// Only the first instance becomes Instance; later ones still build their own pools but stay
    /// unreachable through it.
    /// </summary>
    public AudiosManager()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
        m_limitPool = new Dictionary<int, LimitSoundPoolPiece>();
        m_LimitSoundTypes = new List<int>();

        m_AudioClipPool = new Dictionary<int, AudioInfo>();
        m_TmpAudioClipPool = new Dictionary<int, AudioInfo>();

        m_music = new AudioData();
        m_sound = new AudioData();
    }

    ~AudiosManager()
    {
        if (m_limitPool != null && m_limitPool.Count > 0 )
        {
            m_limitPool.Clear();
        }
        if (m_LimitSoundTypes != null && m_LimitSoundTypes.Count > 0)
        {
            m_LimitSoundTypes.Clear();
        }

        if (m_AudioClipPool != null && m_AudioClipPool.Count > 0)
        {
            m_AudioClipPool.Clear();
        }

        ClearAudioClipPool();
    }
    public void OnStart( AudioSource music , AudioSource sound , AudioSource loopSound)
    {
        m_music.Source = music;
        m_sound.Source = sound;
        // The music mixer is taken from the sound source's output group, and the getters and
        // setters for both volumes go through this one mixer.
        m_music.Mixer = sound.outputAudioMixerGroup.audioMixer;
        m_sound.LoopSource = loopSound;
    }

    private void InitData()
    {
        SetMusicVolume(Singleton<User>.Instance.Music);
        SetSoundVolume(Singleton<User>.Instance.Sound);
    }

    /// <summary>
    /// Volumes are re-applied first, then the clip is swapped only when it differs, so re-entering
    /// the same state keeps the current track running instead of restarting it.
    /// </summary>
    public void OnGameState()
    {
        InitData();
        var audio = GetAudio(m_GamePlayAudio);
        if(MusicAudioSource.clip != audio.Clip)
        {
            MusicAudioSource.clip = audio.Clip;
        }
        if (!MusicAudioSource.isPlaying)
        {
            MusicAudioSource.Play();
        }
    }

    public void OnHomeState()
    {
        InitData();
        var audio = GetAudio(m_HomeAudio);
        if (MusicAudioSource.clip != audio.Clip)
        {
            MusicAudioSource.clip = audio.Clip;
        }
        if (!MusicAudioSource.isPlaying)
        {
            MusicAudioSource.Play();
        }
    }

    public void PlayFirstAnimMusic()
    {
        InitData();
    }

    public void StopSound()
    {
        if (SoundAudioSource.isPlaying)
        {
            SoundAudioSource.Stop();
        }
    }

    public void StopMusic()
    {
        if (MusicAudioSource.isPlaying)
        {
            MusicAudioSource.Stop();
        }
    }
    public void PlayMusic()
    {
        if (!MusicAudioSource.isPlaying)
        {
            MusicAudioSource.Play();
        }
    }
    /// <summary>
    /// The value goes straight into the mixer parameter, so it must be in the units that parameter
    /// expects.
    /// </summary>
    public void SetMusicVolume(float val)
    {
        MusicMixer.SetFloat("MusicVolume", val);
    }

    public float GetMusicVolume()
    {
        float volume = 0;
        MusicMixer.GetFloat("MusicVolume", out volume);
        return volume;
    }

    public void SetSoundVolume(float val)
    {
        MusicMixer.SetFloat("SoundVolume", val);
    }

    public float GetSoundVolume()
    {
        float volume = 0;
        MusicMixer.GetFloat("SoundVolume", out volume);
        return volume;
    }

    /// <summary>
    /// Uses the one-shot sound source with loop turned on, so later PlayOneShot calls share that
    /// source.
    /// </summary>
    public void PlayLoopSound(int id)
    {
        var audio = GetAudio(id);
        if (audio.Clip == null || audio.TableData == null)
            return;
        SoundAudioSource.clip = audio.Clip;
        SoundAudioSource.loop = true;
        SoundAudioSource.Play();
    }

    public void PlayLoopSoundLimit(int id)
    {
        var audio = GetAudio(id);
        if (audio.Clip == null || audio.TableData == null)
            return;
        SoundLoopAudioSource.clip = audio.Clip;
        SoundLoopAudioSource.volume = audio.TableData.Volume;
        SoundLoopAudioSource.loop = true;
        SoundLoopAudioSource.Play();
        m_loopCount++;
    }

    /// <summary>
    /// Example: two PlayLoopSoundLimit calls leave the count at 2; the first stop sees 2, so it
    /// only decrements to 1, and the second stop sees 1, stops the source and leaves 0.
    /// </summary>
    public void StopLoopSound()
    {
        if (m_loopCount <= 1)
        {
            SoundLoopAudioSource.Stop();
        }
        m_loopCount--;
    }

    //播放限制音效
    public void PlayLimitSound(int id)
    {
        LimitSoundPoolPiece limitPiece;
        if (!m_limitPool.TryGetValue(id,out limitPiece))
        {
            limitPiece = new LimitSoundPoolPiece();
            m_limitPool.Add(id,limitPiece);
        }

        // While the id is blocked the call is dropped. If the clip is not yet loaded after the
        // block is set, LimitTime keeps its released value of 0, so the next fixed step lifts the
        // block and a later call can retry.
        if (limitPiece.LimitSwitch)
            return;
        limitPiece.LimitSwitch = true;
        // Each id enters the list at most once, because the switch above stays true until
        // OnFixedUpdate removes it.
        m_LimitSoundTypes.Add(id);
        var audio = GetAudio(id);
        if (!CheckAudioLoaded(audio))
            return;
        SoundAudioSource.PlayOneShot(audio.Clip, audio.TableData.Volume);
        limitPiece.LimitTime = audio.TableData.LimitTime;
    }

    private void LimitSoundExcuteBody(int id)
    {
        LimitSoundPoolPiece limitPiece;
        if (m_limitPool.TryGetValue(id, out limitPiece))
        {
            limitPiece.LimitSwitch = false;
            limitPiece.LimitTime = 0;
        }
    }

    /// <summary>
    /// Stops the music, plays the clip as a one-shot, and schedules PlayMusic after the clip's
    /// length. Because Stop was used, the music starts again from its beginning rather than
    /// resuming.
    /// </summary>
    public void PlayBGMutexSound(int id)
    {
        var audio = GetAudio(id);
        if(!CheckAudioLoaded(audio))
            return;

        float delay = audio.Clip.length;
        StopMusic();
        SoundAudioSource.PlayOneShot(audio.Clip, audio.TableData.Volume);
        LeanTween.delayedCall(delay, RevertPlayBgMusic);
    }

    private void RevertPlayBgMusic()
    {
        PlayMusic();
    }

    /// <summary>
    /// 播放配置表数据，配置表数据仅包含：Volume
    /// </summary>
    public void PlayOneShot(int id) 
    {
        if (!Singleton<User>.Instance.EnableSound)
            return;
        var audio = GetAudio(id);
        if (!CheckAudioLoaded(audio))
            return;
        SoundAudioSource.PlayOneShot(audio.Clip, audio.TableData.Volume);
    }

    /// <summary>
    /// 播放配置表数据，配置表数据仅包含：Volume
    /// </summary>
    public void PlayOneShot(int id ,float VolumeScale )
    {
        if (!Singleton<User>.Instance.EnableSound)
            return;
        var audio = GetAudio(id);
        if (!CheckAudioLoaded(audio))
            return;
        // The given scale replaces the table Volume rather than multiplying it.
        SoundAudioSource.PlayOneShot(audio.Clip,VolumeScale);
    }

    public void OnFixedUpdate()
    {
        if(m_LimitSoundTypes.Count > 0)
        {
            // Walking backwards lets RemoveAt drop the current entry without skipping the next
            // one. Example: LimitTime 0.5 with a 0.02 s fixed step releases the id after 25 steps.
            for (int i = m_LimitSoundTypes.Count - 1; i >= 0; i--)
            {
                m_limitPool[m_LimitSoundTypes[i]].LimitTime -= Time.deltaTime;
                if(m_limitPool[m_LimitSoundTypes[i]].LimitTime <= 0)
                {
                    LimitSoundExcuteBody(m_LimitSoundTypes[i]);
                    m_LimitSoundTypes.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// A clip whose data is not loaded is loaded first. Only clips whose data is then fully loaded
    /// count as playable. Clips still loading return false this call.
    /// </summary>
    private bool CheckAudioLoaded(AudioInfo info)
    {
        if(info.Clip == null)
            return false;
       if (!info.Clip.LoadAudioData())
            return false;

        if (info.Clip.loadState != AudioDataLoadState.Loaded) {
            return false;
        }
       
        return true;
    }

    /// <summary>
    /// Looks in the scene pool, then the temporary pool. On a miss it reads the table and loads the
    /// clip. A missing row or failed load is cached too, so later calls with that id return the
    /// same empty result until its pool is cleared.
    /// </summary>
    private AudioInfo GetAudio(int id)
    {
        AudioInfo info;
        if (m_AudioClipPool.TryGetValue(id, out info) || m_TmpAudioClipPool.TryGetValue(id, out info))
        {
            return info;
        }

        var tableInfo = GameTable.AudiosTableAsset.Lookup(id);
        info = new AudioInfo();

        if (tableInfo == null)
        {
            DebugView.assert("AudiosTable dont has audio resource:" + id);
            info.Clip = null;
            info.TableData = null;
        }
        else
        {
            info.Clip = Singleton<ResourceManager>.Instance.LoadAsset<AudioClip>(ResourceType.Audio , tableInfo.Name);
            info.TableData = tableInfo;

			if (info.Clip == null)
            {
                DebugView.assert("dont LoadAsset audio resource:" + tableInfo.Name);
            }
        }

        // Rows with UseScene equal to 1 go to the scene pool; every other result, including a
        // missing row, goes to the temporary pool.
        if (tableInfo != null && tableInfo.UseScene == 1)
        {
            // Add cannot hit a duplicate here, since both pools were checked for this id above.
            m_AudioClipPool.Add(id, info);
        }
        else
        {
            m_TmpAudioClipPool.Add(id, info);
        }
        return info;
    }
    
    /// <summary>
    /// Empties only the temporary pool; entries in the scene pool stay cached.
    /// </summary>
    public void ClearAudioClipPool()
    {
        if (m_TmpAudioClipPool != null && m_TmpAudioClipPool.Count > 0)
        {
            m_TmpAudioClipPool.Clear();
        }
    }
}
