/*
 * Pooled coin that flags contact with a Player-tagged collider; Reset clears the flag when the
 * coin is reused.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
	public Transform Transform;
	public bool TouchedPlayer { get; private set; }
	
	void Awake()
	{
		Transform = transform;
	}

	public void Reset()
	{
		TouchedPlayer = false;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			TouchedPlayer = true;
		}
	}
}
