/*
 * Plays BGM and sound effects through a scene-persistent singleton that is found or created on
 * first use, with clips taken from a SoundPool asset loaded from Resources. The BGM source and one
 * AudioSource per effect clip are created lazily under that object. Play and stop calls find a
 * source by comparing clip names with the requested string or enum member name. Volume and mute
 * settings live in PlayerPrefs; their setters push values onto the sources, and Initialize
 * reapplies the stored values after copying the mute flags from SaveData. ME playback lowers the
 * BGM, and a coroutine fades it back when the effect ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// サウンド管理
/// </summary>
public class SoundManager : MonoBehaviour
{

    /// <summary>
    /// プールオブジェクト
    /// </summary>
    private static SoundPool _soundPool;

    /// <summary>
    /// シングルトンオブジェクト
    /// </summary>
    private static SoundManager _instance;

    /// <summary>
    /// 再生中BGM名前
    /// </summary>
    public static string NowBgmName = string.Empty;

    /// <summary>
    /// BGM再生オーディオソース
    /// </summary>
    [SerializeField]
    private AudioSource _bgmSource;

    /// <summary>
    /// SE親Transform
    /// </summary>
    private Transform _seParent;

    /// <summary>
    /// SE再生用オーディオソース
    /// </summary>
    [SerializeField]
    private AudioSource[] _seSources;

    //== 初期化

    /// <summary>
    /// 初期化
    /// </summary>
    public static void Initialize()
    {
        // Must run before Mute.Initialize: it writes the mute flags from SaveData into
        // PlayerPrefs, and Mute.Initialize then reads them back and applies them to the sources.
        ConfigSet();
        // 音量、ミュートを再設定
        SoundManager.Volume.Initialize();
        SoundManager.Mute.Initialize();
    }

    private void Awake()
    {
        // Applies the stored sound settings as soon as a SoundManager component wakes.
        Initialize();
    }

    /// <summary>
    /// プールオブジェクト
    /// </summary>
    private static SoundPool SoundPool
    {
        get
        {
            // Loaded once from a Resources asset named SoundPool and cached in the static field
            // for all later calls.
            if (_soundPool == null)
            {
                // サウンド用プールを作成
                _soundPool = Resources.Load<SoundPool>(typeof(SoundPool).Name);
            }

            return _soundPool;
        }
    }

    /// <summary>
    /// インスタンス
    /// </summary>
    private static SoundManager Instance
    {
        get
        {
            // Lookup order is the cached instance, then any SoundManager already in the scene,
            // then a new GameObject.
            if (_instance == null)
            {
                // シーン内のインスタンスを探す
                _instance = FindObjectOfType<SoundManager>();

                if (_instance == null)
                {
                    // 無ければ新規作成
                    var gameObject = new GameObject(typeof(SoundManager).Name);
                    // A manager created here also gets an AudioListener on the same object.
                    _instance = gameObject.AddComponent<SoundManager>();
                    // AudioListenerも自動的に付与
                    gameObject.AddComponent<AudioListener>();
                }

                // DontDestroyOnLoad is only called in play mode; the manager then survives scene
                // loads, so the sources built under it carry over between scenes.
                if (Application.isPlaying &&
                    _instance != null)
                {
                    // シーン遷移でインスタンスが消えないように
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// 空のGameObjectを作成
    /// </summary>
    /// <param name="name"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    private static GameObject CreateGameObject(string name, Transform parent = null)
    {
        var gameObject = new GameObject(name);

        // With no parent the new object stays at the scene root.
        if (parent != null)
        {
            gameObject.transform.SetParent(parent);
        }

        return gameObject;
    }

    /// <summary>
    /// コンポーネントをアタッチしたGameObjectを作成
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="name"></param>
    /// <returns></returns>
    private static T CreateComponent<T>(string name, Transform parent = null) where T : Component
    {
        return CreateGameObject(name, parent).AddComponent<T>();
    }

    //== BGM

    /// <summary>
    /// BGM用AudioSource
    /// </summary>
    private static AudioSource BgmSource
    {
        get
        {
            // A source already set on the component is used as is; otherwise a child named Bgm is
            // created that loops and does not play on awake.
            if (Instance._bgmSource == null)
            {
                Instance._bgmSource = CreateComponent<AudioSource>("Bgm", Instance.transform);
                Instance._bgmSource.loop = true;
                Instance._bgmSource.playOnAwake = false;
            }

            return Instance._bgmSource;
        }
    }

    //== SE

    /// <summary>
    /// SE用AudioSource
    /// </summary>
    public static AudioSource[] SeSources
    {
        get
        {
            // Built only while the array is null: one source per clip in SoundPool.Se, in the same
            // order, each named after and holding its clip, so later lookups can compare clip
            // names.
            if (Instance._seSources == null)
            {
                if (Instance._seParent == null)
                {
                    // Effect sources are grouped under a child named Se of the manager.
                    Instance._seParent = CreateGameObject("Se", Instance.transform).transform;
                }

                Instance._seSources = new AudioSource[SoundPool.Se.Length];

                for (int i = 0, max = Instance._seSources.Length; i < max; i++)
                {
                    Instance._seSources[i] = CreateComponent<AudioSource>(SoundPool.Se[i].name, Instance._seParent);
                    Instance._seSources[i].clip = SoundPool.Se[i];
                    Instance._seSources[i].loop = false;
                    Instance._seSources[i].playOnAwake = false;
                }
            }

            return Instance._seSources;
        }
    }

    /// <summary>
    /// BGMを再生
    /// </summary>
    /// <param name="name"></param>
    public static void PlayBgm(string name) {

        // Nothing plays while the Main scene is loaded; PlaySe, PlaySeOnShot and PlayMe make the
        // same check.
        if (Application.loadedLevelName == SceneName.Main.ToString()) {
            return;
        }
        // A repeated request for the track already playing returns early, so that track is not
        // restarted.
        if(NowBgmName == name) {
            return;
        }

        for (int i = 0, max = SoundPool.Bgm.Length; i < max; i++)
        {
            // If no clip matches, or the matching clip is already on the source, playback and
            // NowBgmName stay unchanged.
            if (SoundPool.Bgm[i].name == name && BgmSource.clip != SoundPool.Bgm[i])
            {
                // Stop before swapping the clip, so Play starts the new track from its beginning.
                BgmSource.Stop();
                BgmSource.clip = SoundPool.Bgm[i];
                BgmSource.Play();
                NowBgmName = name;
                break;
            }
        }
    }

    /// <summary>
    /// BGMを再生
    /// </summary>
    /// <param name="name"></param>
    public static void PlayBgm(SoundName.Bgm name) {
        // Enum member names must equal clip names; for example, SoundName.Bgm.BGM_home looks for a
        // clip named BGM_home.
        PlayBgm(name.ToString());
    }

    /// <summary>
    /// SEを再生
    /// </summary>
    /// <param name="name"></param>
    public static void PlaySe(string name)
    {
        if (Application.loadedLevelName == SceneName.Main.ToString()) {
            return;
        }

        for (int i = 0, max = SeSources.Length; i < max; i++)
        {
            // Play restarts this one source, so a second call cuts off a sound that is still
            // playing; an unknown name plays nothing.
            if (SeSources[i].clip.name == name)
            {
                SeSources[i].Play();
                break;
            }
        }
    }

    /// <summary>
    /// SEを再生
    /// </summary>
    /// <param name="name"></param>
    public static void PlaySe(SoundName.Se name) {
        PlaySe(name.ToString());
    }

    public static void PlaySeOnShot(string name)
    {
        if (Application.loadedLevelName == SceneName.Main.ToString()) {
            return;
        }

        for (int i = 0, max = SeSources.Length; i < max; i++)
        {
            if (SeSources[i].clip.name == name)
            {
                // PlayOneShot lets repeated calls overlap on the same source instead of restarting
                // it.
                SeSources[i].PlayOneShot(SeSources[i].clip);
                break;
            }
        }
    }

    /// <summary>
    /// SEを再生
    /// </summary>
    /// <param name="name"></param>
    public static void PlaySeOnShot(SoundName.Se name)
    {
        PlaySeOnShot(name.ToString());
    }

    /// <summary>
    /// BGMを停止
    /// </summary>
    public static void StopBgm()
    {
        BgmSource.Stop();
        BgmSource.clip = null;
        // Clearing the name lets the next PlayBgm call with the same track play it again.
        NowBgmName = string.Empty;
    }

    /// <summary>
    /// すべてのSEを停止
    /// </summary>
    public static void StopSe()
    {
        for (int i = 0, max = SeSources.Length; i < max; i++)
        {
            SeSources[i].Stop();
        }
    }

    /// <summary>
    /// 指定のSEを停止
    /// </summary>
    /// <param name="name"></param>
    public static void StopSe(string name)
    {
        for (int i = 0, max = SeSources.Length; i < max; i++)
        {
            // Stops only the first source whose clip has this name.
            if (SeSources[i].clip.name == name)
            {
                SeSources[i].Stop();
                break;
            }
        }
    }

    public static void ConfigSet()
    {
        // A saved config value of 0 means muted; any other value means sound on.
        SoundManager.Mute.Bgm = SaveData.ConfigBGM == 0 ? true : false;
        SoundManager.Mute.Se = SaveData.ConfigSE == 0 ? true : false;
    }

    #region == me

    /// <summary>
    /// Plays an effect and lowers the BGM to the given volume for the effect's length. This string
    /// overload defaults the volume to 0, and the enum overload defaults it to 0.2.
    /// </summary>
    public static void PlayMe(string name, float volume = 0) {
        if (Application.loadedLevelName == SceneName.Main.ToString()) {
            return;
        }

        // Stays 0 when no clip matches, and the BGM is still lowered.
        float seTime = 0;

        for (int i = 0, max = SeSources.Length; i < max; i++) {
            if (SeSources[i].clip.name == name) {
                seTime = SeSources[i].clip.length;
                SeSources[i].Play();
                break;
            }
        }

        if (Instance != null) {
            Instance.MeBgmVolumeContorol(seTime, volume);
        }
    }

    /// <summary>
    /// SEを再生
    /// </summary>
    /// <param name="name"></param>
    public static void PlayMe(SoundName.Se name, float volume = 0.2f) {
        PlayMe(name.ToString(), volume);
    }

    public void MeBgmVolumeContorol(float seSeconds, float volume = 0.2f) {
        // Set directly on the source without saving, so the stored Volume.Bgm stays the value to
        // restore.
        BgmSource.volume = volume;

        // A newer ME replaces any pending restore, so the wait is measured from the latest effect.
        if (meCheckRoutine != null) {
            StopCoroutine(meCheckRoutine);
        }

        meCheckRoutine = MeCheckRoutine(seSeconds);
        StartCoroutine(meCheckRoutine);
    }

    System.Collections.IEnumerator meCheckRoutine;

    System.Collections.IEnumerator MeCheckRoutine(float waitTime) {
        // The fade starts half a second before the effect ends; for a 3-second clip it starts
        // after 2.5 seconds.
        yield return new WaitForSeconds(waitTime - 0.5f);

        // Raises the volume by 0.02 per frame; going from 0.2 to a stored 1.0 takes about 40
        // frames.
        while (BgmSource.volume < Volume.Bgm) {
            BgmSource.volume += 0.02f;
            yield return null;
        }

        // Snaps to the exact stored value, since the last step can overshoot it.
        BgmSource.volume = Volume.Bgm;
    }

    /// <summary>
    /// シーンロード完了時のコールバック
    /// </summary>
    /// <param name="level"></param>
    void OnLevelWasLoaded(int level){
        // A scene load cancels any pending fade and restores the stored BGM volume at once.
        if (meCheckRoutine != null) {
            StopCoroutine(meCheckRoutine);
        }
        BgmSource.volume = Volume.Bgm;
    }

    #endregion

    //== 音量とミュート設定

    /// <summary>
    /// 音量
    /// </summary>
    public static class Volume
    {

        /// <summary>
        /// PlayerPrefs keys; a missing key reads as full volume 1.0.
        /// </summary>
        private const string BgmKey = "SoundManager.Volume.BgmKey";
        private const string SeKey = "SoundManager.Volume.SeKey";

        /// <summary>
        /// 初期化
        /// </summary>
        public static void Initialize()
        {
            // Reading and then writing each value pushes the stored setting onto the sources and
            // saves it.
            Bgm = Bgm;
            Se = Se;
        }

        /// <summary>
        /// BGM音量
        /// </summary>
        public static float Bgm
        {
            get {
                return PlayerPrefs.GetFloat(BgmKey, 1.0f); 
            }
            set
            {
                // Also applied to the BGM source right away, creating the source if needed.
                BgmSource.volume = value;
                PlayerPrefs.SetFloat(BgmKey, value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// SE音量
        /// </summary>
        public static float Se
        {
            get {
                return PlayerPrefs.GetFloat(SeKey, 1.0f);
            }
            set
            {
                // Applied to every effect source, building the sources first if they do not exist
                // yet.
                for (int i = 0, max = SeSources.Length; i < max; i++)
                {
                    SeSources[i].volume = value;
                }
            
                PlayerPrefs.SetFloat(SeKey, value);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// ミュート
    /// </summary>
    public static class Mute
    {

        private const string BgmKey = "SoundManager.Mute.BgmKey";
        private const string SeKey = "SoundManager.Mute.SeKey";

        /// <summary>
        /// 初期化
        /// </summary>
        public static void Initialize()
        {
            // The same read-then-write pass as Volume.Initialize, here applying the stored mute
            // flags.
            Bgm = Bgm;
            Se = Se;
        }

        /// <summary>
        /// BGMミュート
        /// </summary>
        public static bool Bgm
        {
            // Stored as 1 for muted and 0 otherwise; a missing key means not muted.
            get { return PlayerPrefs.GetInt(BgmKey, 0) == 1; }
            set
            {
                BgmSource.mute = value;
                PlayerPrefs.SetInt(BgmKey, value ? 1 : 0);
            }
        }

        /// <summary>
        /// SEミュート
        /// </summary>
        public static bool Se
        {
            get { return PlayerPrefs.GetInt(SeKey, 0) == 1; }
            set
            {
                for (int i = 0, max = SeSources.Length; i < max; i++)
                {
                    SeSources[i].mute = value;
                }

                PlayerPrefs.SetInt(SeKey, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }
    }
}

/// <summary>
/// Names used by the enum overloads of the play methods; each member's text must match a clip name
/// in the SoundPool. None at -1 puts the first real member at 0.
/// </summary>
public class SoundName {

    public enum Bgm {
        None = -1,
        BGM_home,
        BGM_game,
        BGM_matching,
        BGM_result,
    }

    /// <summary>
    /// Effects and ME jingles share this enum and the same SeSources lookup.
    /// </summary>
    public enum Se {
        None = -1,
        SE_bt,
        SE_btcancel,
        SE_decision,
        SE_ballonlane,
        SE_ballroll,
        SE_ballingutter,
        SE_movegauge,
        SE_stopgauge,
        SE_stopgaugeEx,
        SE_stopgaugeGr,
        SE_stopgaugeGo,
        SE_spare,
        SE_getstrike,
        SE_getdouble,
        SE_getturkey,
        SE_getgutter,
        SE_time,
        SE_boxunlock,
        SE_boxready,
        SE_getbox,
        SE_getbox2,
        SE_getcoin,
        SE_getdiamond,
        SE_buy,
        SE_levelup,
        SE_levelup2,
        SE_turnchange,
        SE_gutter,
        SE_itemgauge,
        SE_crashpin_low,
        SE_crashpin,
        SE_crashfloor_low,
        SE_crashfloor,
        SE_crashothers_low,
        SE_crashothers,
        ME_ResultWin,
        ME_ResultLose,
        ME_ResultDraw,
        ME_BoxOpen,
        ME_gamestart,
    }
}
