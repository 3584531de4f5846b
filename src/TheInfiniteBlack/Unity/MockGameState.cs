/*
 * GameState test double that replaces the base's private player and local-entity collections with
 * mock versions at construction. Chainable helpers then set the location, account and login state
 * through reflection.
 */
using System.Reflection;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Client.Settings;

namespace TheInfiniteBlack.Unity {
	public class MockGameState : GameState
	{
		private static readonly PropertyInfo _propIsLoggedIn;
		private static readonly FieldInfo _fldLocal;
		private static readonly FieldInfo _fldPlayers;
		private static readonly FieldInfo _fldMyAccount;
		private static readonly FieldInfo _fldMyLoc;

		
		static MockGameState()
		{
			_propIsLoggedIn = typeof(GameState).GetProperty ("IsLoggedIn");
			_fldLocal = typeof (GameState).GetField("_local", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
			_fldPlayers = typeof (GameState).GetField("_players", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
			_fldMyLoc = typeof (GameState).GetField("_myLoc", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
			_fldMyAccount = typeof (GameState).GetField("_myAccount", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
		}


		public MockGameState( IUserInterface ui, INetwork net, AccountManager accounts, LoginRequest login )
			: base( ui, net, accounts, login )
		{
			// The mocks are built after the base constructor has run, then written into _local and
			// _players, so the base class and the moq properties refer to the same objects.
			moqPlayers = new MockPlayerCollection(this);
			moqLocal = new MockLocalEntities(this);
			
			_fldLocal.SetValue(this, moqLocal);
			_fldPlayers.SetValue(this, moqPlayers);
		}

		public MockSector moqMyLoc { get; private set; }

		public MockPlayerCollection moqPlayers { get; private set; }

		public MockLocalEntities moqLocal { get; private set; }

		#region Helper Methods

		/// <summary>
		/// Keeps moqMyLoc and the base _myLoc field pointing at the same sector, and returns this
		/// so calls can be chained.
		/// </summary>
		public MockGameState SetMyLocation( MockSector location ) {
			moqMyLoc = location;
			_fldMyLoc.SetValue(this, moqMyLoc);
			return this;
		}

		public MockGameState SetMyAccount( Account testAccount ) {
			_fldMyAccount.SetValue(this, testAccount);
			return this;
		}

		/// <summary>
		/// Replaces the instance created in the constructor, updating both moqLocal and the base
		/// field so they stay the same object.
		/// </summary>
		public MockGameState SetLocalEntities( MockLocalEntities local ) {
			moqLocal = local;
			_fldLocal.SetValue(this, moqLocal);
			return this;
		}


		#region Public Wrappers

		/// <summary>
		/// IsLoggedIn is set before base.OnLogin runs, so any code that OnLogin reaches already
		/// sees the game state as logged in.
		/// </summary>
		public void ExecuteOnLogin( MockClientPlayer myPlayer, MockShip myShip ) {
			_propIsLoggedIn.SetValue(this, true, null);
			base.OnLogin(myPlayer, myShip);
		}

		#endregion

		#endregion

		public MockGameState AddPlayer(MockClientPlayer player) {
			moqPlayers.AddPlayer(player);
			return this;
		}
	}
}
