// Stand-in for AVPro Video 1.x (namespace RenderHeads.Media.AVProVideo): MediaPlayer opens a file or URL, keeps the
// play state and the current time on the engine's frame loop, and raises the events the code listens for.
// Nothing is decoded: any media that opens has a fixed duration (MediaDurationMs) and size, and frames are blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None = 0, LoadFailed = 100, DecodeFailed = 200 }

    public interface IMediaControl
    {
        bool IsPlaying();
        bool IsPaused();
        void Play();
        void Pause();
        void Stop();
        void Rewind();
        void Seek(float timeMs);
        float GetCurrentTimeMs();
        void SetVolume(float volume);
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
        int GetVideoWidth();
        int GetVideoHeight();
    }

    [Serializable]
    public class MediaPlayerEvent : UnityEventBase
    {
        public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error, SubtitleChange, Stalled, Unstalled }

        readonly List<UnityAction<MediaPlayer, EventType, ErrorCode>> m_listeners = new List<UnityAction<MediaPlayer, EventType, ErrorCode>>();

        public void AddListener(UnityAction<MediaPlayer, EventType, ErrorCode> call) { m_listeners.Add(call); }
        public void RemoveListener(UnityAction<MediaPlayer, EventType, ErrorCode> call) { m_listeners.Remove(call); }
        public void Invoke(MediaPlayer mp, EventType et, ErrorCode errorCode)
        {
            Call(new object[] { mp, et, errorCode });
            foreach (var l in m_listeners.ToArray())
            {
                try { l(mp, et, errorCode); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToProjectFolder, RelativeToStreamingAssetsFolder, RelativeToDataFolder, RelativeToPeristentDataFolder }

        // No media is decoded here: every media that opens lasts this long and has this size.
        public const float MediaDurationMs = 10000f;
        public const int MediaWidth = 1280, MediaHeight = 720;

        public FileLocation m_VideoLocation = FileLocation.RelativeToStreamingAssetsFolder;
        public string m_VideoPath;
        public bool m_AutoOpen = true;
        public bool m_AutoStart = true;
        public bool m_Loop = false;
        public float m_Volume = 1f;
        [SerializeField] MediaPlayerEvent m_events;
        // This project's addition to the plug-in: whether the last OpenVideoFromFile opened its media.
        public bool is_result;

        readonly Player m_player = new Player();
        bool m_autoStartTriggered, m_firedMetaData, m_firedReady, m_firedStarted, m_firedFirstFrame, m_firedFinished, m_firedError;
        int m_openId;

        public IMediaControl Control { get { return m_player; } }
        public IMediaInfo Info { get { return m_player; } }
        public MediaPlayerEvent Events { get { return m_events ?? (m_events = new MediaPlayerEvent()); } }

        void Start()
        {
            if (m_AutoOpen && !m_player.Opened && !string.IsNullOrEmpty(m_VideoPath)) OpenVideoFromFile();
        }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            m_VideoLocation = location;
            m_VideoPath = path;
            m_AutoStart = autoPlay;
            return OpenVideoFromFile();
        }

        bool OpenVideoFromFile()
        {
            CloseVideo();
            m_autoStartTriggered = !m_AutoStart;
            int id = ++m_openId;
            string fullPath = GetFilePath(m_VideoPath, m_VideoLocation);
            m_player.Open(fullPath, m_Volume);
            if (string.IsNullOrEmpty(m_VideoPath))
            {
                Debug.LogError("[AVProVideo] No file path specified");
                m_player.Fail();
            }
            else if (fullPath.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || fullPath.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                // A stream opens when its server answers; an error event follows if it does not.
                m_player.Pending = true;
                // In this stub, a URL opens when an HTTP request to it gets a status below 400
                // within 10 seconds. The request runs off the main thread and its result is posted
                // back. The AVPro plug-in instead hands URLs to its platform player.
                Engine.RunInBackground(() =>
                {
                    bool ok = Reachable(fullPath);
                    Engine.Post(() =>
                    {
                        if (id != m_openId) return;
                        m_player.Pending = false;
                        if (ok) m_player.Ready(); else { is_result = false; m_player.Fail(); }
                    });
                });
            }
            else
            {
                string file = fullPath.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(fullPath).LocalPath : fullPath;
                if (File.Exists(file)) m_player.Ready();
                else
                {
                    Debug.LogError("[AVProVideo] File not found: " + fullPath);
                    m_player.Fail();
                }
            }
            // For a URL, this is true while the check is pending. If the check fails later,
            // is_result turns false and Error fires on a following Update.
            is_result = !m_player.Failed;
            return is_result;
        }

        static bool Reachable(string url)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 10000;
                using (var response = (HttpWebResponse)request.GetResponse()) return (int)response.StatusCode < 400;
            }
            catch (Exception) { return false; }
        }

        static string GetFilePath(string path, FileLocation location)
        {
            if (string.IsNullOrEmpty(path)) return path ?? "";
            switch (location)
            {
                case FileLocation.RelativeToProjectFolder: return Path.GetFullPath(Path.Combine(Path.Combine(Application.dataPath, ".."), path));
                case FileLocation.RelativeToStreamingAssetsFolder: return WindowsCombine(Application.streamingAssetsPath, path);
                case FileLocation.RelativeToDataFolder: return Path.Combine(Application.dataPath, path);
                case FileLocation.RelativeToPeristentDataFolder: return WindowsCombine(Application.persistentDataPath, path);
            }
            return path;
        }

        // Path.Combine as on Windows, where the plug-in runs: a character no path may hold throws, a rooted path
        // ("\\dir", "/dir", "C:...") is used as it is.
        static string WindowsCombine(string folder, string path)
        {
            foreach (char c in path)
                if (c < 32 || "\"<>|".IndexOf(c) >= 0) throw new ArgumentException("Illegal characters in path.");
            return path[0] == '\\' || path[0] == '/' || path.IndexOf(':') == 1 ? path : Path.Combine(folder, path);
        }

        public void CloseVideo()
        {
            if (m_player.Opened && m_events != null) m_events.Invoke(this, MediaPlayerEvent.EventType.Closing, ErrorCode.None);
            m_openId++;
            m_autoStartTriggered = false;
            m_firedMetaData = m_firedReady = m_firedStarted = m_firedFirstFrame = m_firedFinished = m_firedError = false;
            m_player.Close();
        }

        // As AVPro: playing before the media is ready starts it once it is.
        public void Play()
        {
            if (m_player.CanPlay) { m_player.Play(); m_firedReady = true; }
            else { m_AutoStart = true; m_autoStartTriggered = false; }
        }
        public void Pause() { if (m_player.IsPlaying()) m_player.Pause(); }
        public void Stop() { m_player.Stop(); }

        public Texture2D ExtractFrame(Texture2D target, float timeSeconds = -1f, bool accurateSeek = true, int timeoutMs = 1000)
        {
            if (!m_player.CanPlay) return target;
            if (timeSeconds >= 0f) m_player.Seek(timeSeconds * 1000f);
            return target != null ? target : new Texture2D(MediaWidth, MediaHeight);
        }

        void Update()
        {
            if (!m_autoStartTriggered && m_AutoStart && m_player.CanPlay)
            {
                m_autoStartTriggered = true;
                Play();
            }
            m_player.Advance(Time.deltaTime * 1000f, m_Loop);
            UpdateEvents();
        }

        void UpdateEvents()
        {
            if (m_firedFinished && m_player.IsPlaying() && !m_player.Finished) m_firedFinished = false;
            if (!m_firedError && m_player.Failed) { m_firedError = true; Fire(MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed); }
            if (!m_firedMetaData && m_player.CanPlay) { m_firedMetaData = true; Fire(MediaPlayerEvent.EventType.MetaDataReady); }
            if (!m_firedReady && !m_player.IsPlaying() && m_player.CanPlay && !m_AutoStart) { m_firedReady = true; Fire(MediaPlayerEvent.EventType.ReadyToPlay); }
            if (!m_firedStarted && m_player.IsPlaying()) { m_firedStarted = true; Fire(MediaPlayerEvent.EventType.Started); }
            if (!m_firedFirstFrame && m_player.CanPlay) { m_firedFirstFrame = true; Fire(MediaPlayerEvent.EventType.FirstFrameReady); }
            if (!m_firedFinished && m_player.Finished && !m_Loop) { m_firedFinished = true; Fire(MediaPlayerEvent.EventType.FinishedPlaying); }
        }

        void Fire(MediaPlayerEvent.EventType type, ErrorCode code = ErrorCode.None)
        {
            if (m_events != null) m_events.Invoke(this, type, code);
        }

        void OnDestroy() { CloseVideo(); }

        // The media's state: opened, ready, playing, the time.
        sealed class Player : IMediaControl, IMediaInfo
        {
            internal bool Opened, Pending, Failed, Finished;
            bool m_ready, m_playing;
            float m_timeMs, m_volume = 1f;

            internal bool CanPlay { get { return Opened && m_ready && !Failed; } }
            internal void Open(string path, float volume) { Close(); Opened = true; m_volume = volume; }
            internal void Ready() { m_ready = true; }
            internal void Fail() { Failed = true; m_ready = false; }
            internal void Close() { Opened = Pending = Failed = Finished = m_ready = m_playing = false; m_timeMs = 0; }

            internal void Advance(float ms, bool loop)
            {
                if (!m_playing) return;
                m_timeMs += ms;
                if (m_timeMs < MediaDurationMs) return;
                if (loop) m_timeMs %= MediaDurationMs;
                else { m_timeMs = MediaDurationMs; m_playing = false; Finished = true; }
            }

            public bool IsPlaying() { return m_playing; }
            public bool IsPaused() { return CanPlay && !m_playing; }
            public void Play()
            {
                if (!CanPlay) return;
                if (Finished) { m_timeMs = 0; Finished = false; }
                m_playing = true;
            }
            public void Pause() { m_playing = false; }
            public void Stop() { m_playing = false; }
            public void Rewind() { Seek(0f); }
            public void Seek(float timeMs)
            {
                if (!CanPlay) return;
                m_timeMs = Mathf.Clamp(timeMs, 0f, MediaDurationMs);
                Finished = m_timeMs >= MediaDurationMs;
            }
            public float GetCurrentTimeMs() { return m_timeMs; }
            public void SetVolume(float volume) { m_volume = Mathf.Clamp01(volume); }

            public float GetDurationMs() { return Opened && !Failed ? MediaDurationMs : 0f; }
            public int GetVideoWidth() { return CanPlay ? MediaWidth : 0; }
            public int GetVideoHeight() { return CanPlay ? MediaHeight : 0; }
        }
    }

    // Shows the player's frames on a mesh's renderer; no frames are decoded here, so it only holds the two references.
    public class ApplyToMesh : MonoBehaviour
    {
        public MediaPlayer _media;
        public Renderer _mesh;
    }
}
