/*
 * Scroll view of engineering item cards that reads from the listing context; card setup is passed
 * straight to the base implementation.
 */
using System;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;
using Object = UnityEngine.Object;

public class EngineeringItemScrollView : GeneralItemScrollViewBase<EngineeringItemListingViewContext>
{
	protected override GeneralScrollViewCardBase InitializeCard(Transform cardTrans, EquipmentItem item)
	{
		return base.InitializeCard(cardTrans, item);
	}
}
