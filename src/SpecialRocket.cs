/*
 * Drives one special-rocket button. A timer fills its reload bar; once the timer reaches
 * reloadTime, a launch spawns one rocket, or a burst of six, at a random spawn point and restarts
 * the reload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialRocket : MonoBehaviour
{
    public int id;
    public int levelToUnlock;
    public GameObject rocketPrefab;
    public Image fillImage;
    float timer;
    public float reloadTime;

    void Start()
    {
        
    }

    void Update()
    {
        timer += Time.deltaTime;
        fillImage.fillAmount = timer / reloadTime;
    }

    public void LaunchRocket()
    {
        // Presses before the reload completes are ignored.
        if(timer < reloadTime)
        {
            return;
        }
        GameObject go = Instantiate(rocketPrefab, RocketSpawner._instance.parentTransforms[Random.Range(0, RocketSpawner._instance.parentTransforms.Length)]);
        go.transform.localPosition = Vector3.zero;
        timer = 0;
    }

    public void LaunchMultipleRockets()
    {
        if (timer < reloadTime)
        {
            return;
        }
        StartCoroutine(RocketDelay());
        // The reload restarts as the burst begins, so it runs during the half second the burst
        // takes.
        timer = 0;
    }

    IEnumerator RocketDelay()
    {
        // All six rockets share one spawn point chosen at the start.
        Transform t = RocketSpawner._instance.parentTransforms[Random.Range(0, RocketSpawner._instance.parentTransforms.Length)];
        for (int i = 0; i < 6; i++)
        {
            GameObject rocket = Instantiate(rocketPrefab, t);
            rocket.transform.localPosition = Vector3.zero;

            yield return new WaitForSeconds(0.1f);
        }
    }
}
