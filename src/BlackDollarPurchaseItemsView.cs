/*
 * Declares no fields or methods, so attaching it adds no behaviour.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class BlackDollarPurchaseItemsView : MonoBehaviour 
{
}
