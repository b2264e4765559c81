/*
 * Makes an object react to arrows and explosions entering its trigger: the arrow's OnImpact runs,
 * then DestroyTarget sends an OnHit message on the object, reports its name to
 * BowChallengesManager and can remove it. An optional child camera, hidden at start, can be flown
 * by ShowCamera for a view of the hit, with the bow HUD hidden meanwhile. Deflect is shared with
 * Arrow for arrows that glance off rock.
 */
using UnityEngine;
using System.Collections;

public class ArrowTarget : MonoBehaviour {

	public bool DestroyOnHit;
	public bool DestroyArrow = false;

	private GameObject m_pCam;

	private Arrow m_pArrow;

	private void Start() {

		Camera pCam = GameUtils.FindComponentInChildren<Camera>(gameObject);
		if(pCam != null) {
			// The camera's parent is treated as the rig, so the whole rig is switched on and off.
			m_pCam = pCam.transform.parent.gameObject;
			m_pCam.SetActive(false);
		}
	}

	private void OnTriggerEnter(Collider kCollider) {

		//Explsives destroy any targets
		if(kCollider.name.Contains("Explosion")) {

			// Any collider whose name contains "Explosion" destroys the target, even without an
			// arrow.
			DestroyTarget();
			return;
		}

		if(!kCollider.name.Contains("Arrow")) { return; }

		Arrow pArrow = kCollider.gameObject.GetComponent<Arrow>();

		// This is stored before the null and Used checks, so ShowCamWithPos reads whichever arrow
		// entered last.
		m_pArrow = pArrow;

		if(pArrow == null) { return; }
		// An arrow already used on another surface is ignored, so one arrow hits one target at
		// most once.
		if(pArrow.Used) { return; }

		if(DestroyArrow == true && pArrow.ArrowType != Arrow.ArrowTypes.Explosive) {
			// Destroy waits until the end of the frame, so OnImpact below still runs on this
			// arrow.
			Destroy(pArrow.gameObject);
		}

		pArrow.OnImpact(gameObject);

		DestroyTarget();
	}

	private void DestroyTarget() {

		//Is the slow down camera up?
		if(m_pCam != null && m_pCam.activeSelf) {

			WorldGame.Instance.GenericHUD.ShowArrowNotice(false);
		}

		//Send a message to all listeners
		gameObject.SendMessage("OnHit", SendMessageOptions.DontRequireReceiver);

		//Notify the bow challenge manager, incase we're in a challenge.
		BowChallengesManager.Instance.NotifyTargetHit(gameObject.name);

		if(DestroyOnHit) {
			Destroy(gameObject);
		}

		//Elenna impressed, make her say so
		WorldGame.Instance.ElennaNPC.ShowDistanceShot(transform.position);
	}

	public static void Deflect(Collider kCollider) {

		//Deflect arrows
		kCollider.rigidbody.useGravity = true;
		// Disabling the Arrow stops its own movement and raycast, so the deflected arrow moves by
		// physics alone.
		kCollider.gameObject.GetComponent<Arrow>().enabled = false;

		// The impulse is 0.3 along the arrow's up axis plus jitter from -0.1 to 0.2 on each world
		// axis, which leans toward positive.
		kCollider.rigidbody.AddForce((kCollider.rigidbody.transform.up * 0.3f) + new Vector3(Random.Range(-0.1f, 0.2f), Random.Range(-0.1f, 0.2f), Random.Range(-0.1f, 0.2f)), ForceMode.Impulse);

		kCollider.rigidbody.AddTorque(new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(-4.5f, 4.5f), Random.Range(-4.5f, 4.5f)));
	}

	public void ShowCamera(Vector3 kPosStart, Vector3 kPosEnd, float fWaitTimeAfter, Quaternion kLook) {

		if(m_pCam == null) {
			return;
		}

		StartCoroutine(ShowCamWithPos(kPosStart, kPosEnd, fWaitTimeAfter, kLook));
	}

	private IEnumerator ShowCamWithPos(Vector3 kPosStart, Vector3 kPosEnd, float fWaitTimeAfter, Quaternion kLook) {

		m_pCam.SetActive(true);
		m_pCam.transform.position = kPosStart;
		m_pCam.transform.rotation = kLook;
		WorldGame.Instance.BowHUD.gameObject.SetActive(false);

		MovingTarget pMoving = m_pCam.transform.parent.GetComponentInParent<MovingTarget>();

		if(pMoving == null) {

			// Each frame moves a fixed fraction of the remaining distance: at deltaTime 0.02 that
			// is 2.6%, so from 10 units away the first step covers 0.26, and the steps shrink
			// until the camera is within 0.5.
			while(Vector3.Distance(m_pCam.transform.position, kPosEnd) > 0.5f) {
				
				m_pCam.transform.position = Vector3.Lerp(m_pCam.transform.position, kPosEnd, TimeManager.deltaTime * 1.3f);
				yield return new WaitForEndOfFrame();
			}
		}
		else {
			
			// A target with a MovingTarget above the camera rig skips the glide and only waits.
			yield return new WaitForSeconds(0.5f);
		}
		
		yield return new WaitForSeconds(0.5f);

		//Is this a distance shot?
		if(m_pArrow != null && m_pArrow.Used == true) {

			WorldGame.Instance.GenericHUD.ShowArrowNotice(true);
		}

		// WaitForSeconds counts scaled time, so these waits stretch if Time.timeScale is lowered.
		yield return new WaitForSeconds(fWaitTimeAfter);
		WorldGame.Instance.BowHUD.gameObject.SetActive(true);
		m_pCam.SetActive(false);
	}
}
