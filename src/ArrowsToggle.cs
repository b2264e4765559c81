/*
 * Shows one of two arrow icons and writes the matching type to Elenna.EquippedArrowType; each
 * click flips between Normal and Explosive.
 */
using UnityEngine;

public class ArrowsToggle : MonoBehaviour {

	public Arrow.ArrowTypes ArrowType;

	public GameObject Normal;
	public GameObject Explosive;

	private void Start() {

		Setup();
	}

	/// <summary>
	/// Start and Toggle both go through Setup, which keeps the icon and the equipped type in step.
	/// </summary>
	private void Setup() {

		if(ArrowType == Arrow.ArrowTypes.Normal) {
			Normal.SetActive(true);
			Explosive.SetActive(false);

			Elenna.EquippedArrowType = Arrow.ArrowTypes.Normal;
		}
		else if(ArrowType == Arrow.ArrowTypes.Explosive) {
			Normal.SetActive(false);
			Explosive.SetActive(true);

			Elenna.EquippedArrowType = Arrow.ArrowTypes.Explosive;
		}
	}

	private void ToggleClick(UIButton pButton) {

		// Clicks do nothing, not even the sound, until the bow is discovered.
		if(!Elenna.BowDiscovered) {
			return;
		}

		Toggle();

		GameAudioManager.Instance.PlaySound("click", false);
	}

	private void Toggle() {

		if(ArrowType == Arrow.ArrowTypes.Explosive) {
			ArrowType = Arrow.ArrowTypes.Normal;
		}
		else {
			ArrowType = Arrow.ArrowTypes.Explosive;
		}

		Setup();
	}
}
