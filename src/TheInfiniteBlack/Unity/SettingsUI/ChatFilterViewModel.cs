/*
 * Two-way binding between a ChatFilter's ten channel flags and ten UISwitchControls. BindData
 * copies each flag into its switch. AddDelegates builds one closure per switch that writes the
 * switch value back to mData on onChange, and keeps each closure in a field so RemoveDelegates can
 * later remove it. UnBindData only removes those delegates.
 */
using TheInfiniteBlack.Unity.UI;
using TheInfiniteBlack.Library.Client.Settings;

namespace TheInfiniteBlack.Unity.SettingsUI
{
	public class ChatFilterViewModel : DataBindingBase<ChatFilter>
	{
		public UISwitchControl	serverSwitch;
		public UISwitchControl	corpSwitch;
		public UISwitchControl	sectorSwitch;
		public UISwitchControl	privateSwitch;
		public UISwitchControl	allianceSwitch;
		public UISwitchControl	eventSwitch;
		public UISwitchControl	alertSwitch;
		public UISwitchControl	marketSwitch;
		public UISwitchControl	marketEventSwitch;
		public UISwitchControl	universeSwitch;

		/// <summary>
		/// These are held so RemoveDelegates can pass EventDelegate.Remove the same callbacks that
		/// AddDelegates registered.
		/// </summary>
		private EventDelegate.Callback _serverCallback;
		private EventDelegate.Callback _corpCallback;
		private EventDelegate.Callback _sectorCallback;
		private EventDelegate.Callback _privateCallback;
		private EventDelegate.Callback _allianceCallback;
		private EventDelegate.Callback _eventCallback;
		private EventDelegate.Callback _alertCallback;
		private EventDelegate.Callback _marketCallback;
		private EventDelegate.Callback _marketEventCallback;
		private EventDelegate.Callback _universeCallback;
		
		protected override void BindData()
		{
			// Data to view: each switch shows the current flag, for example mData.Corp true turns
			// corpSwitch on.
			serverSwitch.value		= mData.Server;
			corpSwitch.value		= mData.Corp;
			sectorSwitch.value		= mData.Sector;
			privateSwitch.value		= mData.Private;
			allianceSwitch.value	= mData.Alliance;
			eventSwitch.value		= mData.Event;
			alertSwitch.value		= mData.Alert;
			marketSwitch.value		= mData.Market;
			marketEventSwitch.value	= mData.MarketEvent;
			universeSwitch.value	= mData.Universe;
		}

		protected override void UnBindData()
		{
			// Unbinding only detaches the write-back callbacks, so the switches keep showing their
			// last values.
			RemoveDelegates();
		}

		protected override void AddDelegates()
		{
			// Each closure reads its switch when the event fires, so turning marketSwitch off sets
			// mData.Market to false.
			_serverCallback			= () => mData.Server		= serverSwitch.value;
			_corpCallback			= () => mData.Corp			= corpSwitch.value;
			_sectorCallback			= () => mData.Sector		= sectorSwitch.value;
			_privateCallback		= () => mData.Private		= privateSwitch.value;
			_allianceCallback		= () => mData.Alliance		= allianceSwitch.value;
			_eventCallback			= () => mData.Event			= eventSwitch.value;
			_alertCallback			= () => mData.Alert			= alertSwitch.value;
			_marketCallback			= () => mData.Market		= marketSwitch.value;
			_marketEventCallback	= () => mData.MarketEvent	= marketEventSwitch.value;
			_universeCallback		= () => mData.Universe		= universeSwitch.value;
			
			// From here on, any switch change writes straight into mData, with no validation or
			// save step in this class.
			EventDelegate.Add( serverSwitch.onChange, _serverCallback );
			EventDelegate.Add( corpSwitch.onChange, _corpCallback );
			EventDelegate.Add( sectorSwitch.onChange, _sectorCallback );
			EventDelegate.Add( privateSwitch.onChange, _privateCallback );
			EventDelegate.Add( allianceSwitch.onChange, _allianceCallback );
			EventDelegate.Add( eventSwitch.onChange, _eventCallback );
			EventDelegate.Add( alertSwitch.onChange, _alertCallback );
			EventDelegate.Add( marketSwitch.onChange, _marketCallback );
			EventDelegate.Add( marketEventSwitch.onChange, _marketEventCallback );
			EventDelegate.Add( universeSwitch.onChange, _universeCallback );
		}

		protected override void RemoveDelegates ()
		{
			// The null checks make RemoveDelegates harmless before AddDelegates has run. The
			// fields are not cleared afterwards, so a later call tries the same removals again.
			if( _serverCallback != null )
			{
				EventDelegate.Remove( serverSwitch.onChange, _serverCallback );
			}

			if( _corpCallback != null )
			{
				EventDelegate.Remove( corpSwitch.onChange, _corpCallback );
			}

			if (_sectorCallback != null)
			{
				EventDelegate.Remove( sectorSwitch.onChange, _sectorCallback );
			}

			if( _privateCallback != null )
			{
				EventDelegate.Remove( privateSwitch.onChange, _privateCallback );
			}

			if( _allianceCallback != null )
			{
				EventDelegate.Remove( allianceSwitch.onChange, _allianceCallback );
			}

			if( _eventCallback != null )
			{
				EventDelegate.Remove( eventSwitch.onChange, _eventCallback );
			}

			if( _alertCallback != null )
			{
				EventDelegate.Remove( alertSwitch.onChange, _alertCallback );
			}

			if( _marketCallback != null )
			{
				EventDelegate.Remove( marketSwitch.onChange, _marketCallback );
			}

			if(_marketEventCallback != null )
			{
				EventDelegate.Remove( marketEventSwitch.onChange, _marketEventCallback );
			}

			if( _universeCallback != null )
			{
				EventDelegate.Remove( universeSwitch.onChange, _universeCallback );
			}
		}
	}
}
