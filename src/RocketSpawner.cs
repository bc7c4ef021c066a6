/*
 * Spawns ordinary rockets on a timer set by the upgrades, shows the special-rocket buttons allowed
 * at the current level, and places crater effects. Awake sets the static instance so other scripts
 * can reach it in Start.
 */
using UnityEngine;

public class RocketSpawner : MonoBehaviour
{
    public static RocketSpawner _instance;

    public GameObject[] rocketPrefabs;


    public Transform[] parentTransforms;
    float timer;
    Upgrades upgrades;
    public bool isPaused;
    public GameObject destroyEffect;
    public SpecialRocket[] specialRockets;

    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        upgrades = Upgrades._instance;
    }

    void Update()
    {
        timer += Time.deltaTime;

        // The timer keeps counting while paused, so a rocket can spawn on the first frame after
        // unpausing.
        if (timer > upgrades.secondsToSpawnMissile && !isPaused)
        {
            timer = 0;
            SpawnBaseRocket();
        }
    }

    void SpawnBaseRocket()
    {
        // Only the first level/2 + 1 prefabs can be picked; at level 4 these are indices 0 to 2.
        GameObject go = Instantiate(rocketPrefabs[Random.Range(0, Mathf.Min(rocketPrefabs.Length, ((LevelManager._instance.currentLevel/2)+1)))], parentTransforms[Random.Range(0, parentTransforms.Length)]);
        go.transform.localPosition = Vector3.zero;
    }

    public void UnlockSpecialRockets()
    {
        foreach (var rocket in specialRockets)
        {
            if (rocket.levelToUnlock <= LevelManager._instance.currentLevel)
            {
                rocket.gameObject.SetActive(true);
            }
            else
            {
                rocket.gameObject.SetActive(false);
            }
        }
    }

    public void CreateDestroyEffect(Vector3 pos, float radius)
    {
        GameObject go = Instantiate(destroyEffect);
        go.transform.position = pos;
        // The stamp is square, sized by the rocket's destruction radius.
        go.GetComponent<Destructible2D.D2dExplosion>().StampSize = new Vector2(radius, radius);
    }
}
