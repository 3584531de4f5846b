/*
 * Inspector harness for the TibProxy singleton, where setting execute runs a login or a disconnect
 * once, and a successful login closes all dialogs.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity
{
	public class TibProxyTester : MonoBehaviour
	{
		public TibProxy proxy;
		
		public Server server;

		public TestCommand command;

		public bool execute = false;

		public string userName = "TestPilot";
		public string userPassword = "<password>";
		
		
		public void Connect()
		{
			// The Server enum value is the server id passed to Login, so Green gives 2.
			TibProxy.Instance.Login((sbyte)server, userName, userPassword);
			// Subscribed and unsubscribed through the singleton, whatever the proxy field holds.
			TibProxy.Instance.onLoginSuccessEvent += proxy_onLoginSuccessEvent;
		}

		/// <summary>
		/// Unsubscribes itself, so the handler runs once for each Connect call.
		/// </summary>
		private void proxy_onLoginSuccessEvent( object sender, LoginSuccessEventArgs e )
		{
			DialogManager.CloseAllDialogs();
			TibProxy.Instance.onLoginSuccessEvent -= proxy_onLoginSuccessEvent;
		}
		
		public void Disconnect()
		{
			TibProxy.Instance.Disconnect("User Disconnect", true);
		}


		/// <summary>
		/// execute is reset before the command runs, so each time it is set only one command runs.
		/// </summary>
		void Update() {
			if( execute ) {
				execute = false;
				
				switch( command ) {
					case TestCommand.Connect:
						Connect();
						break;
					case TestCommand.Disconnect:
						Disconnect();
						break;
				}
			}
		}
		

		public enum Server {
			Red = 0,
			Blue = 1,
			Green = 2,
			Grey = 3
		}

		public enum TestCommand {
			Connect,
			Disconnect
		}
	}
}
