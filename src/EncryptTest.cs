using UnityEngine;

public class EncryptTest : MonoBehaviour {
	int Lives;
	int Scores;

	void Start() {
		// Random.Range with ints excludes the upper bound, so Scores is 0 to 9999. Lives 3 with
		// Scores 42 is stored as "342".
		Lives = 3;
		Scores = Random.Range(0, 10000);
 
		// Lets turn this into a single string for simplicity:
		PlayerPrefsElite.Encrypt("Combined", (Lives.ToString() + Scores.ToString()));
 
		// Now lets prove that it's true
		if(PlayerPrefsElite.CompareEncrypt("Combined", Lives.ToString() + Scores.ToString())) {
			Debug.Log("It's true");
		}
	}
}
