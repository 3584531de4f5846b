/*
 * ConfigManager whose account load and save reach the disk only when the matching flag is set, and
 * otherwise just log that the step was skipped.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity
{
	public class MockConfigManager : ConfigManager
	{
		public bool saveFilesToDisk = false;
		public bool loadFilesFromDisk = false;
		
		public MockConfigManager()
		{
		}

		/// <summary>
		/// Write-only switch that turns disk loading and saving on or off together.
		/// </summary>
		public bool executeDiskIO {
			set {
				saveFilesToDisk = value;
				loadFilesFromDisk = value;
			}
		}

		public override void LoadAccounts ()
		{
			if( loadFilesFromDisk ) base.LoadAccounts ();
			else Debug.Log( string.Format( "MockConfigManager.LoadAccounts() - skipping disk load" ) );
		}

		public override void SaveAccounts ()
		{
			if( saveFilesToDisk ) base.SaveAccounts();
			else Debug.Log( string.Format( "MockConfigManager.SaveAccounts() - skipping disk save" ) );
		}
	}
}
