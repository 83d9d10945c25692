/*
 * Singleton that plays background music and sound effects. Named clips go through LoadAudio, which
 * caches each result by path plus file name; PlaySE plays it as a one-shot on the shared SE
 * source, and PlayBGM fades it in or fades the current track out first. Fades, delays and the
 * volume-save debounce run on per-frame UniRx streams that sum Time.deltaTime, complete once the
 * sum passes a limit, and are disposed with the GameObject. Volumes persist in PlayerPrefs. A
 * separate pool built in Awake plays clips loaded from Resources by exact name.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
	//BGM
	[SerializeField] private AudioSource BgmAudioSource;
	public const string BGM_TITLE = "CGM3_Countryside_SPRING_FULL_Loop";
	public const string BGM_PLAY = "CGM3_Treehouse_AUTUMN_FULL_Loop";

	//SE
	[SerializeField] private AudioSource SeAudioSource;
	//UI
	public const string SE_STARTBUTTON = "CGM3_Quest_Notification_01";
	public const string SE_CLOSEBUTTON = "CGM3_Save_Load_02_2";

	//IDカード
	public const string SE_SHUTTER = "カメラ・シャッター07";

	private const string BGM_PATH = "Sound/BGM";
	private const string SE_PATH = "Sound/SE";

	public const float BGM_FADE_SPEED_RATE_HIGH = 0.9f;//中くらいのBGMフェード、スピード変更などで使用
	public const float BGM_FADE_SPEED_RATE_LOW = 0.3f;//ゆるやかなBGMフェード、ゲームオーバーなどで使用
	float _bgmFadeSpeedRate = BGM_FADE_SPEED_RATE_HIGH;

	//次のBGM保持用
	private string _nextBGMName;
	//次のSE保持用
	private string _nextSEName;

	//BGMフェードアウトの演出に使うフラグ
	private bool _isFadeOut;
	private AudioSource _bgmSource;
	private List<AudioSource> _seSourceList;
	private List<AudioSource> _SpseSourceList;

	private const int SE_SOURCE_NUM = 5;

	private const int SPECIAL_SE_SOURCE_NUM = 3;

	// clip名 : clip
	private Dictionary<string, AudioClip> _bgmDic;
	private Dictionary<string, AudioClip> _seDic;

	/// <summary>
	/// Filled by LoadAudio; PlaySE keys look like "_game/audio/se/" plus the lowercased clip name.
	/// </summary>
	public Dictionary<string, AudioClip> AudioDictionary = new Dictionary<string, AudioClip>();

	//=========================================================
	//SEを鳴らす
	//=========================================================	
	public void PlaySE(string seName, float delay = 0f, float pitch = 1f)
	{
		Action<AudioClip> action = (ac) => {
			if(ac == null){
				return;
			}

			if(delay > 0)
			{
				float effecttime = delay;
				// Completes on the first frame the summed deltaTime exceeds the delay, so 0.3
				// seconds at 60 fps plays on about the 19th frame; destroying the object first
				// cancels the sound.
				this.UpdateAsObservable()
					.Select(_ => Time.deltaTime)
					.Scan((a, b) => (a + b))
					.TakeWhile(t => t <= effecttime)
					.Subscribe(t2 => {}, () => {
						// Pitch belongs to the shared source, so this also changes any one-shot
						// still playing on it.
						SeAudioSource.pitch = pitch;
						SeAudioSource.PlayOneShot(ac, 0.5f);
					})
					.AddTo(gameObject);
			}
			else
			{
				SeAudioSource.pitch = pitch;
				SeAudioSource.PlayOneShot(ac, 0.5f);
			}
		};
		LoadAudio("_game/audio/se/", seName.ToLower(), null, action);
	}

	public void PlayBGM(string bgmName, float fadeTime = 0.5f)
	{
		// Only an exact, case-sensitive match with the current clip's name skips the request.
		if(BgmAudioSource.clip != null && BgmAudioSource.clip.name.Equals(bgmName))
		{
			//曲が同じだった場合は何もしない
			return;
		}
		
		Action <AudioClip> callback = (ac) => {
			if(ac == null){
				Debug.Log(bgmName + "という名前のBGMがありません");
			} else {
				// A silent source gets a 0.5 second fade-in; a playing one is faded out first and
				// Fadeout starts the new clip.
				if(!BgmAudioSource.isPlaying){
				PlayBgm(ac, 0.5f, GetBGMVolume());
				} else {
					Fadeout(ac, 0.5f);
				}
			}
		};
		LoadAudio("_game/audio/bgm/", bgmName.ToLower(), null, callback);
	}
	//BGM一時停止
	public void PauseBGM()
	{
		BgmAudioSource.Pause();
	}
	//BGM再開
	public void UnPauseBGM()
	{
		BgmAudioSource.UnPause();
	}
	public void Fadeout(AudioClip clip, float fadeTime)
	{
		// Fades from the saved volume, not the current level, and reuses it as the next clip's
		// target; saved 0.8 with fadeTime 0.5 gives 0.4 after 0.25 seconds.
		var base_volume = GetBGMVolume();
		this.UpdateAsObservable()
				  .Select(_ => Time.deltaTime)
				  .Scan((a, b) => (a + b))
				  .TakeWhile(t => t <= fadeTime)
				  .Subscribe(t2 => {
					var rate = 1 - t2 / fadeTime;
					BgmAudioSource.volume = base_volume * rate;
				}, () => {
					// The stream ends before the sum reaches fadeTime, so zero is forced here; a
					// null clip, as from StopBGM, only stops the music.
					BgmAudioSource.volume = 0;
					BgmAudioSource.Stop();
					if(clip != null)
					{
						PlayBgm(clip, fadeTime, base_volume);
					}
				})
				  .AddTo(gameObject);

	}

	private void PlayBgm(AudioClip clip, float fadeTime, float baseVolume)
	{
		//BGM再生開始
		BgmAudioSource.clip = clip;
		BgmAudioSource.Play();
		this.UpdateAsObservable()
				  .Select(_ => Time.deltaTime)
				  .Scan((a, b) => (a + b))
				  .TakeWhile(t => t <= fadeTime)
				  .Subscribe(t2 => {
					var rate = t2 / fadeTime;
					BgmAudioSource.volume = baseVolume * rate;
					}, () => {
						// The last frame seen is below fadeTime, so the exact target is set on
						// completion.
						BgmAudioSource.volume = baseVolume;
					})
				  .AddTo(gameObject);

	}
	void Awake()
	{
		//すでに同じオブジェクトがあったら破棄
		if (this != Instance) {
			Destroy(this);
			return;
		}
		_bgmSource = BgmAudioSource;
		_seSourceList = new List<AudioSource>();
		for (int i = 0; i < SE_SOURCE_NUM; i++) {
			_seSourceList.Add(gameObject.AddComponent<AudioSource>());
		}
		_SpseSourceList = new List<AudioSource>();
		for (int i = 0; i < SPECIAL_SE_SOURCE_NUM; i++) {
			_SpseSourceList.Add(gameObject.AddComponent<AudioSource>());
		}
		// ToDictionary throws if two clips under Sound/SE share a name, and later lookups are
		// case-sensitive.
		_seDic = Resources.LoadAll<AudioClip>(SE_PATH).ToDictionary(clip => clip.name);
	}

	//=========================================================
	//SEを鳴らす
	//=========================================================

	public void PlaySE(SEList se, float delay = 0f)
	{
	}

	//遅延で鳴らすSE再生
	void DelayPlaySE() {
		//音が鳴っていないSEのAudioSourceを再生
		foreach (AudioSource s in _seSourceList) {
			if(!s.isPlaying) {
				// _nextSEName must already be a key of _seDic, since the indexer throws otherwise;
				// if all five sources are busy nothing plays.
				s.PlayOneShot(_seDic[_nextSEName]);
				break;
			}
		}
	}

	//=========================================================
	//SEを鳴らす
	//=========================================================

	//特殊SE
	public void PlaySpecialSE(string seName)
	{
		// Only clips loaded in Awake qualify; the LoadAudio cache is not consulted.
		if(!_seDic.ContainsKey(seName))
		{
			Debug.Log(seName + "という名前のSEがありません");
			return;
		}
		PlaySpecialSEStart(seName);
	}
	
	//クリア音
	private void PlaySpecialSEStart(string sename) {
		foreach (AudioSource s in _SpseSourceList) {
			// A paused source reports isPlaying false, so it counts as free and its clip is
			// replaced; with all three busy the effect is dropped.
			if(!s.isPlaying) {
				if(s.clip != null){
					Debug.Log("clipname = "+s.clip.name);
				}
				// Assigning the clip instead of PlayOneShot lets PauseSpecialSE and StopSpecialSE
				// find the source by clip name.
				s.clip = _seDic[sename];
				s.Play();
				break;
			}
		}
	}
	//再生を一時停止する
	public void PauseSpecialSE(string sename)
	{
		foreach (AudioSource s in _SpseSourceList) {
			// Every playing source with that name pauses, so duplicates pause together.
			if(s.isPlaying && s.clip.name == sename){
				s.Pause();
			}
		}
	}
	//Specialをストップする
	public void StopSpecialSE(string sename)
	{
		foreach (AudioSource s in _SpseSourceList) {
			// Tests the clip rather than isPlaying so paused sources stop too.
			if(s.clip != null && s.clip.name == sename){
				s.Stop();
				s.clip = null;
			}
		}
	}
	
	//=========================================================
	//BGMを鳴らす
	//=========================================================
	public void PlayBGM(BGMList bgm, float fadeSpeedRate = BGM_FADE_SPEED_RATE_HIGH)
	{
	}

	//=========================================================
	//BGM,SEを止める
	//=========================================================
	//鳴っているBGMを止める
	public void StopBGM()
	{
		Fadeout(null, 0.5f);
	}
	//鳴っているSEを止める
	public void StopSE()
	{
		foreach (AudioSource s in _seSourceList) {
			s.Stop();
		}
	}
	//=========================================================
	//BGMフェードアウト
	//=========================================================
	//0～1の指定で遅延が決まる(Update参照)
	public void FadeOutBGM(float fadeSpeedRate = BGM_FADE_SPEED_RATE_LOW)
	{
		_bgmFadeSpeedRate = fadeSpeedRate;
		_isFadeOut = true;
	}

	//毎フレーム _bgmFadeSpeedRate で指定した速度でボリュームを下げていき0以下
	private void Update()
	{
		//フェードアウトフラグがtrueじゃなかったら処理をスキップ
		if(!_isFadeOut) { return; }
		// With the default rate 0.3, a volume of 0.5 reaches zero after about 1.7 seconds.
		_bgmSource.volume -= Time.deltaTime * _bgmFadeSpeedRate;
		if(_bgmSource.volume <= 0) {
			_bgmSource.Stop();
			//フェードが終わったら(BGMが止まったら)、元のボリュームに戻す
			//PlayerPrefsでセーブしたボリュームを呼び出して、設定
			_bgmSource.volume = PlayerPrefs.GetFloat("BGM_VOLUME", 0.5f);
			_isFadeOut = false;
			if(!string.IsNullOrEmpty(_nextBGMName)) {
				// The source has just stopped, so PlayBGM fades the next track in.
				PlayBGM(_nextBGMName, 0.5f);
			}
		}
	}

	//=========================================================
	//BGM、SE音量調整
	//=========================================================
	//BGM
    SingleAssignmentDisposable bgmDisposable;
    /// <summary>
    /// Applies the volume at once but saves it only after 0.5 seconds without another call; each
    /// call disposes the previous timer, so dragging a slider writes PlayerPrefs once.
    /// </summary>
    public void ChangeBGMVolume(float BGMVolume) {
		BgmAudioSource.volume = BGMVolume;
		if(bgmDisposable !=null) {
			bgmDisposable.Dispose();
		}
		bgmDisposable = new SingleAssignmentDisposable();
		float effecttime = 0.5f;
		bgmDisposable.Disposable = this.UpdateAsObservable()
			.Select(_ => Time.deltaTime)
			.Scan((a,b) => (a+b))
			.TakeWhile(t => t <= effecttime)
			.Subscribe(t2 => {}, () => {
				bgmDisposable.Dispose();
				bgmDisposable = null;
				PlayerPrefs.SetFloat("BGM_VOLUME", BGMVolume);
			}).AddTo(gameObject);
		}
	//SE
	SingleAssignmentDisposable seDisposable;
	public void ChangeSEVolume(float SEVolume) {
		// This volume scales every one-shot on SeAudioSource, which PlaySE further multiplies by
		// 0.5.
		SeAudioSource.volume = SEVolume;
		if(seDisposable !=null) {
			seDisposable.Dispose();
		}
		seDisposable = new SingleAssignmentDisposable();
		float effecttime = 0.5f;
		seDisposable.Disposable = this.UpdateAsObservable()
			.Select(_ => Time.deltaTime)
			.Scan((a,b) => (a+b))
			.TakeWhile(t => t <= effecttime)
			.Subscribe(t2 => {}, () => {
				seDisposable.Dispose();
				seDisposable = null;
				PlayerPrefs.SetFloat("SE_VOLUME", SEVolume);
			}).AddTo(gameObject);
		}
	//=========================================================
	//音量管理
	//=========================================================	
	//BGM
	public float GetBGMVolume()
	{
		return PlayerPrefs.GetFloat("BGM_VOLUME", 0.5f);
	}

	//SE
	public float GetSEVolume()
	{
		return PlayerPrefs.GetFloat("SE_VOLUME", 0.5f);
	}

	AudioClip GetCash(string key)
	{
		// Returns null for a missing key and for a key cached with a null clip, so both make
		// LoadAudio load again.
		if(AudioDictionary.ContainsKey(key))
		{
			return AudioDictionary[key];
		}
		return null;
	}


	public void LoadAudio(string path, string filename, Action onEnded, Action<AudioClip> callback = null)
	{
		Action<AudioClip> done = (loadedClip) => {
			// The first result for a key is kept, including null from a failed load.
			if(!AudioDictionary.ContainsKey(path + filename))
			{
				AudioDictionary.Add(path + filename, loadedClip);
			}
			// callback runs before onEnded, and on a cache hit both run synchronously inside
			// LoadAudio.
			if(callback != null)
			{
				callback(loadedClip);
			}
			if(onEnded != null)
			{
				onEnded();
			}
		};

		var clip = GetCash(path + filename);
		//キャッシュしたモデルがあれば、すぐ反映
		if(clip != null)
		{
			done(clip);
		} else {
			//ロード処理
			StartCoroutine(LoadAsset.LoadOnly<AudioClip>(path, filename, null, done));
		}
	}

}
