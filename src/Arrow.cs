/*
 * Drives a fired arrow: FixedUpdate pushes it along its parent's forward axis while adding a
 * growing downward velocity, and Update probes a short ray ahead of it each frame. The first hit
 * on layer 11 calls OnImpact, which ArrowTarget triggers also call. OnImpact sets Used, which both
 * loops check first, so an arrow reacts to one impact only. The impact picks an effect and a sound
 * from the target's tag, then the arrow deflects off rock, sticks, or, if explosive, spawns an
 * explosion and is removed.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {

	public ArrowTypes ArrowType;
	[HideInInspector] public bool Used;

	private float m_fSpeed;
	private float m_fWeight;

	public LayerMask GroundLayer;

	public GameObject ArrowExplosionPrefab;
	private static readonly float EXPLOSION_RADIUS = 25;

	public enum ArrowTypes {

		Normal,
		Explosive
	};

	private void Awake() {

		// Every arrow is removed two seconds after it is created, whether or not it hits anything.
		Destroy(gameObject, 2);

		// ArrowType must already be set on the prefab, since speed and weight are picked once
		// here: Normal gets 75 and 3, Explosive a slower, heavier 25 and 10.
		if(ArrowType == ArrowTypes.Normal) {

			m_fSpeed = 75f;
			m_fWeight = 3f;
		}
		else if(ArrowType == ArrowTypes.Explosive) {
			
			m_fSpeed = 25f;
			m_fWeight = 10f;
		}
	}

	public void OnImpact(GameObject kTarget) {

		Used = true;
		rigidbody.velocity = Vector3.zero;

		//We don't want rocks to move
		if(kTarget.tag != "Rock") {
			// Parenting makes a stuck arrow ride along with a moving target.
			rigidbody.transform.parent = kTarget.transform;
		}

		Destroy(transform.GetChild(0).GetChild(0).gameObject, 0.3f);
        Destroy(gameObject, 3f);

		// Deflect turns gravity on, so rock deflects an arrow only while it is still in straight
		// flight; this branch returns before isKinematic is set, leaving the arrow free to tumble.
		if(kTarget.tag == "Rock" && rigidbody.useGravity == false) {

			Effects.AddCachedEffect(rigidbody.position, EposEffects.Instance.RockPuff, 2f, true);
			GameAudioManager.Instance.PlaySound("arrow_rock", 0.6f);

			ArrowTarget.Deflect(collider);
			return;
		}
		else if(kTarget.tag == "Grass") {

			Effects.AddCachedEffect(rigidbody.position, EposEffects.Instance.GrassPuff, 2f, true);
			GameAudioManager.Instance.PlaySound("arrow_paper", 0.36f);
		}
		else if(kTarget.tag == "Wood") {

			Effects.AddCachedEffect(rigidbody.position, EposEffects.Instance.WoodPuff, 2f, true);
			GameAudioManager.Instance.PlaySound("arrow_wood", false);
		}
		else if(kTarget.tag == "Dirt") {

			Effects.AddCachedEffect(rigidbody.position, EposEffects.Instance.DirtPuff, 2f, true);
			GameAudioManager.Instance.PlaySound("arrow_ground", false);
		}
		else {

			Effects.AddCachedEffect(rigidbody.position, EposEffects.Instance.GenericPuff, 2f, true);
            GameAudioManager.Instance.PlaySound("arrow_ground", false);
		}

		// Kinematic holds a stuck arrow in place.
		rigidbody.isKinematic = true;

		if(ArrowType == ArrowTypes.Normal) {

		}
		else if(ArrowType == ArrowTypes.Explosive) {

			// An explosive arrow leaves an explosion prefab and a three-second effect behind and
			// is removed at once, so it never stays stuck.
			Instantiate(ArrowExplosionPrefab, transform.position, Quaternion.identity);
			CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.03f, 0.1f, 0.1f, 0.1f, true, true);
			Destroy(Instantiate(EposEffects.Instance.ExplosiveArrowEffect, transform.position, Quaternion.identity), 3f);
			Destroy(gameObject);
		}

		enabled = false;
	}

	private void FixedUpdate() {

		// Once Used is set, movement stops. With a 0.02 step, a normal arrow advances 75 × 0.02 =
		// 1.5 units per physics step, while the drop adds 3 × 0.02 = 0.06 to its downward velocity
		// each step.
		if(Used) {
			return;
		}

		//Arrow movement.
		rigidbody.position += transform.parent.forward * m_fSpeed * TimeManager.deltaTime; //Move the arrow forward, poor man precalculated trejectory

		rigidbody.velocity += Vector3.down * m_fWeight * TimeManager.deltaTime; //Make the arrow slightly go down eventually

		// m_kVel spins the arrow 5 degrees per second about its local x axis.
		Quaternion kDeltaRotation = Quaternion.Euler(m_kVel * Time.deltaTime);
        rigidbody.MoveRotation(rigidbody.rotation * kDeltaRotation);
	}

	private void Update() {

		if(Used) {
			return;
		}

		Vector3 kOrigin = rigidbody.position;
		// The ray looks 1.5 units along the negative up axis, which the code treats as the arrow's
		// tip.
		Vector3 kDirection = (rigidbody.transform.up * -1).normalized;
		Ray kRaycast = new Ray(kOrigin, kDirection);

		Debug.DrawRay(kOrigin, kDirection, Color.red, 1);

		foreach(RaycastHit hit in WorldGame.Instance.ArrowRaycast(kOrigin, kDirection, 1.5f)) {

			if(hit.collider.gameObject.layer == 11) {

				WorldGame.Instance.AddDebugSphere(hit.point, 2f);
				OnImpact(hit.collider.gameObject);
				return;
			}
		}
	}

	private Vector3 m_kVel = new Vector3(5f,0,0);
}
