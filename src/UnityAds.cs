/*
 * Initializes the Unity Ads SDK with the game id when the scene starts.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
    void Start()
    {
        Advertisement.Initialize("YOUR_GAME_ID");
    }

    void Update() { }
}
