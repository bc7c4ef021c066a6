/*
 * Holds the shop's ships and the selected one. Start selects the first ship without saving it,
 * then unlocks each ship whose condition holds and reselects the unlocked ship whose id matches
 * the saved CURRENT_SHIP; if none matches, the first ship stays selected.
 */
using UnityEngine;

public class ShipShop : MonoBehaviour
{
    public static ShipShop _instance;
    public ShipObject[] ships;

    public ShipObject currentShip;

    public enum ShipUnlockCondition
    {   level,
        damage,
        day
    }

    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        ships[0].Unlock();
        ships[0].OnClick(false);

        foreach (var ship in ships)
        {
            if (ship.CheckIfUnlocked())
            {
                ship.GetComponent<UnityEngine.UI.Button>().interactable = false;
                ship.Unlock();

                if (ship.id == PlayerPrefs.GetInt("CURRENT_SHIP"))
                {
                    ship.OnClick(true);
                }
            }
        }
    }

    void Update()
    {

    }
}
