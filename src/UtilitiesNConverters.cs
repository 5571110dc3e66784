/*
 * Static helpers built around PlayerPrefs. They store the current local time as its ToBinary value
 * in string form and read it back, compare elapsed time, add to a stored integer, and toggle
 * GameObject arrays after a delay.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Events;

public class UtilitiesNConverters : MonoBehaviour {

	public static System.DateTime rGetDateTimeForKey(string key)
	{
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(key)))
		{
			// A missing or empty key yields the default DateTime, so rHasTimeLapsed against it is
			// true for practically any span.
			return new System.DateTime();
		}
		else
		{
			long lastClaimTimeBin = Convert.ToInt64(PlayerPrefs.GetString(key));
			return System.DateTime.FromBinary(lastClaimTimeBin);
		}
	}

	public static void rSetDateTimeForKey(string key)
	{
		PlayerPrefs.SetString(key, System.DateTime.Now.ToBinary().ToString());
		PlayerPrefs.Save();
	}

	//check if timespan has exceeded
	public static bool rHasTimeLapsed(System.DateTime toBeEvaluted, TimeSpan spanNeeded)
	{
		return System.DateTime.Now - toBeEvaluted> spanNeeded;
	}

	public static void rSaveToPlayerPref(string key, int amount)
	{
		// GetInt gives 0 for an absent key, so the first call stores amount itself.
		int tNewCash = PlayerPrefs.GetInt(key);
		tNewCash += amount;
		PlayerPrefs.SetInt(key, tNewCash);
		PlayerPrefs.Save();
	}

	public static void rSetStateOfGameObject(MonoBehaviour sender, GameObject[] go, bool state, float time = 0)
	{
		// The coroutine runs on sender, so it stops if sender's GameObject is deactivated or
		// destroyed.
		sender.StartCoroutine(HandleArray(go, state, time));
	}

	static IEnumerator HandleArray(GameObject[] go, bool state, float time)
	{
		yield return new WaitForSeconds(time);
		for (int i = 0; i < go.Length; i++) {
			go[i].SetActive(state);

		}

	}
}
