/*
 * Ends the web demo when a living, player-named collider enters this trigger.
 */
using UnityEngine;

public class EndWebDemoTrigger : MonoBehaviour
{
	void OnTriggerEnter( Collider other )
	{
		if( !other.name.Contains("Player") ) 
			return;
		
		if( WorldGame.Instance.Player.Character.IsDead )
			return;
		
		GameManager.Instance.EndWebDemo();
	}
}
