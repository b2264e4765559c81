/*
 * Each travel spot raycasts on click, up to 15 units against Mask. If the ray hits this spot, it
 * opens a confirm popup showing the cost and destination. The popup is given "Travel" and
 * "OnCloseConfirmPopup" as callback names with this object. Travel teleports and closes the popup,
 * and opened stops a second popup while one is pending.
 */
using SBS.Core;
using UnityEngine;

public class TravelSpot : MonoBehaviour
{
	public string TP_Destination;
	public string DestinationName;
	
	public Item.ItemID TravelCostType;
	public int TravelSpotCost;
	
	public LayerMask Mask;
	/// <summary>
	/// Optional signal raised after a travel is started.
	/// </summary>
	public Signal OnTravel;

	private bool opened = false;
		
	private void Update()
	{
		if(!WorldGame.CanInteractWithWorld())
		{
			return;
		}
		
		if(Input.GetMouseButtonDown(0) && !TimeManager.Instance.MasterSource.IsPaused)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, 15.0f, Mask))
			{
				TravelSpot travelSpot = hit.collider.gameObject.GetComponent<TravelSpot>();
				// Every spot raycasts on a click, so only the spot actually hit reacts. Camera
				// input must be enabled, and no popup from this spot may already be open.
				if(travelSpot != null && travelSpot == this && WorldGame.Instance.Cam.InputEnabled && !opened)
				{
					opened=true;
					
					// The message is the localized prefix, then DestinationName, then the
					// localized postfix.
					UIConfirmPopup popup = UIRoot.Instance.OpenPopup("ConfirmPopup").GetComponent<UIConfirmPopup>();
					popup.Setup(
						LocalizationsManager.GetLocaleString("popup_travel_spot_prefix") + DestinationName + LocalizationsManager.GetLocaleString("popup_travel_spot_postfix"), 
						TravelCostType, TravelSpotCost, "Travel", "OnCloseConfirmPopup", gameObject);
				}
			}
		}
		
	}

	private void Travel()
	{
		// Same fade timing as Teleporter's defaults; the popup is closed while the screen fades.
		Teleporter.Instance.Teleport(TP_Destination, 0.5f, 0.6f, 1.0f);
		
		opened = false;		
		UIRoot.Instance.ClosePopup("ConfirmPopup");

		if(OnTravel != null)
		{
			OnTravel.Invoke();
		}
	}
	
	private void OnCloseConfirmPopup()
	{		
		// Cancelling only clears the flag so the spot can be tapped again.
		opened = false;		
	}
}
