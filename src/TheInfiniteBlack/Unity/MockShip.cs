/*
 * Ship test double whose class, PvP flag and XP are written into Ship's private fields by
 * reflection, while its owning player goes into a private field of Ship's base type.
 * GenerateRandom builds a ship with a random owner. SetLocation moves that owner and adds the ship
 * to the local entities when the sector is the game state's current one.
 */
using System.Reflection;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Unity {
	
	public class MockShip : Ship
	{
		
		private static readonly FieldInfo _fldShipClass;
		private static readonly FieldInfo _fldPvPFlag;
		private static readonly FieldInfo _fldXp;
		private static readonly FieldInfo _fldPlayer;

		public MockShip( IGameState state, int id )
			: base( state, id )
		{
		}
		
		/// <summary>
		/// Any missing field throws during type initialization, so the problem shows on first use
		/// of MockShip rather than inside a setter.
		/// </summary>
		static MockShip()
		{
			_fldShipClass = typeof(Ship).GetField("_class", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
			_fldPvPFlag = typeof(Ship).GetField("_pvpFlag", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
			_fldXp = typeof(Ship).GetField("_xp", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
			_fldPlayer = typeof(Ship).BaseType.GetField("_player", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance); 	// _player is a field of the base type
			
			if(_fldShipClass==null) throw new System.Exception("ShipClass FieldInfo is null");
			if(_fldPvPFlag==null) throw new System.Exception("PvPFlag FieldInfo is null");
			if(_fldXp==null) throw new System.Exception("Xp FieldInfo is null");
			if(_fldPlayer==null) throw new System.Exception("Player FieldInfo is null");
		}

		/// <summary>
		/// Integer Random.Range excludes its maximum, so xp is 0 to 99999 and shipClass is 0 to 17;
		/// the random owner's constructor also registers that owner with the mock game state.
		/// </summary>
		public static MockShip GenerateRandom( IGameState state ) {
			var mock = new MockShip( state, MockTibProxy.nextEntityId ) { xp=UnityEngine.Random.Range( 0, 100000 ), shipClass=(ShipClass)UnityEngine.Random.Range( 0, 18 ) };
			mock.SetPlayer( MockClientPlayer.GenerateRandom( state ) );
			return mock;
		}

		#region Reflection Setters
		public ShipClass shipClass {
			set { _fldShipClass.SetValue( this, value ); }
		}

		public bool pvpFlag {
			set { _fldPvPFlag.SetValue( this, value ); }
		}
		
		public int xp {
			set { _fldXp.SetValue( this, value ); }
		}
		#endregion


		public MockClientPlayer moqPlayer { get; private set; }

		/// <summary>
		/// Keeps moqPlayer and the base field on the same object, which SetLocation depends on.
		/// </summary>
		public MockShip SetPlayer( MockClientPlayer player ) {
			moqPlayer = player;
			_fldPlayer.SetValue( this, moqPlayer );
			return this;
		}

		/// <summary>
		/// Must be called after SetPlayer, since it writes the sector into moqPlayer.Location.
		/// </summary>
		public MockShip SetLocation( MockSector sector ) {
			moqPlayer.Location = sector;
			
			// see if this ship is at the player's location
			if( TibProxy.gameState!=null && ReferenceEquals( TibProxy.gameState.MyLoc, sector ) )
				MockTibProxy.MockInstance.moqGameState.moqLocal.AddEntity( this );
			
			return this;
		}
		
		public System.Action onClick;
		
		public override void OnClick() {
			if( onClick != null ) onClick();
			
			base.OnClick();
		}

		public System.Action onLongPress;
		
		public override void OnLongPress() {
			if( onLongPress != null ) onLongPress();
			
			base.OnLongPress();
		}
		
	}// end public class MockShip
}
