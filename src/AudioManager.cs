/*
 * Plays sound effects and background music through a singleton that caches each loaded clip by
 * AudioName. PlaySound plays a one-shot at the listener's position. PlayAndGetSound creates an
 * AudioItem child object that removes itself through ClearAudioItem once its source stops, unless
 * auto-removal is turned off. Volumes and on/off switches are read from PlayerPrefs in Init and
 * written back when volumes change. Init must run first, since it creates the caches and the
 * looping BGM source.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wraps one AudioSource made by AudioManager.CreatAudioRes and, unless auto-removal is off,
/// removes itself once that source stops playing.
/// </summary>
public class AudioItem : MonoBehaviour
{
    public AudioName mType;
    public AudioSource mSource;
    public AudioClip mClip;
    /// <summary>
    /// While true, Update hands the item to ClearAudioItem as soon as its source isn't playing.
    /// Play with autoDestory false or any Stop sets it false, and nothing sets it back to true.
    /// </summary>
    private bool canStartCheck = true;

    public void Play(AudioClip clip = null,bool autoDestory=true)
    {
        if (mSource == null)
        {
            mSource = gameObject.GetComponent<AudioSource>();
        }
        // A null clip replays whatever clip the source already holds.
        if (clip != null)
        {
            mSource.clip = clip;
            mClip = clip;
        }
        mSource.Play();

        if (!autoDestory)
            canStartCheck = false;
    }

    public void Stop()
    {

        if (canStartCheck)
        {
            canStartCheck = false;
        }
        mSource.Stop();
    }

    /// <summary>
    /// 调节音量
    /// </summary>
    public void SetVolum(float val)
    {
        if (mSource == null)
        {
            mSource = gameObject.GetComponent<AudioSource>();
        }
        mSource.volume = val;
    }

    private void Update()
    {
        //判断是否销毁音效源
        if (canStartCheck)
        {
            if (!mSource.isPlaying)
            {
                if( mSource == null)
                {
                    return;
                }
                // ClearAudioItem destroys this GameObject, so an auto-removing item lasts for one
                // play of its clip.
                AudioManager.Ins.ClearAudioItem(this);
            }
        }
    }
}

/// <summary>
/// 音效管理器
/// 总音效播放通管理器(播放语音，声效，背景音乐)
/// </summary>
public class AudioManager : MSingleton<AudioManager>
{
    /// <summary>
    /// 音效缓存
    /// </summary>
    private Dictionary<AudioName, List<AudioItem>> audioCache;

    /// <summary>
    /// 音频的 音频缓存
    /// </summary>
    private Dictionary<AudioName, AudioClip> audioClipCache;

    /// <summary>
    /// bgm
    /// </summary>
    private GameObject mBGMObj;
    /// <summary>
    /// Looping child source named "BGM", created in Init; the other volume methods leave it at
    /// bgmVolume.
    /// </summary>
    private AudioSource mBGMAudioSource;

    /// <summary>
    /// bgm 声音大小
    /// </summary>
    private float bgmVolume = 1;

    /// <summary>
    /// 音效 声音大小
    /// </summary>
    private float soundVolume = 1;

    /// <summary>
    /// Loaded from the PlayerPrefs ints "Music" and "Sound", where 1 means on. When off, PlayBGM
    /// and the sound methods do nothing, but audio already playing keeps playing.
    /// </summary>
    private bool musicSwitchOpen = true;
    private bool soundSwitchOpen = true;

    public float BgmVolume { get => bgmVolume; }
    public float SoundVolume { get => soundVolume; }

    public override void Init()
    {
        base.Init();
        //静音开关
        audioCache = new Dictionary<AudioName, List<AudioItem>>();
        audioClipCache = new Dictionary<AudioName, AudioClip>();
        //初始化开关
        bgmVolume = PlayerPrefs.GetFloat("Music_volume", 1);
        soundVolume = PlayerPrefs.GetFloat("Sound_volume", 1);
        musicSwitchOpen = PlayerPrefs.GetInt("Music", 1) == 1 ? true : false;
        soundSwitchOpen = PlayerPrefs.GetInt("Sound", 1) == 1 ? true : false;

        mBGMObj = new GameObject("BGM");
        mBGMObj.transform.SetParent(transform);
        mBGMAudioSource = mBGMObj.AddComponent<AudioSource>();
        mBGMAudioSource.loop = true;

    }

    public void SetBgmVolume(float volume)
    {
        // Example: 1.4 is stored as 1 and -0.2 as 0; the BGM changes at once and the value is
        // saved.
        volume = Mathf.Clamp(volume, 0, 1);
        bgmVolume = volume;
        mBGMAudioSource.volume = volume;
        PlayerPrefs.SetFloat("Music_volume", volume);
    }

    /// <summary>
    /// Only stored and saved: later sounds use it, but sources already playing keep their volume,
    /// unlike SetSoundVolumeNow.
    /// </summary>
    public void SetSoundVolume(float volume)
    {
        volume = Mathf.Clamp(volume, 0, 1);
        soundVolume = volume;
        PlayerPrefs.SetFloat("Sound_volume", volume);
    }

    public void SetSoundVolumeNow(float volume)
    {
        volume = Mathf.Clamp(volume, 0, 1);
        soundVolume = volume;
        UnityEngine.PlayerPrefs.SetFloat("Sound_volume", volume);

        // Reaches every AudioSource in the scene, including ones owned by other objects, skipping
        // only the BGM source.
        AudioSource[] allAudio = Object.FindObjectsOfType<AudioSource>();
        for (int i = 0, max = allAudio.Length; i < max; i++)
        {
            AudioSource node = allAudio[i];
            if (node != mBGMAudioSource)
            {
                node.volume = soundVolume;
            }
        }
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    public void PlaySound(AudioName res)
    {
        if (soundSwitchOpen)
        {
            PlayAs2DAudio(GetAudioClip(res), soundVolume);
        }
    }

    /// <summary>
    /// 在制定物体上播放声音
    /// </summary>
    public void PlaySoundWithObj(GameObject obj, AudioName name)
    {
        if (!soundSwitchOpen)
            return;
        // An existing source keeps its own volume; only a source added here starts at soundVolume.
        AudioSource source = obj.GetComponent<AudioSource>();
        if (source == null)
        {
            source = obj.AddComponent<AudioSource>();
            source.volume = soundVolume;
        }
        source.clip = GetAudioClip(name);
        source.Play();
    }

    /// <summary>
    /// 播放音效并返回 
    /// 只有autoDestory 为false 的情况下 外层才可以控制音效的播放 例如 播放音效 结束播放等
    /// </summary>
    public AudioItem PlayAndGetSound(AudioName res,bool autoDestory =true)
    {
        if (soundSwitchOpen)
        {
            // With sound switched off nothing is created and null is returned, so callers must
            // check.
            AudioItem audioItem = CreatAudioRes(res);
            audioItem.SetVolum(soundVolume);
            audioItem.Play(audioItem.mClip,autoDestory);
            return audioItem;
        }
        return null;
    }

    /// <summary>
    /// 创建音效资源 
    /// </summary>
    private AudioItem CreatAudioRes(AudioName res)
    {
        GameObject go = new GameObject(res.ToString());
        go.transform.SetParent(transform);
        AudioItem item = go.AddComponent<AudioItem>();
        item.mSource = go.AddComponent<AudioSource>();
        item.mType = res;
        //获取缓存的clip
        item.mClip = GetAudioClip(res);


        // Items are listed per AudioName so ClearAudioItem can drop them from their list.
        if (!audioCache.ContainsKey(res))
        {
            List<AudioItem> list = new List<AudioItem>();
            list.Add(item);
            audioCache.Add(res, list);
        }
        else
        {
            List<AudioItem> list = audioCache[res];
            list.Add(item);
        }

        return item;
    }

    /// <summary>
    /// 清除音效实例
    /// </summary>
    public void ClearAudioItem(AudioItem item)
    {
        if (audioCache.ContainsKey(item.mType))
        {
            List<AudioItem> list = audioCache[item.mType];
            item.Stop();
            list.Remove(item);
        }
        // The GameObject is destroyed even when its name has no list.
        Destroy(item.gameObject);
        item = null;
    }

    /// <summary>
    /// 播放BGM
    /// </summary>
    public void PlayBGM(AudioName res)
    {
        if (musicSwitchOpen)
        {
            AudioClip clip = GetAudioClip(res);
            // The same clip already playing is left alone; a different clip, or the same clip
            // after StopBGM, starts from the beginning.
            if (mBGMAudioSource.clip != null && mBGMAudioSource.clip == clip && mBGMAudioSource.isPlaying)
            {
                return;
            }
            mBGMAudioSource.clip = clip;
            mBGMAudioSource.volume = bgmVolume;
            mBGMAudioSource.Play();
        }
    }

    /// <summary>
    /// 停止播放背景音乐
    /// </summary>
    public void StopBGM()
    {
        mBGMAudioSource.Stop();
    }

    public AudioClip GetAudioClip(AudioName res)
    {
        AudioClip clip;
        // Each name is loaded at most once; later calls return the cached result.
        if (audioClipCache.ContainsKey(res))
        {
            clip = audioClipCache[res];
        }
        else
        {
            clip = ResourceManager.Ins.Load<AudioClip>(ResType.Audio, res.ToString());
            audioClipCache.Add(res, clip);
        }
        return clip;
    }

    /// <summary>
    /// 2D 音效(游戏结束)不受AudioListener组件位置 和 相对位置音量衰减的影响
    /// </summary>
    public void PlayAs2DAudio(AudioClip clip,float volume)
    {
        // Playing at the listener's own position leaves no distance to attenuate over; an
        // AudioListener must exist in the scene.
        AudioListener audioListener = GameObject.FindObjectOfType<AudioListener>();
        AudioSource.PlayClipAtPoint(clip, audioListener.transform.position,volume);
    }

    /// <summary>
    /// 3D音效（语音播报）的音效 不受AudioListener组件位置影响 只受自己相对位置音量衰减的影响
    /// </summary>
    public void Play3DAudio(AudioClip clip, float volume,Vector3 position)
    {
        AudioSource.PlayClipAtPoint(clip, position,volume);
    }

    public void CloseAllAudios()
    {
        // Sets every source, BGM included, to volume 0 without stopping it; OpenAllAudios restores
        // the stored volumes.
        AudioSource[] allAudio = Object.FindObjectsOfType<AudioSource>();
        for (int i = 0, max = allAudio.Length; i < max; i++)
        {
            AudioSource node = allAudio[i];
            node.volume = 0;
        }
    }

    public void OpenAllAudios()
    {
        // Every source gets the sound volume, and the BGM its own bgmVolume.
        AudioSource[] allAudio = Object.FindObjectsOfType<AudioSource>();
        for (int i = 0, max = allAudio.Length; i < max; i++)
        {
            AudioSource node = allAudio[i];
            node.volume = node == mBGMAudioSource ? bgmVolume : soundVolume;
        }
    }
}
