/*
 * Holds the coin balance, loads it from PlayerPrefs with 50 as the first-run default, saves it as
 * an int on every AddCoins and redraws the label each frame through GetSuffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyManager : MonoBehaviour
{
	public static CurrencyManager _instance;

	public float coins;

	public Text coinsText;

	private void Awake()
	{
		_instance = this;
	}

	private void Start()
	{
		coins = PlayerPrefs.GetInt("COINS", 50);
	}

	private void Update()
	{
		coinsText.text = GetSuffix((int)coins);
	}

	public static string GetSuffix(int num)
	{
		string suffix = string.Empty;
		string text = num.ToString();
		if (num < 10000)
		{
			return num.ToString();
		}
		// The suffix index is (digits - 1) / 3: 12345 has 5 digits, giving index 1 and K.
		switch ((text.Length - 1) / 3)
		{
		case 0:
			suffix = string.Empty;
			break;
		case 1:
			suffix = "K";
			break;
		case 2:
			suffix = "M";
			break;
		case 3:
			suffix = "B";
			break;
		case 4:
			suffix = "T";
			break;
		case 5:
			suffix = "Qa";
			break;
		case 6:
			suffix = "Qi";
			break;
		case 7:
			suffix = "S";
			break;
		}
		// The remainder sets where the decimal point falls among three digits: 12345 becomes
		// 12.3K, 123456 becomes 123K and 1234567 becomes 1.23M.
		if (text.Length % 3 == 1)
		{
			return text.Substring(0, 1) + "." + text.Substring(1, 1) + text.Substring(2, 1) + suffix;
		}
		if (text.Length % 3 == 2)
		{
			return text.Substring(0, 1) + text.Substring(1, 1) + "." + text.Substring(2, 1) + suffix;
		}
		if (text.Length % 3 == 0)
		{
			return text.Substring(0, 1) + text.Substring(1, 1) + text.Substring(2, 1) + suffix;
		}
		return string.Empty;
	}

	public void AddCoins(float n)
	{
		coins += n;
		PlayerPrefs.SetInt("COINS", (int)coins);
	}
}
