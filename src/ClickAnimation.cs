/*
 * Keeps a pool of 30 floating text objects under parent, filled in Start, and hands them out
 * through SetText to show a number above a transform. Each handout schedules its own deactivation
 * 0.75 seconds later, which returns the object to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClickAnimation : MonoBehaviour
{
	public static ClickAnimation _instance;

	private List<GameObject> pool;

	public GameObject poolObject;

	public Transform parent;

	private void Awake()
	{
		_instance = this;
	}

	private void Start()
	{
		pool = new List<GameObject>();
		for (int i = 0; i < 30; i++)
		{
			GameObject go = Object.Instantiate(poolObject, parent);
			go.SetActive(value: false);
			pool.Add(go);
		}
	}

	public GameObject GetObjectFromPool()
	{
		for (int i = 0; i < pool.Count; i++)
		{
			if (!pool[i].activeInHierarchy)
			{
				StartCoroutine(DisableObject(0.75f, pool[i]));
				return pool[i];
			}
		}
		// When every object is busy, the first one is reused and gets another deactivation timer.
		StartCoroutine(DisableObject(0.75f, pool[0]));
		return pool[0];
	}

	private IEnumerator DisableObject(float time, GameObject g)
	{
		yield return new WaitForSeconds(time);
		g.SetActive(value: false);
	}

	public static void SetText(Transform transform, float damage, Color color)
	{
		// Needs Start to have filled the pool before the first call.
		GameObject objectFromPool = _instance.GetObjectFromPool();
		objectFromPool.SetActive(value: true);
		objectFromPool.transform.position = transform.position + Vector3.up / 3.3f;
		objectFromPool.GetComponent<Text>().text = damage + string.Empty;
		objectFromPool.GetComponent<Text>().color = color;
	}
}
