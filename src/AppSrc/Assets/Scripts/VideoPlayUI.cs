/*
 * Drives an AVPro MediaPlayer child with play/pause, stop, close, a seek slider and a time label.
 * Awake wires the buttons and slider, and Start opens mAbsolutePathOrURL, so the path must be set
 * before Start runs. Update refreshes the label and slider every frame. Slider presses pause
 * playback, and releases seek and resume. Player events pause at the first metadata and grab a
 * preview frame when the first frame is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using RenderHeads.Media.AVProVideo;
using UnityEngine.EventSystems;


public class VideoPlayUI : MonoBehaviour{
	protected Button mStartBtn;
	protected Button mStopBtn;
	protected Button mCloseBtn;
	protected MediaPlayer mMediaPlayer;
	protected Slider mSlider;
	protected Text mTimeText;
	public Texture2D mFirstFrameTexture;
	public string mAbsolutePathOrURL;
	protected int mTimeOutMS = 250;

	// Use this for initialization
	void Awake () 
	{
		mMediaPlayer = transform.Find("AVPro Video/MediaPlayer").GetComponent<MediaPlayer>();
		if (mMediaPlayer!=null)
		{	
			mMediaPlayer.Events.AddListener(OnVideoEvent);
			mMediaPlayer.m_AutoOpen = true;
			mMediaPlayer.m_AutoStart = true;
			mMediaPlayer.m_VideoLocation = MediaPlayer.FileLocation.AbsolutePathOrURL;
		}

		mStartBtn = transform.Find("PlayButton").GetComponent<Button>();
		if( mStartBtn != null )
		{
			mStartBtn.onClick.AddListener( () => {
				if (mMediaPlayer.Control.IsPaused() ) {
					mMediaPlayer.Play();
				} else {
					mMediaPlayer.Pause();
				}
			} );
		}
		mCloseBtn = transform.Find("CloseButton").GetComponent<Button>();
		if( mCloseBtn != null )
		{
			mCloseBtn.onClick.AddListener(() =>
			{
				this.gameObject.SetActive(false);
			});
		}
		mStopBtn = transform.Find("StopButton").GetComponent<Button>();
		if( mStopBtn != null ) 
		{
			mStopBtn.onClick.AddListener(() => {
				mMediaPlayer.Stop();
			});
		}
		mSlider = transform.Find("Slider").GetComponent<Slider>();

		if(	mSlider != null ) {
			mSlider.onValueChanged.AddListener(OnVideoSeekSlider);
			// Pointer down and up hooks go through an EventTrigger because the Slider's
			// onValueChanged reports no press or release.
			EventTrigger trigger = mSlider.gameObject.AddComponent<EventTrigger>();
			if( trigger != null ) {
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.callback.AddListener( OnVideoSliderDown);
				entry.eventID = EventTriggerType.PointerDown;
				trigger.triggers.Add(entry);
				EventTrigger.Entry entry1 = new EventTrigger.Entry();
				entry1.callback.AddListener( OnVideoSliderUp);
				entry1.eventID = EventTriggerType.PointerUp;
				trigger.triggers.Add(entry1);
			}
		}

		mTimeText = transform.Find("TimeText").GetComponent<Text>();
	}

	public void SetAbsolutePathOrURL(string var)
	{
		mAbsolutePathOrURL = var;
	}

	public void SetAutoOpen(bool var)
	{
		mMediaPlayer.m_AutoOpen = var;
	}

	public void SetAutoStart(bool var)
	{
		mMediaPlayer.m_AutoStart = var;
	}

	void Start () 
	{
		mMediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, mAbsolutePathOrURL,true);
	}

	void Update() {
		if (mMediaPlayer != null && mMediaPlayer.Control != null) {
			UpdateVideoInfo();
		}
	}

	protected void UpdateVideoInfo() {
		string format = "{0:D2}:{1:D2} / {2:D2}:{3:D2}";
		// With a duration of 125000 ms and a current time of 30000 ms, the label reads "00:30 /
		// 02:05" and the slider gets 0.24.
		float durationSeconds = mMediaPlayer.Info.GetDurationMs() / 1000f;
		int totalminutes = (int)(durationSeconds / 60);
		int totalseconds = (int)(durationSeconds % 60);
		float currentSeconds = mMediaPlayer.Control.GetCurrentTimeMs() / 1000f;
		int minutes = (int)(currentSeconds / 60);
		int seconds = (int)(currentSeconds % 60);
		mTimeText.text = string.Format(format, minutes, seconds, totalminutes, totalseconds);
		float time = mMediaPlayer.Control.GetCurrentTimeMs() / mMediaPlayer.Info.GetDurationMs();
		// The seek listener is detached while the value is set, so this per-frame update does not
		// feed a Seek back into the player.
		mSlider.onValueChanged.RemoveListener(OnVideoSeekSlider);
		mSlider.value = time;
		mSlider.onValueChanged.AddListener(OnVideoSeekSlider);
	}

	protected void OnVideoSeekSlider(float value) {
		if (mMediaPlayer != null && mSlider != null) {
			// Seek takes milliseconds: a slider fraction of 0.5 on a 125000 ms video seeks to
			// 62500.
			mMediaPlayer.Control.Seek(mSlider.value * mMediaPlayer.Info.GetDurationMs());
		}
	}

	protected void OnVideoSliderDown(BaseEventData data) {
		if (mMediaPlayer != null && mMediaPlayer.Control.IsPlaying())
		{
			mMediaPlayer.Control.Pause();
		}
	}

	protected void OnVideoSliderUp(BaseEventData data) {
		// Resumes whenever the player is paused on release, including a video that was already
		// paused before the press.
		if (mMediaPlayer && mMediaPlayer.Control.IsPaused())
		{
			mMediaPlayer.Control.Seek(mSlider.value * mMediaPlayer.Info.GetDurationMs());
			mMediaPlayer.Control.Play();
		}
	}

	protected void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
	{
		switch (et)
		{
		case MediaPlayerEvent.EventType.ReadyToPlay:
			break;
		case MediaPlayerEvent.EventType.Started:
			break;
		case MediaPlayerEvent.EventType.MetaDataReady:
			// Play followed at once by Pause leaves the video paused once metadata is known, even
			// with m_AutoStart set.
			mp.Play();
			mp.Pause();
			break;
		case MediaPlayerEvent.EventType.FirstFrameReady:
			OnNewMediaReady(mp);
			break;
		case MediaPlayerEvent.EventType.FinishedPlaying:
			break;
		case MediaPlayerEvent.EventType.Error:
			break;
		case MediaPlayerEvent.EventType.Closing:
			break;
		}

		Debug.Log(et.ToString());
		
	}

	private void OnNewMediaReady(MediaPlayer mp)
	{
		IMediaInfo info = mp.Info;
		if (mFirstFrameTexture != null)
		{
			// The previous preview texture is destroyed before a new one is allocated, so repeated
			// media loads do not pile up textures.
			Destroy(mFirstFrameTexture);
			mFirstFrameTexture = null;
		}
		mFirstFrameTexture = new Texture2D(info.GetVideoWidth(), info.GetVideoHeight(), TextureFormat.ARGB32, false);
		// Extracts the frame at time 0.5, waiting at most mTimeOutMS (250 ms), then seeks the
		// player to 1.
		mFirstFrameTexture = mp.ExtractFrame(mFirstFrameTexture,0.5f,false,mTimeOutMS);
		mp.Control.Seek(1);
	}
}
