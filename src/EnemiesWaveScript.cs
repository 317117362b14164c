/*
 * Runs a level's enemy waves as one coroutine started from Start, then ends the game with a win
 * when the last wave is cleared. Each wave shows its indicator, introduces newly unlocked enemy
 * types, and picks enemies by weighted rate. It spawns them at random points on one side, waits
 * until no enemy is left, then spawns an ally and waits for it to be destroyed. CurMoney,
 * RepeatedLevel and SurvivalMode are read here but set elsewhere; EnemyAIScript adds kill money to
 * CurMoney.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections;
using UnityEngine.UI;

public class EnemiesWaveScript : MonoBehaviour {

	public GameObject[] Enemies;
	public int[] SpawnRate;
	internal int[] Original;

	public int[] SpawnLevel;
	public GameObject[] NewEnemyAnimation;
	public GameObject NewEnemyAnimationHolder;
	public int WaveSpawnNumber;
	public int IncrementalEachWave;
	public int NumberOfWaves; 

	public float[] SpawnInterval;
	int TotalRate;

	public Transform[] SpawnPoints;
	//Whyyyy Negative Scaling
	public bool[] NegativeScaling;
	public float[] ZRange;

	public GameObject NewWaveIndicator;
	public GameObject AllyObj;

	internal int CurMoney;
	internal bool RepeatedLevel;
	internal bool SurvivalMode;
	public GameObject WonAnimationObj;
	public Text GameTitle;

	void Start () 
	{
		Debug.Log ("Called");
		// Original keeps the inspector rates because SpawnRate is overwritten every wave; without
		// this copy a rate zeroed for a locked type could never be restored.
		Original = new int[SpawnRate.Length];
		for (int i = 0; i < SpawnRate.Length; i++) {
			Original [i] = SpawnRate [i];
		}

		StartCoroutine (SpawnLoop ());
	}

	IEnumerator SpawnLoop()
	{
		for (int w = 0; w < NumberOfWaves; w++) {
			Debug.Log ("New wave incoming");
			if (NewWaveIndicator != null) {
				NewWaveIndicator.SetActive (true);
				yield return new WaitForSeconds (2f);
				NewWaveIndicator.SetActive (false);
			}

			// Each type whose SpawnLevel equals this wave index gets its intro animation for 3.8
			// s, never on the first wave; NewEnemyAnimation must be at least as long as
			// SpawnLevel.
			for (int k = 0; k < SpawnLevel.Length; k++) {
		
				if (w != 0 && SpawnLevel [k] == w) {
					NewEnemyAnimation [k].SetActive (true);
					NewEnemyAnimationHolder.SetActive (true);
					yield return new WaitForSeconds (3.8f);
					NewEnemyAnimationHolder.SetActive (false);
					NewEnemyAnimation [k].SetActive (false);
				}
			}

			// A type unlocks at wave index SpawnLevel: with SpawnLevel 2 its rate is 0 in waves 0
			// and 1 and its original value from wave 2 on.
			for (int z = 0; z < SpawnRate.Length; z++) {
				if (w >= SpawnLevel [z]) {
					SpawnRate [z] = Original [z];
				} else {
					SpawnRate [z] = 0;
				}
			}

			if (SurvivalMode) {
				GameTitle.text = "Survival Mode: Wave " + (w + 1);
			}

			TotalRate = 0;

			foreach (int k in SpawnRate) {
				TotalRate += k;
			}

			//Remove this line and unintend code if you want them to appear close together (2 side)
			int Side = Random.Range (0, 2);

			for (int i = 0; i < WaveSpawnNumber; i++) {
				// Weighted pick: with rates {3,0,2}, TotalRate is 5 and RanRate runs 1..5; 1..3
				// picks enemy 0 and 4..5 picks enemy 2. Zero-rate entries are skipped, and if
				// every rate is zero, enemy 0 is still chosen.
				int RanRate = Random.Range (1, TotalRate + 1);
				//Length of length good
				int CurRate = 0;
				int ChoseEnemy = 0;

				for (int k = 0; k < SpawnRate.Length; k++) {
					if (SpawnRate [k] != 0) {
						CurRate += SpawnRate [k];

						if (RanRate <= CurRate) {
							ChoseEnemy = k;
							break;
						}
					}
				}
				
				// Side 0 rerolls until it lands on a NegativeScaling point, Side 1 until it lands
				// on a normal one, so the points need at least one of each kind.
				int SpawnPosChoice = Random.Range (0, SpawnPoints.Length);
				if (Side == 0) {
					while (NegativeScaling [SpawnPosChoice] == false) {
						SpawnPosChoice = Random.Range (0, SpawnPoints.Length);
					}
				} else {
					while (NegativeScaling [SpawnPosChoice] == true) {
						SpawnPosChoice = Random.Range (0, SpawnPoints.Length);
					}

				}
				Vector3 SpawnPos = SpawnPoints [SpawnPosChoice].position;

				SpawnPos.z = Random.Range (ZRange[0], ZRange[1]);

				GameObject Instant = Instantiate (Enemies [ChoseEnemy], SpawnPos, Quaternion.identity);
				// Mirrored points flip x scale, and EnemyAIScript moves by the sign of that scale,
				// so these enemies walk the other way.
				if (NegativeScaling [SpawnPosChoice] == true) {
					Vector3 SettingScale = Instant.transform.localScale;
					SettingScale.x *= -1;
					Instant.transform.localScale = SettingScale;
				}

				// Spawning pauses while 8 or more Enemy-tagged objects exist, rechecking every 2
				// s.
				while (GameObject.FindGameObjectsWithTag ("Enemy").Length >= 8) {
					yield return new WaitForSeconds (2f);
				}

				// The integer Random.Range excludes its max, so only SpawnInterval[0] and [1] are
				// ever used.
				yield return new WaitForSeconds (SpawnInterval [Random.Range (0, 2)]);
			}

			while (GameObject.FindGameObjectWithTag ("Enemy") != null) {
				yield return 0;
			}

			// Between waves but not after the last one, the next wave starts only once the ally
			// has been destroyed.
			if (w != NumberOfWaves-1) {
				int AllySpawnPos = Random.Range (0, SpawnPoints.Length);
				Vector3 SpawnPos = SpawnPoints [AllySpawnPos].position;

				SpawnPos.z = Random.Range (ZRange [0], ZRange [1]);

				GameObject Ally = Instantiate (AllyObj, SpawnPos, Quaternion.identity);

				if (NegativeScaling [AllySpawnPos] == true) {
					Vector3 SettingScale = Ally.transform.localScale;
					SettingScale.x *= -1;
					Ally.transform.localScale = SettingScale;
				}

				while (Ally != null) {
					yield return 0;
				}
			}

			if (SurvivalMode) {
				// With WaveSpawnNumber 10 the reward is 110, and HighScore stores the count of
				// waves cleared.
				PlayerPrefs.SetInt ("Money", PlayerPrefs.GetInt ("Money") + (100 + WaveSpawnNumber));//Currency gain here, with HighScore and stuff that goes along with it.
				Debug.Log ("Reward: " + (100 + WaveSpawnNumber));
				if ((w + 1) > PlayerPrefs.GetInt ("HighScore")) {
					PlayerPrefs.SetInt ("HighScore", w + 1);
				}
			}

			// With 10 and an increment of 2, the waves spawn 10, 12, then 14 enemies.
			WaveSpawnNumber += IncrementalEachWave;
		}
		StartCoroutine (EndGame ());
	}

	public IEnumerator EndGame()
	{
		Debug.Log ("GameEnding : Player Won");
		// Money from kills is banked and the next level unlocked only on a win, and never on a
		// repeated level or in survival mode.
		if (RepeatedLevel == false && SurvivalMode == false) {
			PlayerPrefs.SetInt ("Money", PlayerPrefs.GetInt ("Money") + CurMoney);
			PlayerPrefs.SetInt ("LatestLevel", PlayerPrefs.GetInt ("LatestLevel") + 1);
		}

		WonAnimationObj.SetActive (true);
		yield return new WaitForSeconds (4f);
		SceneManager.LoadScene ("MenuScene");
	}
}
