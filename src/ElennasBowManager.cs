/*
 * Shows both bow objects by default; once the prologue quest is completed, they stay hidden until
 * the bow quest is also completed.
 */
using UnityEngine;

public class ElennasBowManager : MonoBehaviour 
{
	public Quest PrologueQuest;
	public Quest BowQuest;
	
	public GameObject Bow1;
	public GameObject Bow2;
	
	// Use this for initialization
	void Start () 
	{
		EnableBowsBack();
		
		// Before the prologue is done, the bows stay enabled from the call above.
		if( QuestManager.Instance.HasCompleted( PrologueQuest ) == false )
			return;
		
		bool bBowAchieved = QuestManager.Instance.HasCompleted( BowQuest );
		if( bBowAchieved )
			EnableBowsBack();
		else
			DisableBowsBack();
	}
	
	private void DisableBowsBack()
	{
		
		Debug.LogWarning("DisableBowsBack");
		Bow1.SetActive(false);
		Bow2.SetActive(false);
	}
	
	private void EnableBowsBack()
	{
		Debug.LogWarning("EnableBowsBack");
		Bow1.SetActive(true);
		Bow2.SetActive(true);
	}
}
