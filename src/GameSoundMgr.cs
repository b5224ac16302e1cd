/*
 * Plays background music and overlapping sound effects from Unity Resources. Awake adds a looping
 * music AudioSource and an effects AudioSource, reads a JSON list of sound entries and indexes it
 * by name. Clips are then loaded by name on first use and cached. Playback obeys the music and
 * sound switches held by GameDataMgr, and the static Instance is set only at the end of Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class GameSoundMgr : MonoBehaviour {
	private AudioSource _backMusicSource;
	private AudioSource _SoundSource;

	public Dictionary<string,AudioClip> mDicAudioClip=new  Dictionary<string, AudioClip>();
	public Dictionary<string,cSoundInfo> mDicSoundPath=new  Dictionary<string, cSoundInfo>();

	private static GameSoundMgr mInstance;
	public cJsonSound mSoundSetting;

	[Serializable]
	public class cSoundInfo{
		public string name;
		public string path;
		public float volume;
	}

	[Serializable]
	public class cJsonSound{
		public List<cSoundInfo> soundlist;
	}

	public cJsonSound ReadSoundJson(string path){
		TextAsset textdatasettingpath = Resources.Load(path) as TextAsset;
		return JsonUtility.FromJson<cJsonSound> (textdatasettingpath.text);
	}

	/// <summary>
	///把列表转为映射方便管理．
	/// </summary>
	public void list2Dic(){
		if (mSoundSetting.soundlist == null) {
			return;
		}

		foreach (cSoundInfo sound in mSoundSetting.soundlist) {
			// Dictionary.Add throws when two entries share a name, so every name in the JSON must
			// be unique.
			mDicSoundPath.Add (sound.name,sound);
		}
	}
	public static GameSoundMgr Instance{get{return mInstance;}}

	protected virtual void Awake () 
	{
		_backMusicSource = gameObject.AddComponent<AudioSource>();
		_backMusicSource.loop = true;
		_SoundSource = gameObject.AddComponent<AudioSource> ();
		// The path is relative to a Resources folder and has no file extension, as Resources.Load
		// expects.
		mSoundSetting =ReadSoundJson("dataSetting/soundSetting");
		list2Dic ();
		GameDataMgr.Instance.Init ();
		mInstance = this;
	}

	void Start()
	{
		//player bgm
		setBgMusic(GameDataMgr.Instance.mIsGameBGMOpen);
	}

	//如果之前没有加载过就自动加载,如果在外部建立AudioClip对象，播放完了不能释放．导致内存不足．
	AudioClip getAudioClip(string filePath){

		// Keys are sound names from the JSON, not file paths; each clip is loaded once and
		// afterwards served from this cache.
		if(mDicAudioClip.ContainsKey(filePath)){
			return mDicAudioClip[filePath];
		}

		if (!mDicSoundPath.ContainsKey (filePath)) {
			return null;
		}

		AudioClip bgmClip=  Resources.Load (mDicSoundPath[filePath].path) as AudioClip;

		if (bgmClip) {
			mDicAudioClip.Add(filePath,bgmClip);
			return bgmClip;
		}
		return null;
	}

	float getAudioVolume(string filePath){
		if (!mDicSoundPath.ContainsKey (filePath)) {
			// A name with no JSON entry plays at full volume.
			return 1;
		}
		return mDicSoundPath[filePath].volume;
	}
	public void PlayBgMusic(string musicPath)
	{
		if (!GameDataMgr.Instance.mIsGameBGMOpen) {
			return;
		}

		AudioClip bgmClip = getAudioClip (musicPath);

		if (bgmClip == null) {
			return;
		}
		_backMusicSource.clip = bgmClip;
		_backMusicSource.volume=getAudioVolume (musicPath);
		_backMusicSource.Play();
	}


	/// <summary>
	/// 设置背景音乐。
	/// </summary>
	/// <param name="isOn">If set to <c>true</c> is see.</param>
	public void setBgMusic(bool isOn){

		// While no clip has been assigned, the fixed name bgmGroundMusic is tried; PlayBgMusic
		// returns early when music is switched off, so isOn is not checked on this path.
		if (_backMusicSource.clip == null) {
			PlayBgMusic ("bgmGroundMusic");
			return;
		}
		if (isOn) {
			_backMusicSource.UnPause();
		}  else {
			if (_backMusicSource.isPlaying) {
				_backMusicSource.Pause ();
			}
		}
	}


	public void  PlaySound(string soundPath){
		if (!GameDataMgr.Instance.mIsGameSoundOpen) {
			return;
		}
		//尝试加载语音
		AudioClip  clip = getAudioClip(soundPath);

		if (clip == null) {
			return;
		}
		float  clipvolume = getAudioVolume (soundPath);
		// PlayOneShot lets effects overlap on the one source, each scaled by its entry's volume.
		_SoundSource.PlayOneShot(clip,clipvolume); 
	}

}
