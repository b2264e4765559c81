/*
 * Forwards Unity's Awake, Start, OnEnable and OnDisable events to matching Signal fields so other
 * objects can react to them.
 */
using UnityEngine;
using SBS.Core;

public class DelegateSignal : MonoBehaviour 
{	
	public Signal On_Awake;
	public Signal On_Start;
	public Signal On_Enable;
	public Signal On_Disable;

	void Awake()
	{
		On_Awake.Invoke();
	}
	
	void Start()
	{
		On_Start.Invoke();	
	}
	
	void OnEnable()
	{		
		On_Enable.Invoke();
	}
	
	void OnDisable()
	{
		On_Disable.Invoke();
	}
}
