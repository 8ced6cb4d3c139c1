/*
 * Loads an audio file from the project's Source folder, or from one of its direct subfolders, into
 * this object's AudioSource. play_status follows play, pause and stop.
 */
using System.IO;
using UnityEngine;

/// <summary>声音物体的播放器：从工程的 Source 目录加载音频，经由本物体的 AudioSource 播放</summary>
public class MusicPlayer : MonoBehaviour
{
    public string path;//最后加载的文件，相对于 Source
    public bool is_onplay;
    public int play_status = -1;//-1 停止，0 播放，1 暂停

    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    public void load(string name)
    {
        // Playback stops and path changes before the file is looked up, so a missing file leaves
        // the old clip loaded but stopped.
        stop();
        path = name;
        string file = EditProjectUI.btn_path + "Source/" + name;
        if (!File.Exists(file) && Directory.Exists(EditProjectUI.btn_path + "Source"))
        {
            // Only one level of subfolders is searched, and the first subfolder that holds the
            // name wins.
            foreach (string dir in Directory.GetDirectories(EditProjectUI.btn_path + "Source"))
            {
                if (File.Exists(dir + "/" + name))
                {
                    file = dir + "/" + name;
                    break;
                }
            }
        }
        if (!File.Exists(file))
        {
            Debug.Log("音频文件不存在：" + file);
            return;
        }
        WWW www = new WWW("file://" + file);
        // Spins until the request finishes, so the clip is assigned before load returns.
        // GetAudioClip(false) makes a non-3D clip, and an error keeps the previous clip.
        while (!www.isDone) { }
        if (string.IsNullOrEmpty(www.error))
        {
            audioSource.clip = www.GetAudioClip(false);
        }
        else
        {
            Debug.Log(www.error);
        }
    }

    public void play()
    {
        audioSource.Play();
        play_status = 0;
    }

    public void pause()
    {
        audioSource.Pause();
        play_status = 1;
    }

    public void stop()
    {
        audioSource.Stop();
        play_status = -1;
    }

    public void SetVolume(float v)
    {
        audioSource.volume = v;
    }

    public float GetVolume()
    {
        return audioSource.volume;
    }
}
