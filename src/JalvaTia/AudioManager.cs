/*
 * Loads audio clips from Resources into a name-keyed table and gives each clip a channel range. It
 * then turns play, stop, pause and mute requests by clip name into calls on
 * AudioPlayer.SharedInstance with a channel number. Startup pools from the inspector are loaded
 * once, in Awake or Start, and that step creates both dictionaries, so loadRes and unloadRes need
 * it to have run first. Each play call takes the clip's curChannel and then moves it forward.
 * Music wraps around its range; when IsSoundPlayLimit is on, sounds stop at the end of the range
 * until Update resets every clip to its first channel on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SubjectNerd.Utilities;

namespace JalvaTia
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Default volume for the music play methods; sounds default to SoundVolume.
        /// </summary>
        public const float BGMVolume = 0.4f;
        public const float SoundVolume = 1.0f;
        public bool SaveAudioConfig = false;
        /// <summary>
        /// Chooses which Unity callback, Awake or Start, builds the startup pools; the build runs
        /// once in either case.
        /// </summary>
        public StartupPoolMode startupPoolMode = StartupPoolMode.Awake;
        [Reorderable]
        public AuidioStartupPool[] startupPools;
        /// <summary>
        /// 音效是否开启播放限制
        /// </summary>
        public bool IsSoundPlayLimit = true;
        /// <summary>
        /// Name of the clip most recently passed to a music play method that found the clip.
        /// </summary>
        public string BGName = string.Empty;
        /// <summary>
        /// Clip name to its clip and channel state. Names share one key space across all bundles,
        /// so the same audioName in two bundles collides here.
        /// </summary>
        private Dictionary<string, AudioClipRes> audioClipResList;
        /// <summary>
        /// Bundle name to the clip names it added. loadRes uses it as the loaded-bundle check, and
        /// unloadRes uses it to know which entries to remove.
        /// </summary>
        private Dictionary<string, List<string>> audioClipNameList;
        /// <summary>
        /// Returns the AudioManager whose Awake ran most recently, or null before any has run.
        /// </summary>
        public static AudioManager SharedInstance
        {

            get { return _instance; }
        }
        public enum StartupPoolMode
        {
            Awake, // Awake is called when the script object is initialized, regardless of whether or not the script is enabled.
            Start, // Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
            /// <summary>
            /// With this value neither Awake nor Start builds the startup pools.
            /// </summary>
            CallManually
        }
        /// <summary>
        /// Set on the first build so a second call cannot replace the dictionaries and drop clips
        /// that are already loaded.
        /// </summary>
        bool startupPoolsCreated;
        /// <summary>
        /// One startup bundle: a folder path under Resources and the clips to load from it.
        /// AudioBundleName is only a key in audioClipNameList and is not part of the load path.
        /// </summary>
        [System.Serializable]
        public class AuidioStartupPool
        {
            [SerializeField]
            public string AudioBundleName;
            [SerializeField]
            public string AudioPath;
            [SerializeField]
            public AudioClipConfig[] audioClipConfig;
        }
        /// <summary>
        /// Per-clip settings copied into an AudioClipRes by loadRes: the file name under the bundle
        /// path and its channel range.
        /// </summary>
        [System.Serializable]
        public class AudioClipConfig
        {
            [SerializeField]
            public string audioName;
            [SerializeField]
            public int channelBegin;
            [SerializeField]
            public int channelEnd;
        }
        static AudioManager _instance;
        /// <summary>
        /// Each Awake overwrites the shared instance, so when there are several managers the last
        /// one to wake is the one SharedInstance returns.
        /// </summary>
        void Awake()
        {
            _instance = this;
            if (startupPoolMode == StartupPoolMode.Awake)
                CreateStartupAudioPools();
        }
        void Start()
        {
            if (startupPoolMode == StartupPoolMode.Start)
                CreateStartupAudioPools();
        }
        void Update()
        {
            // With the limit off, sound calls wrap their own channel index and this reset is not
            // needed.
            if (!IsSoundPlayLimit)
                return;
            if (audioClipResList == null)
                return;
            // Only fields of the stored objects change, not the dictionary's keys, so enumerating
            // Keys here is not disturbed.
            foreach (string audioName in audioClipResList.Keys) {
                AudioClipRes audioClipRes = getAudioClipRes(audioName);
                audioClipRes.curChannel = audioClipRes.channelBegin;
            }
        }
        #region Pooling
        // prepare all the pools at startup
        void CreateStartupAudioPools()
        {
            // The dictionaries are created here and nowhere else, so every later lookup and load
            // depends on this block having run.
            if (!startupPoolsCreated) {
                startupPoolsCreated = true;
                audioClipResList = new Dictionary<string, AudioClipRes>();
                audioClipNameList = new Dictionary<string, List<string>>();
                    var pools = startupPools;
                    if (pools != null && pools.Length > 0) {
                        for (int i = 0; i < pools.Length; ++i) {
                        CreateAudioPool(pools[i].AudioBundleName, pools[i].AudioPath, ref pools[i].audioClipConfig);
                        }
                    }
                }
            }
        /// <summary>
        /// Skips a pool with no clip list and a bundle that is already loaded; loadRes checks the
        /// bundle a second time.
        /// </summary>
        void CreateAudioPool(string bundleName, string path, ref AudioClipConfig[] audioClipConfig)
        {
            if (audioClipConfig != null && !audioClipNameList.ContainsKey(bundleName))
                loadRes(bundleName, path, ref audioClipConfig);
        }
        #endregion
        public void saveConfig()
        {
            if (SaveAudioConfig)
            {
            }
        }
        #region audio resource
        public void loadRes(string bundleName, string path, ref AudioClipConfig[] audioClipConfig)
        {
            // Loading the same bundle again does nothing, so its clips and channel state are kept.
            if (!audioClipNameList.ContainsKey(bundleName)) {
                List<string> lst = new List<string>();
                audioClipNameList.Add(bundleName, lst);
                int num = audioClipConfig.Length;
                // Adds the separator, so path "Audio/Sfx" and clip "hit" give the Resources path
                // "Audio/Sfx/hit".
                path += "/";
                for (int i = 0; i < num; i++) {
                    AudioClipRes res = new AudioClipRes();
                    // Resources.Load returns null when no asset exists at the path, and the entry
                    // is still added with a null clip.
                    res.audioClip = Resources.Load<AudioClip>(path+ audioClipConfig[i].audioName);
                    res.channelBegin = audioClipConfig[i].channelBegin;
                    res.channelEnd = audioClipConfig[i].channelEnd;
                    // Starts at the first channel of the range; lastChannel stays -1 until a
                    // successful play.
                    res.curChannel = res.channelBegin;
                    // Dictionary.Add throws an ArgumentException if this clip name is already
                    // registered from any bundle.
                    audioClipResList.Add(audioClipConfig[i].audioName, res);
                    lst.Add(audioClipConfig[i].audioName);
                }
            }
        }
        /// <summary>
        /// 卸载资源
        /// </summary>
        /// <param name="bundleName"></param>
        public void unloadRes(string bundleName)
        {
            // Removes only the table entries listed under this bundle; an unknown bundle name is
            // ignored.
            if (audioClipNameList.ContainsKey(bundleName)) {
                List<string> lst = audioClipNameList[bundleName];
                int num = lst.Count;
                for (int i = 0; i < num; i++) {
                    audioClipResList.Remove(lst[i]);
                }
                audioClipNameList.Remove(bundleName);
            }
        }
        private AudioClipRes getAudioClipRes(string audioName)
        {
            AudioClipRes data;
            // Returns null for a missing table, a null name or an unknown name, so every caller
            // handles all three as "not loaded".
            if (audioClipResList == null || audioName == null || !audioClipResList.TryGetValue(audioName, out data))
                return null;
            return data;
        }
        /// <summary>
        /// A clip and its channel range. channelBegin is inclusive, channelEnd is exclusive,
        /// curChannel is the next channel a play call will use, and lastChannel the one it last
        /// played on (-1 before its first play).
        /// </summary>
        class AudioClipRes
        {
            public AudioClip audioClip;
            public int channelBegin;
            public int channelEnd;
            public int curChannel;
            public int lastChannel = -1;
        }
        #endregion
        #region Play Sound or Music
        /// <summary>
        /// 播放背景音乐
        /// </summary>
        /// <param name="audioName"></param>
        /// <param name="isLoop"></param>
        /// <param name="volume"></param>
        public int PlayMusic(string audioName, bool isLoop = true, float volume = BGMVolume)
        {
            // -1 is returned when the clip is unknown; otherwise the result is whatever the player
            // returns.
            int channel = -1;
        
            AudioClipRes res = getAudioClipRes(audioName);
            if (res == null)
            {
                Debug.Log(audioName + "'s audio Clip is not loaded!");
                return channel;
            }
            channel = AudioPlayer.SharedInstance.PlayMusic(res.audioClip, res.curChannel, isLoop, volume);
            // State changes only when the player reports a channel. For example, with range 2 to
            // 4, successive plays use channels 2, 3, 2, 3.
            if (channel >= 0)
            {
                res.lastChannel = channel;
                ++res.curChannel;
                if (res.curChannel >= res.channelEnd)
                    res.curChannel = res.channelBegin;
            }
            BGName = audioName;
            return channel;
        }
        /// <summary>
        /// 播放背景音乐并改变速率
        /// </summary>
        /// <param name="audioName"></param>
        /// <param name="pitchBeg">起始速率值</param>
        /// <param name="pitchEnd">结束速率值</param>
        /// <param name="time">改变速率值的时间</param>
        /// <param name="volume">音量</param>
        /// <param name="isLoop"></param>
        public int PlayMusicAndPitchChange(string audioName, float pitchBeg, float pitchEnd, float time, float volume = BGMVolume,bool isLoop = false)
        {
            int channel = -1;

            AudioClipRes res = getAudioClipRes(audioName);
            if (res == null)
            {
                Debug.Log(audioName + "'s audio Clip is not loaded!");
                return channel;
            }
            // The same as PlayMusic except that the player also gets the pitch start, end and
            // duration.
            channel = AudioPlayer.SharedInstance.PlayMusicAndPitchChange(res.audioClip, res.curChannel, pitchBeg, pitchEnd, time, volume,isLoop);
            if (channel >= 0)
            {
                res.lastChannel = channel;
                ++res.curChannel;
                if (res.curChannel >= res.channelEnd)
                    res.curChannel = res.channelBegin;
            }
            BGName = audioName;

            return channel;
        }
        /// <summary>
        /// 播放背景音乐并改变音量
        /// </summary>
        /// <param name="audioName"></param>
        /// <param name="volumeBeg">起始音量</param>
        /// <param name="volumeEnd">结束音量</param>
        /// <param name="time">改变音量的时间</param>
        /// <param name="pitch">速率</param>
        /// <param name="isLoop"></param>
        public int PlayMusicAndVolumeChange(string audioName, int channel, float volumeBeg, float volumeEnd, float time, float pitch = 1f ,bool isLoop = false)
        {
            // Named _channel so that it does not clash with the caller's channel parameter.
            int _channel = -1;

            AudioClipRes res = getAudioClipRes(audioName);
            if (res == null)
            {
                Debug.Log(audioName + "'s audio Clip is not loaded!");
                return _channel;
            }
            // Plays on the channel the caller passes rather than curChannel, but a successful play
            // still advances curChannel and records the channel used.
            _channel = AudioPlayer.SharedInstance.PlayMusicAndVolumeChange(res.audioClip, channel, volumeBeg, volumeEnd, time, pitch, isLoop);
            if (_channel >= 0)
            {
                res.lastChannel = _channel;
                ++res.curChannel;
                if (res.curChannel >= res.channelEnd)
                    res.curChannel = res.channelBegin;
            }
            BGName = audioName;

            return _channel;
        }
        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="audioName"></param>
        /// <param name="pitch">速率</param>
        /// <param name="volume">音量</param>
        /// <returns>未播放返回负数</returns>
        public int PlaySound(string audioName, float pitch = 1f, float volume = SoundVolume,bool isLoop = false)
        {
            int channel = -1;
            AudioClipRes res = getAudioClipRes(audioName);
            if (res == null)
            {
                Debug.Log(audioName + "'s audio Clip is not loaded!");
                return channel;
            }
            // With the limit on, a clip can use each channel in its range once per frame. For
            // example, range 2 to 4 allows plays on 2 and 3, then returns -1 until Update resets
            // curChannel to 2.
            if (IsSoundPlayLimit && res.curChannel >= res.channelEnd)
            {
                return channel;
            }
            channel = AudioPlayer.SharedInstance.PlaySound(res.audioClip, res.curChannel, pitch, volume,isLoop);
            // With the limit on, sounds do not wrap here and the range is reopened only by Update;
            // without it they wrap around their range like music.
            if (channel >= 0)
            {
                res.lastChannel = channel;
                ++res.curChannel;
                if (!IsSoundPlayLimit && res.curChannel >= res.channelEnd)
                    res.curChannel = res.channelBegin;
            }
            return channel;
        }
        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="audioName"></param>
        /// <param name="pitchBeg">起始速率值</param>
        /// <param name="pitchEnd">结束速率值</param>
        /// <param name="time">改变速度值的时间</param>
        /// <param name="volume">音量</param>
        /// <returns>未播放返回负数</returns>
        public int PlaySoundAndPitchChange(string audioName, float pitchBeg, float pitchEnd, float time, float volume = SoundVolume, bool isLoop = false)
        {
            int channel = -1;
            AudioClipRes res = getAudioClipRes(audioName);
            if (res == null)
            {
                Debug.Log(audioName + "'s audio Clip is not loaded!");
                return channel;
            }
            if (IsSoundPlayLimit && res.curChannel >= res.channelEnd)
            {
                return channel;
            }
            // Same channel rules as PlaySound, with the player given the pitch start, end and
            // duration.
            channel = AudioPlayer.SharedInstance.PlaySoundAndPitchChange(res.audioClip, res.curChannel, pitchBeg, pitchEnd,time, volume, isLoop);
            if (channel >= 0)
            {
                res.lastChannel = channel;
                ++res.curChannel;
                if (!IsSoundPlayLimit && res.curChannel >= res.channelEnd)
                    res.curChannel = res.channelBegin;
            }
            return channel;
        }

        /// <summary>
        /// Plays a sound whose volume moves from volumeBeg to volumeEnd over time. Unlike the music
        /// variant it always uses curChannel, with the same per-frame limit as PlaySound.
        /// </summary>
        public int PlaySoundAndVolumeChange(string audioName, float volumeBeg, float volumeEnd, float time,float pitch = 1f,bool isLoop = false)
        {
            int channel = -1;
            AudioClipRes res = getAudioClipRes(audioName);
            if (res == null)
            {
                Debug.Log(audioName + "'s audio Clip is not loaded!");
                return channel;
            }
            if (IsSoundPlayLimit && res.curChannel >= res.channelEnd)
            {
                return channel;
            }
            channel = AudioPlayer.SharedInstance.PlaySoundAndVolumeChange(res.audioClip, res.curChannel, volumeBeg, volumeEnd, time, pitch, isLoop);
            if (channel >= 0)
            {
                res.lastChannel = channel;
                ++res.curChannel;
                if (!IsSoundPlayLimit && res.curChannel >= res.channelEnd)
                    res.curChannel = res.channelBegin;
            }
            return channel;
        }
        #endregion

        /// <summary>
        /// 获取通道，返回-1表示未找到该音频或尚未播放
        /// </summary>
        /// <param name="audioName"></param>
        /// <returns></returns>
        private int getChannel(string audioName)
        {
            // An unknown clip gives -1, the same value as a known clip that has never played.
            AudioClipRes res = getAudioClipRes(audioName);
            if (res == null)
                return -1;
            // The channel the clip played on most recently; Update's reset of curChannel does not
            // change it.
            return res.lastChannel;
        }
        #region 播放控制

        /// <summary>
        /// dispose the audio.
        /// </summary>
        public void Dispose()
        {
            // Passes straight through to the player; no clip table is needed.
            AudioPlayer.SharedInstance.Dispose();

        }
        /// <summary>
        /// 暂停
        /// </summary>
        public void PauseAll()
        {
            // Acts through the player alone, with no clip lookup, so it works even before any pool
            // is loaded.
            AudioPlayer.SharedInstance.PauseAll();
        }
        /// <summary>
        /// 继续播放
        /// </summary>
        public void ResumeAll()
        {
            AudioPlayer.SharedInstance.ResumeAll();
        }
        /// <summary>
        /// 停止
        /// </summary>
        public void StopAll()
        {
            AudioPlayer.SharedInstance.StopAll();
        }
        #endregion

        #region Play BG Music

        /// <summary>
        /// stop the background music.
        /// </summary>
        public void StopMusic(string audioName)
        {
            // -1 means the clip is unknown or has not played. The stop goes only to the clip's most
            // recently used channel, not to every channel in its range.
            int channel = getChannel(audioName);
            if (channel == -1)
                return;
            AudioPlayer.SharedInstance.StopMusic(channel);
        }

        /// <summary>
        /// pause the background music.
        /// </summary>
        public void PauseMusic(string audioName)
        {
            // Uses the same most-recent-channel rule as StopMusic, so a clip playing on several
            // channels is paused on only one of them.
            int channel = getChannel(audioName);
            if (channel == -1)
                return;
            AudioPlayer.SharedInstance.PauseMusic(channel);
        }

        /// <summary>
        /// resume the background music.
        /// </summary>
        public void ResumeMusic(string audioName)
        {
            int channel = getChannel(audioName);
            if (channel == -1)
                return;
            AudioPlayer.SharedInstance.ResumeMusic(channel);
        }
        /// <summary>
        /// Calling with only a name unmutes, because mute defaults to false.
        /// </summary>
        public void MusicMute(string audioName, bool mute = false)
        {
            int channel = getChannel(audioName);
            if (channel == -1)
                return;
            AudioPlayer.SharedInstance.MusicMute(channel, mute);
        }
        public void AllMusicMute(bool mute)
        {
            // Forwards to the player without a clip lookup, so no clip has to be loaded.
            AudioPlayer.SharedInstance.AllMusicMute(mute);
        }
        #endregion
        #region Play sound
        /// <summary>
        /// stop playing sound
        /// </summary>
        public void StopSound(string audioName)
        {
            // Stops only the channel the clip played on most recently, so earlier copies of the
            // sound on other channels in its range keep playing.
            int channel = getChannel(audioName);
            if (channel == -1)
                return;
            AudioPlayer.SharedInstance.StopSound(channel);
        }
        public void SoundMute(string audioName, bool mute = false)
        {
            // Uses the same most-recent-channel rule as StopSound; a call with only a name
            // unmutes.
            int channel = getChannel(audioName);
            if (channel == -1)
                return;
            AudioPlayer.SharedInstance.SoundMute(channel, mute);
        }
        public void AllSoundMute(bool mute)
        {
            // Forwards to the player without a clip lookup.
            AudioPlayer.SharedInstance.AllSoundMute(mute);
        }
        #endregion


    }
}
