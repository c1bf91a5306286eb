/*
 * Maps slider values onto the exposed volume parameters of one audio mixer, forcing low music and
 * master levels down to silence.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class MixLevels : MonoBehaviour {
	public AudioMixer masterMixer;

	public void SetSfxLvl (float sfxLvl){
		masterMixer.SetFloat ("SfxVol", sfxLvl);
	}

	public void SetMusicLvl (float musicLvl){
		masterMixer.SetFloat ("MusicVol", musicLvl);
		// Values at or below -40 dB are set to -80 dB, which silences the group; for example, a
		// slider at -45 ends at -80.
		if (musicLvl <= -40.0f) {
			masterMixer.SetFloat ("MusicVol", -80.0f);
			return;		
		}
	}

	public void SetAmbianceLvl (float ambianceLvl){
		masterMixer.SetFloat ("AmbianceVol", ambianceLvl);
	}

	public void SetGUILvl (float guiLvl){
		masterMixer.SetFloat ("GUIVol", guiLvl);
	}

	public void SetMasterSoundLvl (float masterLvl){
		masterMixer.SetFloat("MasterVol",masterLvl);
		if(masterLvl <= -40.0f){
			masterMixer.SetFloat("MasterVol", -80.0f);
			return;
		}
	}

	public void SetMasterSoundToZero(){
		masterMixer.SetFloat ("MasterVol", -80.0f);
	}

	public void SetMasterSoundToOne(){
		masterMixer.SetFloat ("MasterVol", 0.0f);
	}
}
