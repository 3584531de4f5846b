/*
 * Exposes the protected add, remove and set operations of LocalEntities to tests, and reads its
 * private _values list by reflection for bulk exit and clear.
 */
using System.Collections.Generic;
using System.Reflection;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Unity {
    public class MockLocalEntities : LocalEntities {
        private static readonly FieldInfo _fldValues;

        static MockLocalEntities() {
            _fldValues = typeof ( LocalEntities ).GetField( "_values", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance );
			
			if(_fldValues==null) throw new System.Exception("Values FieldInfo is null");
        }

        public MockLocalEntities( MockGameState state )
            : base( state ) {
        }
		
		/// <summary>
		/// Returns the list the base holds, not a copy, so any change made through it is seen by
		/// the base class.
		/// </summary>
		public List<Entity> moqList { 
			get { return _fldValues.GetValue(this) as List<Entity>; }
		}

        public void AddRange( List<Entity> values ) {
            foreach ( Entity entity in values )
                AddEntity( entity );
        }

        public void AddEntity( Entity value ) {
            base.Add( value );
        }

        public void RemoveEntity( Entity value, EntityExitType type, Direction dir ) {
			base.Remove(value, type, dir);
        }

        public void ExitAll() {
            foreach ( Entity entity in moqList )
                RemoveEntity( entity, EntityExitType.Left, Direction.None );
        }

        /// <summary>
        /// Empties the base list directly rather than through base.Remove, so no exit type or
        /// direction is passed for the removed entities.
        /// </summary>
        public void ClearLocal() {
            moqList.Clear();
        }

        public void SetLocal( List<Entity> values ) {
            base.Set( values );
        }
    }
}
