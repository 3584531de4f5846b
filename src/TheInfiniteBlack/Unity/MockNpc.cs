/*
 * NPC test double whose class and level are written into Npc's private fields by reflection. It
 * can be randomized, added to the local entity list when placed in the player's current sector,
 * and given test callbacks for click and long-press.
 */
using System.Reflection;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library;

namespace TheInfiniteBlack.Unity {

	public class MockNpc : Npc {

		public static readonly FieldInfo _fldNpcClass;
		public static readonly FieldInfo _fldNpcLevel;

		public MockNpc( IGameState state, int id )
			: base( state, id )
		{
		}

		/// <summary>
		/// Throws during type initialization if either field is missing, so the problem shows on
		/// first use of MockNpc rather than inside a setter.
		/// </summary>
		static MockNpc() {
			_fldNpcClass = typeof(Npc).GetField("_class", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
			_fldNpcLevel = typeof(Npc).GetField("_level", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
			
			if(_fldNpcClass==null) throw new System.Exception("Npc Class FieldInfo is null");
			if(_fldNpcLevel==null) throw new System.Exception("Npc Level FieldInfo is null");
		}

		/// <summary>
		/// Integer UnityEngine.Random.Range excludes its maximum, so the level is 0 to 3 and the
		/// class is drawn from 0 to 5 or from 10 to 18.
		/// </summary>
		public static MockNpc GenerateRandom( IGameState state ) {
			MockNpc mock = new MockNpc( state, MockTibProxy.nextEntityId ) { npcLevel=(NpcLevel)UnityEngine.Random.Range(0,4) };
			int classType = UnityEngine.Random.Range(0,2);
			switch(classType) {
				case 0:
					mock.npcClass = (NpcClass)UnityEngine.Random.Range(0, 6);
					break;
				case 1:
					mock.npcClass = (NpcClass)UnityEngine.Random.Range(10, 19);
					break;
				case 2:
					mock.npcClass = (NpcClass)UnityEngine.Random.Range(30, 35);
					break;
			}
			return mock;
		}

		#region Reflection Setters
		public NpcClass npcClass {
			set { _fldNpcClass.SetValue(this, value); }
		}

		public NpcLevel npcLevel {
			set { _fldNpcLevel.SetValue(this, value); }
		}
		#endregion

		/// <summary>
		/// The NPC is added only when the sector is the very object TibProxy.gameState.MyLoc
		/// returns; otherwise nothing is stored.
		/// </summary>
		public MockNpc SetLocation( MockSector sector ) {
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

	}// end public class MockNPC
}
