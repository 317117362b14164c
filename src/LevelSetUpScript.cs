/*
 * Configures the enemy waves for the chosen level before play begins. Awake reads the chosen level
 * and the furthest level reached from PlayerPrefs, and flags a replay when the chosen level is
 * behind the furthest one. It then writes that level's wave values into the scene's
 * EnemiesWaveScript and sets the title text. Running in Awake puts these values in place before
 * any Start method runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSetUpScript : MonoBehaviour {

	internal int CurLevel;
	public Text GameTitle;
	private EnemiesWaveScript WaveScript;

	void Awake(){
		// PlayerPrefs.GetInt returns 0 for a missing key, so with no saved level the survival
		// setup in case 0 loads.
		CurLevel = PlayerPrefs.GetInt ("CurLevel");
		int LatestLevel = PlayerPrefs.GetInt ("LatestLevel");


		// The scene must contain an EnemiesWaveScript, since every path below writes to it.
		WaveScript = FindObjectOfType<EnemiesWaveScript> ();


		// Any level below the latest one reached counts as a repeat.
		if(LatestLevel > CurLevel){
			WaveScript.RepeatedLevel = true;
		}

		// Each case sets only the SpawnRate entries it lists, and the rest keep the values
		// EnemiesWaveScript already holds. A level outside 0 to 7 changes nothing, not even the
		// title.
		switch (CurLevel) {
			case 0:
				WaveScript.SpawnRate[0] = 1;
				WaveScript.SpawnRate[1] = 4;
				WaveScript.SpawnRate[2] = 8;
				WaveScript.SpawnRate[3] = 15;
				WaveScript.SpawnRate[4] = 15;
				WaveScript.SpawnRate[5] = 2;
				WaveScript.WaveSpawnNumber = 5;
				WaveScript.IncrementalEachWave = 4;
				WaveScript.NumberOfWaves = 1000;
				// Level 0 is the only case that sets SurvivalMode.
				WaveScript.SurvivalMode = true;
				GameTitle.text = "Survival Mode";
				break;
			case 1:
				WaveScript.SpawnRate[4] = 3;
				WaveScript.SpawnRate[3] = 1;
				WaveScript.WaveSpawnNumber = 15;
				WaveScript.IncrementalEachWave = 0;
				WaveScript.NumberOfWaves = 1;
			GameTitle.text = "Campaign: Suppressive Fire";
				break;
			case 2:
				WaveScript.SpawnRate[1] = 1;
				WaveScript.SpawnRate[3] = 10;
				WaveScript.WaveSpawnNumber = 15;
				WaveScript.IncrementalEachWave = 0;
				WaveScript.NumberOfWaves = 2;
			GameTitle.text = "Campaign: Gun Fight";
				break;
			case 3:
				WaveScript.SpawnRate[1] = 3;
				WaveScript.SpawnRate[3] = 10;
				WaveScript.SpawnRate[5] = 1;
				WaveScript.WaveSpawnNumber = 15;
				WaveScript.IncrementalEachWave = 5;
				WaveScript.NumberOfWaves = 3;
			GameTitle.text = "Campaign: Gun Fight 2";
				break;
			case 4:
				WaveScript.SpawnRate[4] = 4;
				WaveScript.SpawnRate[3] = 4;
				WaveScript.SpawnRate[2] = 4;
				WaveScript.WaveSpawnNumber = 15;
				WaveScript.IncrementalEachWave = 5;
				WaveScript.NumberOfWaves = 3;
			GameTitle.text = "Campaign: Suppressive Fire 2";
				break;
			case 5:
				WaveScript.SpawnRate[1] = 3;
				WaveScript.SpawnRate[3] = 10;
				WaveScript.SpawnRate[2] = 6;
				WaveScript.SpawnRate[5] = 1;
				WaveScript.WaveSpawnNumber = 15;
				WaveScript.IncrementalEachWave = 5;
				WaveScript.NumberOfWaves = 3;
			GameTitle.text = "Campaign: Ground Battlefield";
				break;
			case 6:
				WaveScript.SpawnRate[0] = 1;
				WaveScript.SpawnRate[1] = 4;
				WaveScript.SpawnRate[3] = 8;
				WaveScript.SpawnRate[4] = 10;
				WaveScript.SpawnRate[2] = 6;
				WaveScript.WaveSpawnNumber = 15;
				WaveScript.IncrementalEachWave = 5;
				WaveScript.NumberOfWaves = 3;
			GameTitle.text = "Campaign: Air Support";
				break;
			case 7:
				WaveScript.SpawnRate[0] = 1;
				WaveScript.SpawnRate[1] = 3;
				WaveScript.SpawnRate[2] = 3;
				WaveScript.SpawnRate[3] = 9;
				WaveScript.SpawnRate[4] = 11;
				WaveScript.SpawnRate[5] = 2;
				WaveScript.WaveSpawnNumber = 15;
				WaveScript.IncrementalEachWave = 5;
				WaveScript.NumberOfWaves = 4;
			GameTitle.text = "Campaign: Season 1";
				break;
		}


	}


}
