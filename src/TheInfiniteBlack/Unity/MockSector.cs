/*
 * Sector test double built from coordinates and a rift flag. Chainable setters write its status
 * and class into private fields, and public wrappers call the base's player add and remove.
 */
using System.Collections.Generic;
using System.Reflection;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Unity
{
	public class MockSector : Sector
	{
		private static readonly FieldInfo _fldPlayers;
		private static readonly FieldInfo _fldStatus;
		private static readonly FieldInfo _fldClass;
		
		static MockSector()
		{
			_fldPlayers = typeof(Sector).GetField("_players", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
			_fldStatus = typeof(Sector).GetField("_status", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
			_fldClass = typeof(Sector).GetField("_class", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
		}
		
		/// <summary>
		/// The base's own private _players list, read by reflection on each access, so changes made
		/// through it are seen by the base.
		/// </summary>
		public List<ClientPlayer> moqPlayers { 
			get { return _fldPlayers.GetValue(this) as List<ClientPlayer>; }
		}

		private readonly bool _isRift;
		/// <summary>
		/// Overrides Rift with the value fixed at construction.
		/// </summary>
		public override bool Rift { get { return _isRift; } }


		public MockSector(int x, int y, bool isRift)
			: base(x, y)
		{
			_isRift = isRift;
		}

		/// <summary>
		/// Returns this so calls chain, for example new MockSector(0, 0,
		/// false).SetStatus(s).SetClass(c).
		/// </summary>
		public MockSector SetStatus( SectorStatus status ) {
			_fldStatus.SetValue(this, status);
			return this;
		}

		public MockSector SetClass( SectorClass sectorClass ) {
			_fldClass.SetValue(this, sectorClass);
			return this;
		}

		public void AddPlayer( ClientPlayer player ) {
			base.Add(player);
		}

		public void RemovePlayer( ClientPlayer player ) {
			base.Remove(player);
		}
	}
}
