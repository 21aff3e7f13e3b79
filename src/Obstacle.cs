/*
 * Exposes its transform, rigidbody, speed and pass flag as fields, and spawns a crash animation
 * when a Player-tagged collider enters its trigger.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	public Vector2 MaxShifts;
	[HideInInspector]public float Speed;
	[HideInInspector]public Transform Transform;
	[HideInInspector]public Rigidbody2D Rigidbody2D;
	[HideInInspector]public bool Passed;
	private AnimationPool _bangPool;

	private void Awake()
	{
		Transform = transform;
		Rigidbody2D = GetComponent<Rigidbody2D>();

		Passed = false;
		_bangPool = GameObject.FindObjectOfType<AnimationPool>();
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			// The animation is placed two units toward negative z from the obstacle; the obstacle
			// itself is not moved or removed here.
			_bangPool.SpawnCrashBang(Transform.position - Vector3.forward*2);
		}
	}
}
