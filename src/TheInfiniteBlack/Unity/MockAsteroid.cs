/*
 * Builds test asteroids: each takes a fresh id from the proxy's shared counter and a randomly
 * chosen class.
 */
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Unity {
	/// <summary>
	/// Test double asteroid of a random material and grade.
	/// </summary>
	public class MockAsteroid : Asteroid {
		public MockAsteroid( IGameState state, int id )
			: base( state, id ) {
		}

		public static MockAsteroid GenerateRandom( IGameState state ) {
			var mock = new MockAsteroid( state, MockTibProxy.nextEntityId );
			// The integer overload of Random.Range excludes its maximum, so the +1 lets
			// DarkMatter_IV be picked.
			mock.SetClass( (AsteroidClass)UnityEngine.Random.Range( (int)AsteroidClass.Rock_I, (int)AsteroidClass.DarkMatter_IV + 1 ) );
			return mock;
		}
	}
}
