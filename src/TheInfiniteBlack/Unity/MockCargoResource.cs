/*
 * Test double for CargoResource whose resource type and count are written into the base's private
 * fields by reflection. Its click and long-press first run optional test callbacks and then the
 * normal handling.
 */
using System.Reflection;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Unity {
	
	public class MockCargoResource : CargoResource {
		private static readonly FieldInfo _fldResourceType;
		private static readonly FieldInfo _fldResourceCount;

		/// <summary>
		/// Lookups run once for the type and are shared by every instance.
		/// </summary>
		static MockCargoResource()
		{
			_fldResourceType = typeof(CargoResource).GetField("_resource", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
			_fldResourceCount = typeof(CargoResource).GetField("_count", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);

		}

		#region Reflection Setters
		
		/// <summary>
		/// Write-only setter that stores the value in the private field by reflection, without
		/// going through any base-class member.
		/// </summary>
		public ResourceType resourceType {
			set { _fldResourceType.SetValue(this, value); }
		}

		public int resourceCount {
			set { _fldResourceCount.SetValue(this, value); }
		}
		#endregion


		public System.Action onClick;
		
		public MockCargoResource( IGameState state, int id )
			: base( state, id )
		{}

		public override void OnClick() {
			if( onClick != null ) onClick();
			
			base.OnClick();
		}

		public System.Action onLongPress;

		/// <summary>
		/// A null callback is skipped, and base.OnLongPress runs afterwards in either case.
		/// </summary>
		public override void OnLongPress() {
			if( onLongPress != null ) onLongPress();
			
			base.OnLongPress();
		}


	}// end public class MockCargoResource
}
