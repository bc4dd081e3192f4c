/*
 * Cycles a stored three-level sound setting, derives effect and music mute flags from it, applies
 * the music flag to the "Music" object's AudioSource, and plays one-shot clips unless effects are
 * muted. Configure runs at Start and after each Toggle.
 */
using UnityEngine;

public class GameAudio : MonoBehaviour {
	
	public enum Sfx {
		SFX_NONE,
		SFX_OK,
		SFX_ERROR,
		SFX_WIN,
		SFX_LOSE,
		SFX_WORD_WIND,
		SFX_APPLAUSE
	}
	
	public AudioClip sfxOk;
	public AudioClip sfxError;
	public AudioClip sfxWin;
	public AudioClip sfxLose;
	public AudioClip sfxWordWind;
	public AudioClip sfxApplause;
	
	public int audioState;
	public bool audioMute;
	public bool musicMute;
	
	public void Toggle(){
		// Steps 0→1→2→0, so state 2 wraps to 0 and unmutes everything.
		audioState = (audioState + 1) % 3;
		PlayerPrefs.SetInt("audio", audioState);
		Configure();
	}
	
	public void Configure(){
		
		// With nothing saved, the default 2 mutes both; stored values outside 0–2 keep the
		// previous flags.
		audioState = PlayerPrefs.GetInt("audio", 2);
		
		if (audioState == 0){
			audioMute = false;
			musicMute = false;
		}
		else if (audioState == 1){
			audioMute = false;
			musicMute = true;
		}
		else if (audioState == 2){
			audioMute = true;
			musicMute = true;
		}
		
		GameObject.Find("Music").GetComponent<AudioSource>().mute = musicMute;
		
		Debug.Log(audioMute + "\\" + musicMute);
		
	}
	
	
	public void Play(Sfx _sfx){
		if (audioMute)
			return;
		
		// SFX_NONE matches no case and plays nothing.
		switch (_sfx){
		case Sfx.SFX_OK:
			audio.PlayOneShot(sfxOk);
			break;
		case Sfx.SFX_ERROR:
			audio.PlayOneShot(sfxError);
			break;
		case Sfx.SFX_WIN:
			audio.PlayOneShot(sfxWin);
			break;
		case Sfx.SFX_LOSE:
			audio.PlayOneShot(sfxLose);
			break;
		case Sfx.SFX_WORD_WIND:
			audio.PlayOneShot(sfxWordWind);
			break;
		case Sfx.SFX_APPLAUSE:
			audio.PlayOneShot(sfxApplause);
			break;
		}
	}
	
	// Use this for initialization
	void Start () {
		Configure();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
