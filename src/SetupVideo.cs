/*
 * Plays a tutorial video with a separately loaded audio track, optional subtitles, and NGUI
 * controls for progress, play/pause and time. Play picks a path by platform: iPhone, or Android
 * when nativeMobile is set, goes to PlayNative, which only logs an error and finishes at once.
 * Other platforms go to DisplayVideo, which pauses MasterAudio playlists and creates a
 * MobileMovieTexture child. A coroutine then loads the audio and starts movie and sound together.
 * Update mirrors playback into the controls each frame. onClose, reached when the movie finishes
 * or called directly, tears everything down and invokes the caller's onPlayDone.
 */
using UnityEngine;
using System.Collections;
using MMT;
using System;

using Object = UnityEngine.Object;

/// <summary>
/// The audio property used throughout reads this required AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SetupVideo : MonoBehaviour {
	public GameObject video;
	public GameObject toggleControlsCollider;
	public GameObject controls;
	public UIToggle playPauseButton;
	public UISlider progress;
	public UILabel timeLabel;
	public Material material;

	public bool nativeMobile = false;

	private bool initDone = false;
	private SrtSubtitles srtSubtitles;
	private MobileMovieTexture movieTexture;
	/// <summary>
	/// Set when the movie reports it has finished. It blocks seeking in SetVideoProgressTime and
	/// makes onPlayPause restart from the beginning instead of toggling pause.
	/// </summary>
	private bool movieFinished;
	/// <summary>
	/// Chosen in Awake by InitAudioParams, together with audioExtension, so the file name and the
	/// decoder type agree.
	/// </summary>
	private AudioType audioType;
	private string audioExtension;
	/// <summary>
	/// Stored by Play and cleared by trigerDone after it is invoked, so it runs at most once per
	/// Play.
	/// </summary>
	private Action onPlayDone;

	#region lifecycle
	void Awake() {
		InitAudioParams();
		srtSubtitles = GetComponent<SrtSubtitles>();
		// Subtitles read the movie position through this delegate, which returns -1 while no movie
		// exists.
		if (srtSubtitles != null) srtSubtitles.playPosition = playPosition;
		if (video == null) {
			video = gameObject;
		}
	}
	
	public void Reset() {

	}

	void Update() {
		if (movieTexture != null) {
			if (movieTexture.isPlaying) {
				// Fraction of the movie played: for example, 30 of 120 seconds puts the slider at
				// 0.25.
				progress.value = (float)(movieTexture.playPosition / movieTexture.duration);
				timeLabel.text = string.Format("{0} / {1}", Utils.FormatTime(movieTexture.playPosition), Utils.FormatTime(movieTexture.duration));
				playPauseButton.value = !movieTexture.pause;
			} else {
				playPauseButton.value = false;
			}
		}
	}

	void OnEnable() {
		UIEventListener.Get(toggleControlsCollider).onClick += onToggleControls;
	}
	
	void OnDisable() {
		UIEventListener.Get(toggleControlsCollider).onClick -= onToggleControls;
	}

	#endregion

	#region play
	private IEnumerator LoadClip(string tutorialId, string audioLang, Action callback) {
		string filePath = "file:///" + Application.streamingAssetsPath + "/" + tutorialId + "-" + audioLang + audioExtension;
		WWW www = new WWW(filePath);
		yield return www;

		// On a load error or a null clip the coroutine stops without calling callback, so playback
		// never starts.
		if (www.error != null) {
			Debug.LogWarning(www.error);
			www.Dispose();
			yield break;
		}

		// Requests a 2D, streamed clip decoded as the platform's audioType.
		audio.clip = www.GetAudioClip(false, true, audioType);
		if (audio.clip == null) {
			Debug.LogWarning("audio clip is null");
			www.Dispose();
			yield break;
		}

		audio.clip.name = tutorialId;

		// Polls every 0.1 seconds until the streamed clip can play, keeping the WWW alive until
		// then.
		while (!audio.clip.isReadyToPlay) {
			yield return new WaitForSeconds(.1f);
		}

		www.Dispose();
		www = null;

		if (callback != null) {
			callback();
		}
	}
	
	public void Play(string tutorialId, Action onPlayDone = null, bool subtitles = false) {
		this.onPlayDone = onPlayDone;
		// By operator precedence, iPhone always takes the native path, while Android does only
		// when nativeMobile is set.
		if ((nativeMobile && Application.platform == RuntimePlatform.Android) || Application.platform == RuntimePlatform.IPhonePlayer) {
			PlayNative(tutorialId, DynamicLocalization.instance.currentLanguage, subtitles);
		} else {
			// The current language names both the video file and the audio track.
			DisplayVideo(tutorialId, DynamicLocalization.instance.currentLanguage, DynamicLocalization.instance.currentLanguage, subtitles);
		}
	}
	
	private void PlayNative(string tutorialId, string lang, bool subtitles = false) {
		Debug.LogError("Add implementation for native movie texture");
		trigerDone();
	}
	
	private void DisplayVideo(string tutorialId, string videoLang, string audioLang, bool subtitles) {
		MasterAudio.PauseAllPlaylists();
		movieTexture = NGUITools.AddChild<MobileMovieTexture>(video);
		movieTexture.gameObject.name = "MovieTexture";
		// Automatic play is off so that StartPlaying can start movie and audio together once the
		// clip is ready.
		movieTexture.PlayAutomatically = false;
		movieTexture.LoopCount = 0;
		// Uses the same name pattern as the audio, for example intro-en.ogv.
		movieTexture.Path = tutorialId + "-" + videoLang + ".ogv";
		movieTexture.ScanDuration = true;
		movieTexture.SeekKeyFrame = true;
		
		movieTexture.onFinished += onFinished;
		movieFinished = false;
		
		progress.value = 0;
		
		if (subtitles && srtSubtitles != null) {
			srtSubtitles.subtitlesAsset = LoadTextAsset("VideoTutorial", tutorialId);
			srtSubtitles.Parse();
		}

		NGUITools.SetActive(video, true);
		// The lambda chains a second coroutine, so playback begins only after LoadClip succeeds
		// and calls back.
		StartCoroutine(LoadClip(tutorialId, audioLang, () => StartCoroutine(StartPlaying())));
	}
	
	private void onFinished(MobileMovieTexture sender) {
		movieFinished = true;
		onClose();
	}
	
	private IEnumerator StartPlaying() {
		yield return new WaitForEndOfFrame();
		movieTexture.Play();
		// Audio is rewound to 0 so both tracks start from the beginning. Textures are bound to
		// material one frame-end after the movie starts.
		audio.time = 0f;
		audio.Play();
		yield return new WaitForEndOfFrame();
		movieTexture.SetTextures(material);
	}

	public void onPlayPause() {
		if (movieFinished) {
			movieFinished = false;
			movieTexture.Play();
			audio.time = 0f;
			audio.Play();
		} else {
			// The movie's pause flag flips while the audio follows its own isPlaying state, so the
			// two stay in step only if they were in step before.
			movieTexture.pause = !movieTexture.pause;
			if (audio.isPlaying) {
				audio.Pause();
			} else {
				audio.Play();
			}
		}
	}

	private void trigerDone() {
		if (onPlayDone != null) {
			onPlayDone();
			onPlayDone = null;
		}
	}

	/// <summary>
	/// Stops audio and movie, and unbinds the textures from material before the child object is
	/// destroyed. It then resumes MasterAudio playlists and fires onPlayDone.
	/// </summary>
	public void onClose() {
		audio.Stop();
		audio.clip = null;
		movieTexture.Stop();
		movieTexture.RemoveTextures(material);
		NGUITools.SetActive(video, false);
		NGUITools.Destroy(movieTexture.gameObject);
		movieTexture = null;
		
		if (srtSubtitles != null) {
			srtSubtitles.Clear();
		}
		
		MasterAudio.ResumeAllPlaylists();
		trigerDone();
	}
	
	public void SetVideoProgressTime() {
		// Acts only during a touch-driven slider change, not when Update writes the value, and not
		// after the movie finished. For example, 0.5 on a 120 second movie seeks both movie and
		// audio to 60 seconds.
		if (UICamera.currentTouch != null && !movieFinished) {
			movieTexture.playPosition = UIProgressBar.current.value * movieTexture.duration;
			audio.time = (float)movieTexture.playPosition;
			timeLabel.text = string.Format("{0} / {1}", Utils.FormatTime(UIProgressBar.current.value * movieTexture.duration), Utils.FormatTime(movieTexture.duration));
		}
	}
	
	private double playPosition() {
		return movieTexture != null ? movieTexture.playPosition : -1;
	}
	#endregion

	#region utils
	private void onToggleControls(GameObject go) {
		NGUITools.SetActive(controls, !controls.activeSelf);
	}
	
	private TextAsset LoadTextAsset(string domain, string item) {
		// The path is domain/item-language, for example VideoTutorial/intro-en. A missing asset
		// logs a warning and returns null.
		TextAsset res = Resources.Load(domain + "/" + item + "-" + DynamicLocalization.instance.currentLanguage, typeof(TextAsset)) as TextAsset;
		if (res == null) {
			Debug.LogWarning(string.Format("Could not load resource: {0}", domain + "/" + item + "-" + DynamicLocalization.instance.currentLanguage));
		}
		return res;
	}

	public void InitAudioParams() {
		// Android and iPhone load MP3; every other platform loads Ogg Vorbis.
		switch (Application.platform) {
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
			audioType = AudioType.MPEG;
			audioExtension = ".mp3";
			break;
		default:
			audioType = AudioType.OGGVORBIS;
			audioExtension = ".ogg";
			break;
		}
	}
	#endregion
}
