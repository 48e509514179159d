/*
 * Plays all game audio through three AudioSources: one for background music, one for sound effects
 * and menu clicks, and a second effect source that also carries voice lines. Title music is loaded
 * into a cache at start and looked up by name. Scene music and scene effects are cached per scene
 * in call order and referenced by index. Other components queue music changes and effect plays
 * through the Next/Before setters, and Update drains those queues, running one music change at a
 * time through a fade-out coroutine. The master volumes scale every fade, and Update mutes all
 * three sources while the GameMaster sound switch is off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

//音源をつかさどるクラス東方エフェクト発生マネージャー（＾～＾）
public class AudioManeger : MonoBehaviour {
	public AudioSource audioSourceBGM;
	public AudioSource audioSourceSE;
	public AudioSource audioSourceSE2;
	public float BGM_MasterVolume;
	public float SE_MasterVolume;
	private struct VoiceData
	{
		public string name;
		public AudioClip voice;
		public VoiceData(string name, AudioClip voice) 
		{ 
			this.name = name;
			this.voice = voice;
		} 
	}
	private struct BackGroundMusicData
	{
		public string name;
		public AudioClip backGroundMusic;
		public BackGroundMusicData(string name, AudioClip backGroundMusic) 
		{ 
			this.name = name;
			this.backGroundMusic = backGroundMusic;
		} 
	}
	private struct BackGroundMusicWork
	{
		public int num;
		public float transTime;
		public BackGroundMusicWork(int num, float transTime) 
		{ 
			this.num = num;
			this.transTime = transTime;
		} 
	}
	private struct SoundEffectData
	{
		public string name;
		public AudioClip soundEffect;
		public SoundEffectData(string name, AudioClip soundEffect) 
		{ 
			this.name = name;
			this.soundEffect = soundEffect;
		} 
	}
	public int nowDrawBack;
	bool backMusicFadeFlag;
	bool soundOffFlag;
	public int nowPlaySE;
	public GameMaster gameMasterObj;
	ResourceRequest resReq;
	public UnityEngine.Audio.AudioMixer mixer;
	AudioClip workAudio;

	public AudioClip[] buttonClisckSE = new AudioClip[5];//音楽を格納するための配列を大きく数を指定して取得してる。

	/// <summary>
	/// Position in this array is the cache slot: BgmCashGet compares names here and returns
	/// bgmCashArray at the same index, so this list and bgmCashArray (21 slots) must keep the same
	/// length and order.
	/// </summary>
	private string[] allBGMName = {"BGMSummerSky","BGMaozorakuukou","BGMberanda","BGMBreak time",
		"BGMcasual_05_loop","BGMfireworks_festival2","BGMfireworks2","BGMHawaiian's Dream",
		"BGMHeart warming town","BGMkumowasurenonatsu","BGMlovesickness","BGMmuon_10sec",
		"BGMnobinobisanpo","BGMO・KA・SHI Time","BGMRainy day","BGMRestTime",
		"BGMsport_03_loop","BGMYouth(GT−K)","BGM_summer_streets4","SE_Japanese_festival2",
		"BGMconcert_hubbub2cut"};

	private AudioClip[] bgmCashArray = new AudioClip[21];
	/// <summary>
	/// Voice clips are loaded from the VoiceData resource folder under these names, and VoicePlay
	/// matches against them by file name without extension.
	/// </summary>
	private string[] allVoiceName = {"misuzu000","misuzu005","misuzu008","misuzu009","misuzu012","misuzu015",
		"misuzu016","misuzu018","misuzu018_02","misuzu020","misuzu031","misuzu031N","misuzu032","misuzu032N",
		"misuzu033","misuzu033N","misuzu034","misuzu034N","misuzu037","misuzu037N","misuzu052","misuzu053",
		"misuzu071","misuzu073","misuzu104","misuzu107","misuzu108","misuzu110","misuzu111","misuzuTrueEND",
		"teru005_02","teru008_02","teru009_02","teru011","teru023","teru025","teru026","teru031","teru040",
		"teru041","teru043","teru044","teru090","teru092","teru095","teruTrueEND","teru024"};

	private List<VoiceData> voiceBuffer = new List<VoiceData>();

	private List<BackGroundMusicData> sceneBackGroundMusic = new List<BackGroundMusicData>();
	/// <summary>
	/// Pending music changes, each holding an index into sceneBackGroundMusic and a fade-out time;
	/// Update takes them one at a time in order.
	/// </summary>
	private List<BackGroundMusicWork> backGroundMusicArray = new List<BackGroundMusicWork>();
	private List<SoundEffectData> sceneSoundEffect = new List<SoundEffectData>();
	/// <summary>
	/// Indices into sceneSoundEffect waiting to be played; Update plays and removes at most one per
	/// frame.
	/// </summary>
	private List<int> soundEffectArray = new List<int>();

	void Start(){
		audioSourceBGM.volume = BGM_MasterVolume;
		audioSourceSE.volume = SE_MasterVolume;
		audioSourceSE2.volume = SE_MasterVolume;
		// Slot 0 is loaded synchronously first because BgmCashGet falls back to it; the
		// asynchronous load below fills the slots over later frames and reloads slot 0 as well.
		bgmCashArray[0] = Resources.Load("BGMSummerSky") as AudioClip;
		BgmDataAllLoad();
		VoiceDataLoad();
	}
	//Resourcesにある音楽をすべて取ってくるキラ☆(他のスクリプトから呼び出せないように、プライベートにしておこう
	private void BgmDataAllLoad(){
		StartCoroutine(BGMLoadAll());
	}
	IEnumerator BGMLoadStart(){
		yield return StartCoroutine(BGMLoadAll());
	}
	IEnumerator BGMLoadAll(){
		for (int i = 0; i < allBGMName.Length; i++){
			// Each request is awaited before the next starts, so slots fill strictly in order and
			// stay null until their own request completes.
			resReq = Resources.LoadAsync<AudioClip>(allBGMName[i]);
			while (resReq.isDone == false){
				yield return 0;
			}
			bgmCashArray[i] = resReq.asset as AudioClip;
		}
	}
	private AudioClip BgmCashGet(string name){
		// Fallback when no name matches. The loop has no break, so a name listed twice would
		// return its last slot, and a matched slot that is still loading returns null.
		AudioClip audio = bgmCashArray[0];//とりあえず保険として0番目を固定で登録しておこう・・・
		//				nameで指定したクリップが含まれているか探す、ログに出された音楽名はここで参照するキラ☆
		for (int i = 0; i < bgmCashArray.Length; i++){
			if(allBGMName[i] == name){
				audio = bgmCashArray[i];
			}
		}
		return audio;
	}
	//VoiceDataと言う名前のフォルダー内の全部のファイルを読み込むファイルだキラ☆(他のスクリプトから呼び出せないように、プライベートにしておこう
	private void VoiceDataLoad(){
		int num = allVoiceName.Length;
		for(int n = 0; n < num; n++){
			AudioClip audio = Resources.Load("VoiceData/" + allVoiceName[n]) as AudioClip;
			VoiceData workVoice = new VoiceData(allVoiceName[n], audio);
			voiceBuffer.Add(workVoice);
		}
	}

	public void VoicePlay(string playVoice)
	{
		int n = voiceBuffer.Count;
		AudioClip audio;
		// Strips any folder and extension, so VoiceData/misuzu000.ogg finds the clip stored as
		// misuzu000; an unknown name plays nothing and leaves SE2 as it was.
		string keyName = Path.GetFileNameWithoutExtension(playVoice);
		for (int i = 0; i < n; i++)
		{
			if (voiceBuffer[i].name == keyName)
			{
				audio = voiceBuffer[i].voice;
				audioSourceSE2.clip = audio;
				audioSourceSE2.Play();

				break;
			}
		}
	}
	public void VoiceStop(){
			audioSourceSE2.Stop();
	}

	//音楽再生チェック用キラ☆
	void Update () {
		//バックグラウンドのフェードインチェック（切り替わって何秒FADEさせるか）
		if (!backMusicFadeFlag && backGroundMusicArray.Count != 0){
			backMusicFadeFlag = true;

			StartCoroutine(BgmChangePlay(backGroundMusicArray[0].transTime));
		}
		//SEのチェック
		if(soundEffectArray.Count != 0){
			// Assigning the clip replaces whatever audioSourceSE was playing, including a menu
			// click, so effects queued on consecutive frames cut each other off.
			audioSourceSE.clip = sceneSoundEffect[soundEffectArray[0]].soundEffect;
			audioSourceSE.Play();
			soundEffectArray.RemoveAt(0);
		}
		// OFFゲームマスタから音を出すか出さないか聞いて鳴らなくする
		if (gameMasterObj.GetComponent<GameMaster> ().soundCondition == false) {
			audioSourceBGM.volume = 0;
			audioSourceSE.volume = 0;
			audioSourceSE2.volume = 0;
			soundOffFlag = true;
		}
		// ONゲームマスタから音を出すか出さないか聞いて鳴る（OFFから戻ったときにマスター音量へ戻す）
		else if (soundOffFlag) {
			soundOffFlag = false;
			audioSourceBGM.volume = BGM_MasterVolume;
			audioSourceSE.volume   = SE_MasterVolume;
			audioSourceSE2.volume  = SE_MasterVolume;
		}
	}
	public void BGM_MasterVolumeSET(float volume){
		BGM_MasterVolume = volume;
		audioSourceBGM.volume = BGM_MasterVolume;
	}
	public void SE_MasterVolumeSET(float volume){
		SE_MasterVolume = volume;
		audioSourceSE.volume = SE_MasterVolume;
		audioSourceSE2.volume = SE_MasterVolume;
	}
	//SE初期化
	public void SoundEffectSceneInit(){
		// Resets the cursor so the next SoundEffectNextSet queues index 0, the first clip cached
		// after this call.
		nowPlaySE = 0;
		sceneSoundEffect.Clear();
	}
	//メッセージ変わるたびに呼ばれるSEをセット
	public void SoundEffectCash(string name){
		// Each call appends, so a clip's index equals the number of SoundEffectCash calls since
		// SoundEffectSceneInit.
		AudioClip audio = Resources.Load(name) as AudioClip;
		SoundEffectData workSE = new SoundEffectData(name, audio);
		sceneSoundEffect.Add(workSE);
	}
	//SEを進めたことをセットする
	public void SoundEffectNextSet(){
		// Queues the current cursor and then advances it: with three cached effects, three calls
		// play indices 0, 1 and 2 in turn.
		soundEffectArray.Add(nowPlaySE);
		nowPlaySE++;
	}
	//SEを進めたことをもとに戻すようにセット
	public void SoundEffectBeforeSet(){
		// Only steps the cursor back without playing, so the following SoundEffectNextSet replays
		// that effect.
		nowPlaySE--;
	}

	//バックグラウンドInitMUSIC
	public void BackGroundMusicSceneInit(string backGroundMusicName){
		nowDrawBack = 0;
		sceneBackGroundMusic.Clear();
		//前のシーンの入れ替え待ちは新しいシーンの曲を指さないので捨てる
		backGroundMusicArray.Clear();
		// The scene's first track becomes index 0, matching nowDrawBack after the reset.
		BackGroundMusicCash(backGroundMusicName);
	}
	//メッセージ変わるたびに呼ばれるバックグラウンドの曲をセット
	public void BackGroundMusicCash(string name){
		AudioClip audio = Resources.Load(name) as AudioClip;
		BackGroundMusicData work = new BackGroundMusicData(name, audio);
		sceneBackGroundMusic.Add(work);

	}
	//バックグラウンドを変更したことをセットする
	public void BackGroundMusicNextSet(float ttime){
		// Example: after BackGroundMusicSceneInit(A) and BackGroundMusicCash(B), this raises
		// nowDrawBack to 1 and queues (1, ttime), so Update fades out over ttime and then plays B;
		// BackGroundMusicBeforeSet then queues index 0 and returns to A. nowDrawBack must stay
		// within the cached tracks because BgmChangePlay uses it directly as an index.
		this.nowDrawBack++;
		BackGroundMusicWorkAdd(this.nowDrawBack, ttime);
	}
	//バックグラウンドを変更したことをもとに戻すようにセット
	public void BackGroundMusicBeforeSet(float ttime){
		this.nowDrawBack--;
		BackGroundMusicWorkAdd(this.nowDrawBack, ttime);
	}
	//作業MUSICリスト追加
	private void BackGroundMusicWorkAdd(int num, float time){
		BackGroundMusicWork work = new BackGroundMusicWork(num, time);
		backGroundMusicArray.Add(work);
	}

	//バックグラウンドMUSICの入れ替え
	IEnumerator BgmChangePlay(float interval){
		// The fade-out finishes before the new clip is assigned, and the new track then starts at
		// full master volume with no fade-in.
		yield return StartCoroutine(BGMfadeOutRTN(interval));
		//フェード中にシーンが変わって入れ替えが捨てられていたら鳴らさない
		if (backGroundMusicArray.Count != 0){
			audioSourceBGM.clip = sceneBackGroundMusic[backGroundMusicArray[0].num].backGroundMusic;
			audioSourceBGM.volume = BGM_MasterVolume;
			audioSourceBGM.Play();
			backGroundMusicArray.RemoveAt(0);
		}
		// Cleared even when nothing was played, so Update can start the next queued change on a
		// later frame.
		backMusicFadeFlag = false;
	}
	//ここから引数を選択して再生できるようにする
	public void AudioDataLoad(string name, int audioNo){
		AudioClip audio = BgmCashGet(name);
		// audioNo picks the source. 0 fades the music out and back in through BgmInitPlay. 1 and 2
		// play at once on the effect sources. 3 starts the music immediately with a 0.5 second
		// fade-in. Any other number does nothing.
		switch(audioNo){
			case 0:

				// Kept in a field because BgmInitPlay reads it only after its fade-out, so a
				// second case-0 call during that half second changes which clip gets played.
				workAudio = audio;

				StartCoroutine(BgmInitPlay(0.5f));
				break;
			case 1:
				audioSourceSE.clip = audio;
				audioSourceSE.Play();
				break;
			case 2:
				audioSourceSE2.clip = audio;
				audioSourceSE2.Play();
				break;
			case 3:
				audioSourceBGM.clip = audio;
				audioSourceBGM.Play();
				BGM_FadeIn(0.5f);
				break;
		}
	}

	public void MenuSelectSE(){
		// Each MenuSelectSE variant plays one fixed slot of buttonClisckSE (0 to 4) on
		// audioSourceSE, interrupting any scene effect on that source.
		audioSourceSE.clip = buttonClisckSE [0];
		audioSourceSE.Play ();
	}
	public void MenuSelectSE2(){
		audioSourceSE.clip = buttonClisckSE [1];
		audioSourceSE.Play ();
	}
	public void MenuSelectSE3(){
		audioSourceSE.clip = buttonClisckSE [2];
		audioSourceSE.Play ();
	}
	public void MenuSelectSE4(){
		audioSourceSE.clip = buttonClisckSE [3];
		audioSourceSE.Play ();
	}
	public void MenuSelectSE5(){
		audioSourceSE.clip = buttonClisckSE [4];
		audioSourceSE.Play ();
	}
	//BGM/SE初期化
	IEnumerator BgmInitPlay(float interval){
		yield return StartCoroutine(BGMfadeOutRTN(interval));
		audioSourceBGM.clip = workAudio;
		audioSourceBGM.Play();
		BGM_FadeIn(interval);
	}
//2017/2/5追加
	//Bgmをとめます時間指定あり
	public void BGMstop(float tm){ 
		StartCoroutine(BGMstopTime(tm));
	}
	IEnumerator BGMstopTime(float time){
		yield return new WaitForSeconds(time);
		// Pause rather than Stop keeps the playback position.
		audioSourceBGM.Pause();
	}
//2017/2/6追加
	//Seの音量を戻します時間指定あり
	public void SEplayTime(float tm){ 
		StartCoroutine(SEplayRtn(tm));
	}
	IEnumerator SEplayRtn(float time){
		yield return new WaitForSeconds(time);
		// Undoes the zero volume that SE_FadeOut leaves behind, after the given delay.
		audioSourceSE.volume = SE_MasterVolume;
	}

	//BGMとめます（歌だけ）
	public void BGMperfectStop(){ 
		audioSourceBGM.Stop();
	}
//2017/2/6追加
	//Bgmスタートさせます
	public void BGMstart(){ 
		audioSourceBGM.Play();
	}
	//音源などのフェードイン、フェードアウトが必要な場合はこのスクリプトにコルーチンで入れておいてね☆
	//SEストップ
	public void SEstop(){ 
		audioSourceSE.Stop();
		audioSourceSE2.Stop();
	}
	//BGMをフェードアウト
	public void BGM_FadeOut(float fade){ 
		// Started by name, so StopCoroutine with the same string can end it; the other fade
		// starters work the same way.
		StartCoroutine("BGMfadeOutRTN",fade);
	}
	IEnumerator BGMfadeOutRTN(float interval ){
		float time = 0;
		while(time <= interval){
			// Volume falls from master to zero over interval seconds of frame time: with interval
			// 0.5 and master 0.8, at 0.25 s the volume is 0.5 * 0.8 = 0.4.
			audioSourceBGM.volume =  Mathf.Lerp(1f, 0f, time / interval) * BGM_MasterVolume;
			time += Time.deltaTime;
			yield return 0;
		}
		// Time grows in frame steps, so the last loop pass can stop short of zero and the end
		// value is set explicitly.
		audioSourceBGM.volume = 0;
	}
	//BGMをフェードイン
	public void BGM_FadeIn(float fade){ 
		StartCoroutine("BGMfadeInRTN",fade);
	}
	IEnumerator BGMfadeInRTN(float interval){
		float time = 0f;
		while(time <= interval){
			audioSourceBGM.volume =  Mathf.Lerp(0f, 1f, time / interval) * BGM_MasterVolume;
			time += Time.deltaTime;
			yield return 0;
		}
		// Set explicitly for the same reason, leaving the music at exactly the master level.
		audioSourceBGM.volume = BGM_MasterVolume;
	}
	//SEをフェードアウト
	public void SE_FadeOut(float fade){ 
		StartCoroutine("SEfadeOutRTN1",fade);
	}
	IEnumerator SEfadeOutRTN1(float interval){
		float time = 0;
		while(time <= interval){
			audioSourceSE.volume = Mathf.Lerp(1f, 0f, time / interval) * SE_MasterVolume;
			time += Time.deltaTime;
			yield return 0;
		}
		audioSourceSE.volume = 0;
	}
	//SEをフェードイン
	public void SE_FadeIn(float fade){ 
		StartCoroutine("SEfadeInRTN1",fade);
	}
	IEnumerator SEfadeInRTN1(float interval){
		float time = 0f;
		while(time <= interval){
			audioSourceSE.volume =  Mathf.Lerp(0f, 1f, time / interval) * SE_MasterVolume;
			time += Time.deltaTime;
			yield return 0;
		}
		audioSourceSE.volume = SE_MasterVolume;
	}
	//SE２をフェードアウト
	public void SE_FadeOut2(float fade){ 
		StartCoroutine("SEfadeOutRTN2",fade);
	}
	IEnumerator SEfadeOutRTN2(float interval){
		float time = 0;
		while(time <= interval){
			audioSourceSE2.volume = Mathf.Lerp(1f, 0f, time / interval) * SE_MasterVolume;
			time += Time.deltaTime;
			yield return 0;
		}
		audioSourceSE2.volume = 0;
	}
	//SE２をフェードイン
	public void SE_FadeIn2(float fade){ 
		StartCoroutine("SEfadeInRTN2",fade);
	}
	IEnumerator SEfadeInRTN2(float interval){
		float time = 0f;
		while(time <= interval){
			audioSourceSE2.volume =  Mathf.Lerp(0f, 1f, time / interval) * SE_MasterVolume;
			time += Time.deltaTime;
			yield return 0;
		}
		audioSourceSE2.volume = SE_MasterVolume;
	}
}
