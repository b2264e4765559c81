/*
 * Holds references to one store entry's title, price, quantity, icon text, description, selected
 * check, buy button and best-value badge; it has no logic.
 */
using UnityEngine;

public class UIStoreButton : MonoBehaviour
{
    public UITextField tfTitle;
    public UIBitmapTextField tfPrice;
    public UIBitmapTextField tfQuantity;
    public UIBitmapTextField tfIconText;
    public UITextField tfDescription;
    public GameObject activeCheck;
    public UIButton btBuy;
    public GameObject bestValueBadge;
}
