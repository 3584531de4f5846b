/*
 * Lets tests add players to the private dictionary of PlayerCollection, reached by reflection and
 * keyed by player ID.
 */
using System.Collections.Generic;
using System.Reflection;
using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Unity {
	public class MockPlayerCollection : PlayerCollection {
		
		private static readonly FieldInfo _fldValues;
		
		static MockPlayerCollection()
		{
			_fldValues = typeof (PlayerCollection).GetField("_values", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
		}

		/// <summary>
		/// Reads the base's own dictionary on each access, so additions made through it are seen by
		/// the base class.
		/// </summary>
		public Dictionary<int, ClientPlayer> moqValues {
			get { return _fldValues.GetValue(this) as Dictionary<int, ClientPlayer>; }
		}

		public MockPlayerCollection( IGameState state )
			: base( state ) {
		}

		/// <summary>
		/// Dictionary.Add throws if a player with the same ID is already present.
		/// </summary>
		public void AddPlayer(MockClientPlayer player) {
			moqValues.Add(player.ID, player);
		}
	}
}
