/*
 * Moves a bullet upward every frame and, when it touches a planet-tagged collider, deals the click
 * damage, pays the same amount in coins and spawns effects; any trigger contact destroys the
 * bullet.
 */
using Destructible2D;
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public float speed;

	public GameObject explosionPrefab;

	private void Start()
	{
	}

	private void Update()
	{
		// Speed is in units per frame, since it is not scaled by frame time.
		base.transform.Translate(Vector3.up * speed);
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag == "Planet")
		{
			LevelManager._instance.currentPlanet.currentHp -= Upgrades._instance.damagePerClick;
			CurrencyManager._instance.AddCoins(Upgrades._instance.damagePerClick);
			if (explosionPrefab != null)
			{
				GameObject obj = Object.Instantiate(explosionPrefab, base.transform.parent);
				obj.transform.position = base.transform.position;
			}
			// The debris effect appears only while the planet's accumulated damage is below 3500.
			if (LevelManager._instance.currentPlanet.GetComponent<D2dDestructible>().Damage < 3500f)
			{
				RocketSpawner._instance.CreateDestroyEffect(base.transform.position + Vector3.down * 0.1f, 0.25f);
			}
		}
		Object.Destroy(base.gameObject);
	}
}
