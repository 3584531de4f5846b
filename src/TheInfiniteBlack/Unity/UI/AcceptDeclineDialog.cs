/*
 * Yes/no dialog filled either from Show arguments or from the proxy's accept/decline event. Each
 * path sets the message and adds listeners that run their action and then hide the dialog, and
 * OnHide clears both the listeners and the text.
 */
using System;
using Spellbook.Unity;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity.UI;

namespace TheInfiniteBlack.Unity.UI 
{
	
	public class AcceptDeclineDialog : DialogBase
	{
		
		public UILabel messageText;
		
		public SBUIButton acceptButton;
		public SBUIButton declineButton;

		/// <summary>
		/// Expects the message, then an optional accept callback, then an optional decline
		/// callback, so {"Quit?", cb} gives onAccept = cb and leaves onDecline null. Wrong types
		/// throw InvalidCastException. Returns false, which Show passes on to
		/// DialogManager.ShowingDialog.
		/// </summary>
		protected override bool ProcessArgs( object[] args ) {
			//string message, EventDelegate.Callback onAccept, EventDelegate.Callback onDecline
			if( args.Length < 1 || args.Length > 3 )
				throw new ArgumentException();

			EventDelegate.Callback onAccept = null, onDecline = null;

			if( 2 <= args.Length )
				onAccept = (EventDelegate.Callback)args[1];

			if( 3 <= args.Length )
				onDecline = (EventDelegate.Callback)args[2];

			Show_Internal((string)args[0], onAccept, onDecline);

			return false;
		}

		/// <summary>
		/// Listeners build up on the buttons until OnHide clears them.
		/// </summary>
		private void Show_Internal( string message, EventDelegate.Callback onAccept, EventDelegate.Callback onDecline ) {

			messageText.text = message;
			EventDelegate.Add(acceptButton.onClick, () => {
				if( onAccept != null ) onAccept();
				Hide();
			});
			EventDelegate.Add(declineButton.onClick, () => {
				if( onDecline != null ) onDecline();
				Hide();
			});
		}

		protected override void OnRegisterEventHandlers() {
		}

		protected override void OnUnRegisterEventHandlers() {
			TibProxy.Instance.onAcceptDeclineWindowsEvent -= TibProxy_onAcceptDeclineWindowsEvent;
		}

		protected override void OnAwake() {
			base.OnAwake();
			
			messageText.text = string.Empty;
		}
		
		/// <summary>
		/// Removing the handler before adding it keeps a single subscription even when OnInitialize
		/// runs again after Cleanup.
		/// </summary>
		protected override void OnInitialize() {
			base.OnInitialize();
			
			TibProxy.Instance.onAcceptDeclineWindowsEvent -= TibProxy_onAcceptDeclineWindowsEvent;
			TibProxy.Instance.onAcceptDeclineWindowsEvent += TibProxy_onAcceptDeclineWindowsEvent;
		}

		protected override void OnCleanup() {
			base.OnCleanup();
			
			TibProxy.Instance.onAcceptDeclineWindowsEvent -= TibProxy_onAcceptDeclineWindowsEvent;
		}

		protected override void OnHide()
		{
			base.OnHide();
			
			acceptButton.onClick.Clear();
			declineButton.onClick.Clear();
			
			messageText.text = string.Empty;
		}
		
		void TibProxy_onAcceptDeclineWindowsEvent( object sender, AcceptDeclineWindowEventArgs e )
		{
			messageText.text = e.Text;
			
			EventDelegate.Add(acceptButton.onClick, () => {
				e.Accept();
				Hide();
			});
			EventDelegate.Add(declineButton.onClick, () => {
				e.Decline();
				Hide();
			});
			
			// The event path skips Show and ProcessArgs, and instead registers with DialogManager
			// and runs OnShow directly.
			DialogManager.ShowingDialog(this, false);
			OnShow();
		}
	}
}
