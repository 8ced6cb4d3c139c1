/*
 * Streams a remote audio clip through an AVPro MediaPlayer and exposes play, stop and pause
 * handlers; Start opens the clip, and Update logs its duration and current position in
 * milliseconds every frame.
 */
using UnityEngine;
using System.Collections;
using RenderHeads.Media.AVProVideo;
using System.Collections.Generic;

public class Test_mp3 : MonoBehaviour {
    public MediaPlayer go;
	// Use this for initialization
	void Start () {
       go.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, "http://media.example/audio/product/mp3/1502071631749_264568.mp3?e=3078871635&amp;token=YOUR_TOKEN",true);
	}
    public void onPlay()
    {
        // The player object is reactivated before Play because onStop deactivates it.
        go.gameObject.SetActive(true);
        go.Play();
    }
    public void onStop()
    {
        go.Stop();
        go.gameObject.SetActive(false);
    }
    public void onPause()
    {
        go.Pause();
    }
    // Update is called once per frame
    void Update () {
        Debug.Log(go.Info.GetDurationMs());
        Debug.Log(go.Control.GetCurrentTimeMs());
	}
    IEnumerator TestMp3IE()
    {
        yield return null;
        WWW www = new WWW("file://E:\\KwDownload\\song\\23.mp3");
    }
}
