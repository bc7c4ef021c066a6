/*
 * Counts app launches, spawns a random reward ship every 50 seconds and, on the first launch only,
 * shows a daily reward object after 15 seconds. Opening the reward window fixes the coin amount
 * and destroys the ship; CollectMoney pays that stored amount, so it must follow OpenRewardWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusReward : MonoBehaviour
{
	public GameObject rewardWindow;

	public Text rewardText;

	public GameObject[] rewardShips;

	private GameObject currentRewardShip;

	private float coinsToAdd;

	private float timer;

	public GameObject dailyRewardObject;

	private float dailyObjectTimer;

	private void Start()
	{
		PlayerPrefs.SetInt("LAUNCH_AMOUNT", PlayerPrefs.GetInt("LAUNCH_AMOUNT") + 1);
	}

	private void Update()
	{
		timer += Time.deltaTime;
		dailyObjectTimer += Time.deltaTime;
		if (timer > 50f)
		{
			currentRewardShip = Object.Instantiate(rewardShips[Random.Range(0, rewardShips.Length)], base.transform);
			currentRewardShip.SetActive(value: true);
			timer = 0f;
		}
		if (dailyObjectTimer > 15f)
		{
			if (PlayerPrefs.GetInt("LAUNCH_AMOUNT") <= 1)
			{
				dailyRewardObject.SetActive(value: true);
			}
			// Pushing the timer far below zero keeps this check from firing again in a normal
			// session.
			dailyObjectTimer = -999999f;
		}
	}

	public void OpenRewardWindow()
	{
		rewardWindow.SetActive(value: true);
		// A sixth of the planet's max HP, so 600 HP gives 100 coins.
		coinsToAdd = LevelManager._instance.currentPlanet.maxHp / 6f;
		rewardText.text = CurrencyManager.GetSuffix((int)coinsToAdd);
		Object.Destroy(currentRewardShip);
	}

	public void CollectMoney()
	{
		CurrencyManager._instance.AddCoins((int)coinsToAdd);
	}
}
