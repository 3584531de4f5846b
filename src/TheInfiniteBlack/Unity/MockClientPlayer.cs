/*
 * Test player that adds itself to the mock game state's player collection when constructed, and
 * whose name is written into ClientPlayer's private _name field.
 */
using System.Reflection;
using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Unity {
	
	public class MockClientPlayer : ClientPlayer {
		private static readonly FieldInfo _fldName;

		public MockClientPlayer( IGameState state, int id )
			: base( state, id ) {
			// MockTibProxy.MockInstance and its game state must exist before any player is built,
			// and an ID already in the collection makes the dictionary add throw.
			MockTibProxy.MockInstance.moqGameState.AddPlayer( this );
		}

		static MockClientPlayer() {
			_fldName = typeof( ClientPlayer ).GetField( "_name", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance );
			
			if( _fldName == null ) throw new System.Exception( "Name FieldInfo is null" );
		}

		public static MockClientPlayer GenerateRandom( IGameState state ) {
			MockClientPlayer mock = new MockClientPlayer( state, MockTibProxy.nextEntityId );

			mock.SetPlayerName( FakeNames.GetRandom() );
			return mock;
		}

		public string moqName { get; private set; }

		public MockClientPlayer SetPlayerName( string name ) {
			moqName = name;
			_fldName.SetValue( this, moqName );
			return this;
		}
    }
}
