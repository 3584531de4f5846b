/*
 * Two-way binding between EntityListSettings and seven UISwitchControls: four column-enable
 * switches plus hide-on-map-scroll, tap-to-attack and tap-to-repair. BindData pushes values into
 * the switches with Set. AddDelegates stores one closure per switch that writes the switch value
 * back into mData on onChange. RemoveDelegates detaches those closures and then clears them, and
 * UnBindData does only that detaching.
 */
using TheInfiniteBlack.Unity.UI;
using TheInfiniteBlack.Library.Client.Settings;

namespace TheInfiniteBlack.Unity.SettingsUI
{
	public class EntityListSettingsViewModel : DataBindingBase<EntityListSettings>
	{
		public UISwitchControl	tapToRepair;
		public UISwitchControl	tapToAttack;
		public UISwitchControl	hideOnMapScroll;
		public UISwitchControl	enableColumnA;
		public UISwitchControl	enableColumnB;
		public UISwitchControl	enableColumnC;
		public UISwitchControl	enableColumnD;
		
		/// <summary>
		/// These stored callbacks let RemoveDelegates detach exactly what AddDelegates attached; a
		/// null field means that callback is not attached.
		/// </summary>
		private EventDelegate.Callback _enableColumnACallback;
		private EventDelegate.Callback _enableColumnBCallback;
		private EventDelegate.Callback _enableColumnCCallback;
		private EventDelegate.Callback _enableColumnDCallback;
		private EventDelegate.Callback _hideOnMapScrollCallback;
		private EventDelegate.Callback _tapToAttackCallback;
		private EventDelegate.Callback _tapToRepairCallback;
		
		protected override void BindData()
		{
			// The column flags sit one level down, on mData.ColumnA to ColumnD, so those objects
			// must be non-null when binding.
			enableColumnA.Set(mData.ColumnA.Enabled);
			enableColumnB.Set(mData.ColumnB.Enabled);
			enableColumnC.Set(mData.ColumnC.Enabled);
			enableColumnD.Set(mData.ColumnD.Enabled);
			hideOnMapScroll.Set(mData.HideOnMapScroll);
			tapToAttack.Set(mData.TapToAttack);
			tapToRepair.Set(mData.TapToRepair);
		}
		
		protected override void UnBindData()
		{
			RemoveDelegates();
		}
		
		protected override void AddDelegates()
		{
			// Each closure reads the column object when the event fires, so switching
			// enableColumnC on sets mData.ColumnC.Enabled to true.
			_enableColumnACallback		= () => mData.ColumnA.Enabled = enableColumnA.value;
			_enableColumnBCallback		= () => mData.ColumnB.Enabled = enableColumnB.value;
			_enableColumnCCallback		= () => mData.ColumnC.Enabled = enableColumnC.value;
			_enableColumnDCallback		= () => mData.ColumnD.Enabled = enableColumnD.value;
			_hideOnMapScrollCallback	= () => mData.HideOnMapScroll = hideOnMapScroll.value;
			_tapToAttackCallback		= () => mData.TapToAttack = tapToAttack.value;
			_tapToRepairCallback		= () => mData.TapToRepair = tapToRepair.value;
			
			EventDelegate.Add(enableColumnA.onChange, _enableColumnACallback);
			EventDelegate.Add(enableColumnB.onChange, _enableColumnBCallback);
			EventDelegate.Add(enableColumnC.onChange, _enableColumnCCallback);
			EventDelegate.Add(enableColumnD.onChange, _enableColumnDCallback);
			EventDelegate.Add(hideOnMapScroll.onChange, _hideOnMapScrollCallback);
			EventDelegate.Add(tapToAttack.onChange, _tapToAttackCallback);
			EventDelegate.Add(tapToRepair.onChange, _tapToRepairCallback);
		}
		
		protected override void RemoveDelegates ()
		{
			// Each removal is skipped when its callback is null, so calling this before
			// AddDelegates, or twice in a row, does nothing.
			if(_enableColumnACallback != null)
			{
				EventDelegate.Remove(enableColumnA.onChange, _enableColumnACallback);
			}

			if(_enableColumnBCallback != null)
			{
				EventDelegate.Remove(enableColumnB.onChange, _enableColumnBCallback);
			}

			if(_enableColumnCCallback != null)
			{
				EventDelegate.Remove(enableColumnC.onChange, _enableColumnCCallback);
			}

			if(_enableColumnDCallback != null)
			{
				EventDelegate.Remove(enableColumnD.onChange, _enableColumnDCallback);
			}

			if(_hideOnMapScrollCallback != null)
			{
				EventDelegate.Remove(hideOnMapScroll.onChange, _hideOnMapScrollCallback);
			}
			
			if(_tapToAttackCallback != null)
			{
				EventDelegate.Remove(tapToAttack.onChange, _tapToAttackCallback);
			}

			if(_tapToRepairCallback != null)
			{
				EventDelegate.Remove(tapToRepair.onChange, _tapToRepairCallback);
			}

			// Clearing the fields marks the delegates as detached, which makes a repeated
			// RemoveDelegates a no-op and lets AddDelegates start fresh.
			_enableColumnACallback		= null;
			_enableColumnBCallback		= null;
			_enableColumnCCallback		= null;
			_enableColumnDCallback		= null;
			_hideOnMapScrollCallback	= null;
			_tapToAttackCallback		= null;
			_tapToRepairCallback		= null;
		}
	}
}
