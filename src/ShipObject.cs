/*
 * Represents one ship entry in the shop. It checks whether its unlock condition is met, reveals
 * itself when it is, and on selection swaps the player's ship sprite and records the choice. A
 * condition is a reached level, a lifetime damage total kept in ALL_DAMAGE, or days since first
 * launch.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipObject : MonoBehaviour
{
    public int id;
    public Text bonusText;
    public string bonusString;
    public ShipShop.ShipUnlockCondition condition;
    public int conditionValue;

    public Image shipImage;
    public GameObject questionMark;
    public GameObject bulletPrefab;

    void Start()
    {

    }

    void Update()
    {

    }

    public bool CheckIfUnlocked()
    {
        switch (condition)
        {
            case ShipShop.ShipUnlockCondition.level:
                if(LevelManager._instance.currentLevel >= conditionValue)
                {
                    return true;
                }
                break;
            case ShipShop.ShipUnlockCondition.damage:
                if(PlayerPrefs.GetFloat("ALL_DAMAGE") >= conditionValue)
                {
                    return true;
                }
                break;
            case ShipShop.ShipUnlockCondition.day:
                // Whole hours since the first launch are read, and 12 hours of grace are added. A value
                // of 1 needs at least 12 hours.
                if (OfflineEarning._instance.allTimeSinceFirstTime.TotalHours +12 >= conditionValue * 24)
                {
                    return true;
                }
                break;
        }

        return false;
    }

    public void Unlock()
    {
        GetComponent<Button>().interactable = true;
        bonusText.text = bonusString;
        if(questionMark != null)
        {
            questionMark.SetActive(false);
        }
        shipImage.color = Color.white;
    }

    /// <summary>
    /// Runs each time the entry is shown, so unlocks earned during play appear when the shop
    /// reopens; a locked damage ship shows the damage still needed instead.
    /// </summary>
    private void OnEnable()
    {
        if (CheckIfUnlocked())
        {
            Unlock();
        }
        else if(condition == ShipShop.ShipUnlockCondition.damage)
        {
            bonusText.text = "DEAL " + CurrencyManager.GetSuffix((int)(conditionValue - PlayerPrefs.GetFloat("ALL_DAMAGE"))) + " DAMAGE";
        }
    }

    public void OnClick(bool overrideSave=true)
    {
        Ship._instance.GetComponent<Image>().sprite = shipImage.sprite;
        // Passing false changes the look and the current ship without overwriting the saved
        // choice.
        if (overrideSave)
        {
            PlayerPrefs.SetInt("CURRENT_SHIP", id);
        }

        // Every entry is reset to white before this one is tinted, so only one appears
        // highlighted.
        foreach (var ship in ShipShop._instance.ships)
        {
            ship.GetComponent<Image>().color = Color.white;
        }

        GetComponent<Image>().color = new Color(0.3725490f, 0.9019608f, 1f);
        // Ship.CreateBullet reads currentShip to pick its bullet prefab.
        ShipShop._instance.currentShip = this;
    }
}
