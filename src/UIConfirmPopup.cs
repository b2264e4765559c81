using UnityEngine;
using System;


public class UIConfirmPopup : MonoBehaviour 
{
	public UITextField		  CostText;
	public GameObject		  GoldIcon;
	public GameObject		  GemsIcon;
	public UITextField		  InfoText;
	public UIButton      ConfirmButton;
	public UIButton				CancelButton;
	
	[HideInInspector]
	public int          Cost;
	[HideInInspector]
	public Item.ItemID  CostType;
	
	//caller
	private GameObject Caller;
	
	private string ConfirmHandler;
	private string CancelHandler;
	
	void OnEnable()
	{
		GameAudioManager.Instance.PlaySound("Interface/open_quest_popup");
	}
	
	void Start()
	{
		ConfirmButton.onPressedEvent.AddTarget(gameObject, "OnConfirmClick");
		CancelButton.onPressedEvent.AddTarget(gameObject, "OnCancelClick");
	}
	
	/// <summary>
	/// Setup the specified strText, eCostType, iCost, strConfirmHandler, strCancelHandler and pCaller.
	/// </summary>
	/// <param name='strText'>
	/// String text.
	/// </param>
	/// <param name='eCostType'>
	/// E cost type. Item.ItemID.Gold or Item.ItemID.Gem.
	/// </param>
	/// <param name='iCost'>
	/// I cost. If 0 then treated as OK/Cancel.
	/// </param>
	/// <param name='strConfirmHandler'>
	/// String confirm handler. Function is sent to the caller object.
	/// </param>
	/// <param name='strCancelHandler'>
	/// String cancel handler. Function is sent to the caller object.
	/// </param>
	/// <param name='pCaller'>
	/// P caller.
	/// </param>
	public void Setup(string strText, Item.ItemID eCostType, int iCost, string strConfirmHandler, string strCancelHandler, GameObject pCaller)
	{
		Caller 			  = pCaller;
		ConfirmHandler    = strConfirmHandler;
		CancelHandler     = strCancelHandler;
		
		InfoText.text	  = strText;
		CostText.text     = "x " + iCost;
		
		GoldIcon.SetActive(eCostType == Item.ItemID.Gold);
		GemsIcon.SetActive(eCostType == Item.ItemID.Gem);
		if(iCost <= 0)
		{
			CostText.text = LocalizationsManager.GetLocaleString("ok");
		}
		
		Cost     = iCost;
		CostType = eCostType;
	}
	
	void OnConfirmClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click");
		
		Caller.SendMessage(ConfirmHandler, gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnCancelClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click");
		
		Caller.SendMessage(CancelHandler, gameObject, SendMessageOptions.DontRequireReceiver);
		
		UIRoot.Instance.ClosePopup("ConfirmPopup");
	}
	
	void OnBackButtonAction()
	{
		UIButton cancelButton = transform.FindChild("AnimatedObj/CancelButton").GetComponent<UIButton>();
		if(cancelButton != null && cancelButton.gameObject.activeInHierarchy)
		{
			if(cancelButton.State == UIButton.StateType.Normal)
			{
				OnCancelClick(cancelButton);
			}
		}
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
			UIButton cancelButton = transform.FindChild("AnimatedObj/CancelButton").gameObject.GetComponent<UIButton>();
			if(cancelButton.State != UIButton.StateType.Disabled && cancelButton.gameObject.activeInHierarchy)
			{
				OnCancelClick(cancelButton);	
			}
		}
	}
}
