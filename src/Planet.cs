/*
 * Tracks the current planet's health, ends the level when it reaches zero, and drives the planet's
 * scale animations. Start derives max health from the current level and grows the planet in from
 * zero. When health runs out, Update pauses rocket spawning, disables the destructible sprite and
 * its collider, shrinks the planet away and reports completion. OnClick handles taps: it fires the
 * ship and shows a pooled damage label at the pointer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Destructible2D;

public class Planet : MonoBehaviour
{
    public float maxHp;
    public float currentHp;

    public GameObject explosionPrefab;

    /// <summary>
    /// Set on the first zero-health frame, so the destruction sequence and the ALL_DAMAGE increment
    /// run once per planet.
    /// </summary>
    bool isDestroyed;

    void Start()
    {
        CalculateHp();
        currentHp = maxHp;
        RocketSpawner._instance.isPaused = false;
        StartCoroutine(ScaleUpDown(true));
    }

    void Update()
    {
        if (currentHp <= 0 && !isDestroyed)
        {
            RocketSpawner._instance.isPaused = true;
            if (explosionPrefab != null)
            {
                GameObject go = Instantiate(explosionPrefab);
                go.transform.position = transform.position;
            }
            GetComponent<D2dDestructible>().enabled = false;
            GetComponent<D2dPolygonCollider>().enabled = false;
            StartCoroutine(ScaleUpDown(false));
            LevelManager._instance.LevelCompleted();
            isDestroyed = true;
            // Adds the planet's full health to a lifetime total that ship unlock conditions read,
            // however far health fell below zero.
            PlayerPrefs.SetFloat("ALL_DAMAGE", PlayerPrefs.GetFloat("ALL_DAMAGE") + maxHp);
        }
    }

    Coroutine onClickCoroutine;

    public void OnClick()
    {
        if (onClickCoroutine != null)
        {
            StopCoroutine(onClickCoroutine);
        }
        // Stopping the previous pulse first makes a new tap restart from scale one, so growth does
        // not stack.
        onClickCoroutine = StartCoroutine(ClickAnim());

        Ship._instance.Shoot();
        GameObject go = ClickAnimation._instance.GetObjectFromPool();
        go.SetActive(true);
        go.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + Vector3.forward * 10;
        go.GetComponent<Text>().text = "+" + Upgrades._instance.damagePerClick;
        go.GetComponent<Text>().color = Color.white;
    }

    IEnumerator ClickAnim()
    {
        transform.localScale = Vector3.one;
        float t = 0;
        // Each phase lasts about 1/9 second, so the planet swells by roughly 0.017 and then
        // shrinks back.
        while (t < 1)
        {
            t += Time.deltaTime * 9;
            transform.localScale += Vector3.one * Time.deltaTime * .15f;
            yield return null;
        }
        t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 9;
            transform.localScale -= Vector3.one * Time.deltaTime * .15f;
            yield return null;
        }
        transform.localScale = Vector3.one;
    }

    IEnumerator ScaleUpDown(bool scaleUp)
    {
        float t = 0;
        while (t < 1)
        {
            // A full run takes about a third of a second; only the downward run is pinned to an
            // exact final scale.
            t += Time.deltaTime * 3;
            if (scaleUp)
            {
                transform.localScale = new Vector3(t, t, t);
            }
            else
            {
                transform.localScale = new Vector3(1 - t, 1 - t, 1 - t);
            }
            yield return null;
        }
        if (!scaleUp)
        {
            transform.localScale = Vector3.zero;
        }
    }

    void CalculateHp()
    {
        int lvl = LevelManager._instance.currentLevel;
        // Integer division adds 150 for each completed block of six levels; level 6 gives 130 +
        // 420 + 90 + 150 = 790.
        maxHp = 130 + 70 * lvl + 2.5f * lvl * lvl + (lvl/6) * 150;
    }
}
