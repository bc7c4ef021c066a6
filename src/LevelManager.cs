using System.Collections;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager _instance;

    public int currentLevel;
    public Planet currentPlanet;
    public GameObject planetPrefab;

    private void Awake()
    {
        _instance = this;
        // Loaded here so that every Start can read the saved level.
        currentLevel = PlayerPrefs.GetInt("LEVEL");
    }

    void Start()
    {
        CreatePlanet();
    }

    void CreatePlanet()
    {
        currentPlanet = Instantiate(planetPrefab, transform).GetComponent<Planet>();
        RocketSpawner._instance.UnlockSpecialRockets();
    }

    public void LevelCompleted()
    {
        currentLevel++;
        PlayerPrefs.SetInt("LEVEL", currentLevel);
        StartCoroutine(NextPlanet(currentPlanet));
    }

    /// <summary>
    /// The old planet stays in play until it has shrunk away; then the next level's planet takes its place.
    /// </summary>
    IEnumerator NextPlanet(Planet oldPlanet)
    {
        while (oldPlanet.transform.localScale.x > 0)
        {
            yield return null;
        }
        Destroy(oldPlanet.gameObject);
        CreatePlanet();
    }
}
