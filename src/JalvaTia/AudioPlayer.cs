/*
 * Keeps two growing lists of AudioSources on this object, music and sounds, indexed by channel
 * number. Every Play method goes through one private Play, which creates the channel's source if
 * needed, cancels any fade on it and starts the clip. A fade is an AudioChange record that Update
 * advances by Time.deltaTime each frame and drops once it reaches its end value. Each set has a
 * mute flag that is copied onto a source when it is created or played, and the AllMute calls
 * update the flag and existing sources together. SharedInstance is null until some AudioPlayer has
 * run Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalvaTia
{
    /// <summary>
    /// Plays clips on numbered channels, one AudioSource each, with music and sounds on separate
    /// channel sets. A channel's source is added on first use. Play calls return the channel, or
    /// -1 when there is no clip or the channel is negative. A play replaces what its channel was
    /// playing, so background tracks that share a music channel replace each other.
    /// </summary>
    public class AudioPlayer : MonoBehaviour
    {
        /// <summary>
        /// Holds the AudioPlayer that woke last, since each Awake overwrites it.
        /// </summary>
        static AudioPlayer _instance;
        public static AudioPlayer SharedInstance
        {
            get { return _instance; }
        }

        /// <summary>
        /// A list's index is the channel. Entries are never removed, so a channel keeps its source
        /// once created.
        /// </summary>
        private List<AudioSource> musicChannels = new List<AudioSource>();
        private List<AudioSource> soundChannels = new List<AudioSource>();
        private bool musicMute;
        private bool soundMute;
        /// <summary>
        /// Each change targets one source. Since every play clears that source's changes before
        /// adding one, a source has at most one fade.
        /// </summary>
        private List<AudioChange> changes = new List<AudioChange>();

        /// <summary>
        /// A pitch or volume moving from begin to end over time seconds.
        /// </summary>
        class AudioChange
        {
            public AudioSource source;
            public bool isPitch;
            public float begin;
            public float end;
            public float time;
            public float elapsed;
        }

        void Awake()
        {
            _instance = this;
        }

        void Update()
        {
            // Iterating backwards lets RemoveAt drop a finished change without skipping the next
            // one.
            for (int i = changes.Count - 1; i >= 0; i--)
            {
                AudioChange change = changes[i];
                change.elapsed += Time.deltaTime;
                // A time of zero or less jumps straight to the end value. With begin 0, end 1,
                // time 2 and 0.5 s elapsed, t is 0.25 and the value 0.25.
                float t = change.time > 0 ? Mathf.Clamp01(change.elapsed / change.time) : 1f;
                float value = Mathf.Lerp(change.begin, change.end, t);
                if (change.isPitch)
                    change.source.pitch = value;
                else
                    change.source.volume = value;
                // A change is removed only after its end value has been applied, so it finishes
                // exactly on end.
                if (t >= 1f)
                    changes.RemoveAt(i);
            }
        }

        #region Play
        public int PlayMusic(AudioClip clip, int channel, bool isLoop, float volume)
        {
            // Plain music always plays at pitch 1.
            return Play(musicChannels, musicMute, clip, channel, isLoop, 1f, volume);
        }

        public int PlayMusicAndPitchChange(AudioClip clip, int channel, float pitchBeg, float pitchEnd, float time, float volume, bool isLoop)
        {
            int result = Play(musicChannels, musicMute, clip, channel, isLoop, pitchBeg, volume);
            // The fade is added after Play because Play clears the source's changes first and
            // would drop it otherwise. A result of -1 adds nothing.
            AddChange(musicChannels, result, true, pitchBeg, pitchEnd, time);
            return result;
        }

        public int PlayMusicAndVolumeChange(AudioClip clip, int channel, float volumeBeg, float volumeEnd, float time, float pitch, bool isLoop)
        {
            int result = Play(musicChannels, musicMute, clip, channel, isLoop, pitch, volumeBeg);
            AddChange(musicChannels, result, false, volumeBeg, volumeEnd, time);
            return result;
        }

        public int PlaySound(AudioClip clip, int channel, float pitch, float volume, bool isLoop)
        {
            return Play(soundChannels, soundMute, clip, channel, isLoop, pitch, volume);
        }

        public int PlaySoundAndPitchChange(AudioClip clip, int channel, float pitchBeg, float pitchEnd, float time, float volume, bool isLoop)
        {
            int result = Play(soundChannels, soundMute, clip, channel, isLoop, pitchBeg, volume);
            AddChange(soundChannels, result, true, pitchBeg, pitchEnd, time);
            return result;
        }

        public int PlaySoundAndVolumeChange(AudioClip clip, int channel, float volumeBeg, float volumeEnd, float time, float pitch, bool isLoop)
        {
            int result = Play(soundChannels, soundMute, clip, channel, isLoop, pitch, volumeBeg);
            AddChange(soundChannels, result, false, volumeBeg, volumeEnd, time);
            return result;
        }

        /// <summary>
        /// The source takes the set's mute setting.
        /// </summary>
        private int Play(List<AudioSource> channels, bool mute, AudioClip clip, int channel, bool isLoop, float pitch, float volume)
        {
            // A missing clip or negative channel returns -1 without creating a source.
            if (clip == null || channel < 0)
                return -1;
            AudioSource source = GetSource(channels, channel);
            // Without this, an old fade would keep moving the new clip's pitch or volume.
            StopChanges(source);
            source.clip = clip;
            source.loop = isLoop;
            source.pitch = pitch;
            source.volume = volume;
            // The set's flag overrides any per-channel mute set earlier on this channel.
            source.mute = mute;
            source.Play();
            return channel;
        }

        private void AddChange(List<AudioSource> channels, int channel, bool isPitch, float begin, float end, float time)
        {
            if (channel < 0)
                return;
            AudioChange change = new AudioChange();
            // The source exists because Play has just created it.
            change.source = channels[channel];
            change.isPitch = isPitch;
            change.begin = begin;
            change.end = end;
            change.time = time;
            changes.Add(change);
        }

        private void StopChanges(AudioSource source)
        {
            changes.RemoveAll(change => change.source == source);
        }

        private AudioSource GetSource(List<AudioSource> channels, int channel)
        {
            // Grows the list up to the channel: playing on channel 3 of an empty set adds sources
            // 0 through 3, each muted per its set's flag.
            while (channels.Count <= channel)
            {
                AudioSource source = gameObject.AddComponent<AudioSource>();
                source.mute = channels == musicChannels ? musicMute : soundMute;
                channels.Add(source);
            }
            return channels[channel];
        }

        /// <summary>
        /// The channel's source, or null for a channel never played on.
        /// </summary>
        private AudioSource FindSource(List<AudioSource> channels, int channel)
        {
            // Unlike GetSource, this never creates a source, so stop, pause and mute on an unused
            // channel do nothing.
            if (channel < 0 || channel >= channels.Count)
                return null;
            return channels[channel];
        }
        #endregion

        #region All channels
        /// <summary>
        /// Stops every channel and lets go of its clip.
        /// </summary>
        public void Dispose()
        {
            // The sources stay on the object; only their clips are cleared.
            StopAll();
            foreach (AudioSource source in AllSources())
                source.clip = null;
        }

        public void PauseAll()
        {
            foreach (AudioSource source in AllSources())
                source.Pause();
        }

        public void ResumeAll()
        {
            foreach (AudioSource source in AllSources())
                source.UnPause();
        }

        public void StopAll()
        {
            // Clearing the fades first leaves stopped sources at whatever pitch and volume they
            // had reached.
            changes.Clear();
            foreach (AudioSource source in AllSources())
                source.Stop();
        }

        private List<AudioSource> AllSources()
        {
            // Music sources come first, then sounds, in a new list.
            List<AudioSource> all = new List<AudioSource>(musicChannels);
            all.AddRange(soundChannels);
            return all;
        }
        #endregion

        #region Music
        public void StopMusic(int channel)
        {
            // An unused channel gives null, and Stop then does nothing.
            Stop(FindSource(musicChannels, channel));
        }

        public void PauseMusic(int channel)
        {
            AudioSource source = FindSource(musicChannels, channel);
            // Pausing leaves any fade running, so Update keeps changing the source while it is
            // paused.
            if (source != null)
                source.Pause();
        }

        public void ResumeMusic(int channel)
        {
            AudioSource source = FindSource(musicChannels, channel);
            if (source != null)
                source.UnPause();
        }

        public void MusicMute(int channel, bool mute)
        {
            // A per-channel mute lasts only until the next play on that channel, which reapplies
            // the set's flag.
            AudioSource source = FindSource(musicChannels, channel);
            if (source != null)
                source.mute = mute;
        }

        /// <summary>
        /// Also applies to music played later.
        /// </summary>
        public void AllMusicMute(bool mute)
        {
            musicMute = mute;
            foreach (AudioSource source in musicChannels)
                source.mute = mute;
        }
        #endregion

        #region Sound
        public void StopSound(int channel)
        {
            Stop(FindSource(soundChannels, channel));
        }

        public void SoundMute(int channel, bool mute)
        {
            AudioSource source = FindSource(soundChannels, channel);
            if (source != null)
                source.mute = mute;
        }

        /// <summary>
        /// Also applies to sounds played later.
        /// </summary>
        public void AllSoundMute(bool mute)
        {
            soundMute = mute;
            foreach (AudioSource source in soundChannels)
                source.mute = mute;
        }
        #endregion

        private void Stop(AudioSource source)
        {
            if (source == null)
                return;
            // The fade is removed before the source stops, so Update no longer touches it.
            StopChanges(source);
            source.Stop();
        }
    }
}
