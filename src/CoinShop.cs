/*
 * Prices each coin pack at the planet's max HP times 3 times its multiplier, so 1000 HP with
 * multiplier 2 gives 6000 coins. Labels and purchases share this formula; multipliers and
 * coinTexts match by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinShop : MonoBehaviour
{
	public static CoinShop _instance;

	public int[] multipliers;

	public Text[] coinTexts;

	private void Awake()
	{
		_instance = this;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnEnable()
	{
		SetTexts();
	}

	public void SetTexts()
	{
		for (int i = 0; i < coinTexts.Length; i++)
		{
			coinTexts[i].text = CurrencyManager.GetSuffix((int)(LevelManager._instance.currentPlanet.maxHp * 3f * multipliers[i])) + " COINS";
		}
	}

	public void BuyCoinSuccessful(int id)
	{
		CurrencyManager._instance.AddCoins(LevelManager._instance.currentPlanet.maxHp * 3f * multipliers[id]);
	}
}
