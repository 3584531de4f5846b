namespace TheInfiniteBlack.Unity {
	/// <summary>
	/// Made-up pilot names for mock players: a first part, a second part and a number.
	/// </summary>
	public static class FakeNames {
		private static readonly string[] _first = { "Red", "Star", "Void", "Iron", "Nova", "Dark", "Sky", "Ion" };
		private static readonly string[] _second = { "Hawk", "Runner", "Fox", "Drifter", "Blade", "Comet", "Wolf", "Sail" };

		public static string GetRandom() {
			return _first[UnityEngine.Random.Range( 0, _first.Length )] + _second[UnityEngine.Random.Range( 0, _second.Length )] + UnityEngine.Random.Range( 1, 1000 );
		}
	}
}
