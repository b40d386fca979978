using UnityEngine;

// Throws its object like a particle: speed with gravity and per-frame drag, spin, bounces on the height it started
// from; removed after Life seconds (-1: lives on and rests after bouncing).
public class ObjectParticle : MonoBehaviour
{
	public float Life = 1f;
	public Vector3 Speed;
	public Vector3 Gravity;
	public Vector3 Drag = Vector3.one;
	public Vector3 AngleSpeed;
	public bool UseBounce;
	// Speed multipliers on a bounce; a negative y turns the fall upward.
	public Vector3 BounseKoef = new Vector3(0.8f, -0.5f, 0.8f);

	private float groundY;
	private float age;

	private void Start()
	{
		groundY = transform.position.y;
	}

	private void Update()
	{
		var dt = Time.deltaTime;
		age += dt;
		if (Life >= 0f && age >= Life)
		{
			Destroy(gameObject);
			return;
		}
		Speed += Gravity * dt;
		Speed = Vector3.Scale(Speed, Drag);
		var position = transform.position + Speed * dt;
		if (UseBounce && position.y < groundY && Speed.y < 0f)
		{
			position.y = groundY;
			Speed = Vector3.Scale(Speed, BounseKoef);
			// A throw that has spent its energy stays on the ground.
			if (Life < 0f && Speed.sqrMagnitude < 0.01f)
			{
				transform.position = position;
				Destroy(this);
				return;
			}
		}
		transform.position = position;
		if (AngleSpeed != Vector3.zero) transform.Rotate(AngleSpeed * dt);
	}
}
