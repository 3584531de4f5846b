using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Client.Events;

namespace TheInfiniteBlack.Unity {
	/// <summary>
	/// The proxy with no server: a login builds a MockGameState on a MockNetwork and a
	/// MockConfigManager, puts the own random mock ship in a mock sector with some cargo and logs
	/// in. The testers add mock entities, players and events through MockInstance.
	/// </summary>
	public class MockTibProxy : TibProxy {
		private static int _lastEntityId;

		public static MockTibProxy MockInstance {
			get { return Instance as MockTibProxy; }
		}

		/// <summary>
		/// A new entity (and player) id each time it is read.
		/// </summary>
		public static int nextEntityId {
			get { return ++_lastEntityId; }
		}

		public MockGameState moqGameState { get; private set; }

		public MockLocalEntities localEntities {
			get { return moqGameState.moqLocal; }
		}

		public override void Login( sbyte serverId, string accountName, string password ) {
			Disconnect( "New Login", true );
			this.serverId = serverId;
			accountManager = new MockConfigManager();
			moqGameState = new MockGameState( this, new MockNetwork(), accountManager, new LoginRequest( serverId, accountName, password, false, false, clientVersion, distribution ) );
			_game = moqGameState;
			gameState = moqGameState;

			var home = new MockSector( Sector.SolX, Sector.SolY, false );
			moqGameState.SetMyLocation( home );
			var myShip = MockShip.GenerateRandom( moqGameState );
			myShip.moqPlayer.SetPlayerName( accountName );
			myShip.SetLocation( home );
			localEntities.AddEntity( new MockCargoMoney( moqGameState, nextEntityId ) { CreditAmt = 500 } );
			localEntities.AddEntity( new MockCargoResource( moqGameState, nextEntityId ) { resourceType = ResourceType.Metals, resourceCount = 20 } );
			moqGameState.ExecuteOnLogin( myShip.moqPlayer, myShip );
			// What the server sends after a login: the map starts on it.
			Show( new LocationChangedEventArgs( moqGameState ) );
		}
	}
}
