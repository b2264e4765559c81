/*
 * Each frame, places this camera's viewport as a fixed Width by Height pixel box in the top-right
 * screen corner and moves the camera over the player's x and z while keeping its own height.
 */
using UnityEngine;
public class UIMinimap : MonoBehaviour
{
	public static float Width = 140f;

	public static float Height = 175f;

	private Camera m_pMapCamera;

	private WorldPlayer m_pPlayer;

	private GameObject m_pBorder;

	private void Start()
	{
		this.m_pMapCamera = base.GetComponent<Camera>();
		this.m_pPlayer = WorldGame.Instance.Player;
	}

	private void Update()
	{
		this.m_pMapCamera.pixelRect = new Rect((float)Screen.width - UIMinimap.Width, (float)Screen.height - UIMinimap.Height, UIMinimap.Width, UIMinimap.Height);
		base.transform.position = new Vector3(this.m_pPlayer.transform.position.x, base.gameObject.transform.position.y, this.m_pPlayer.transform.position.z);
	}
}
