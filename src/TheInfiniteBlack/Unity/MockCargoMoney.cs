/*
 * Test double for CargoMoney whose amounts are written straight into private fields of
 * CargoResource by reflection. Its click and long-press first run optional test callbacks and then
 * the normal handling.
 */
using System.Reflection;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Unity {
	
	public class MockCargoMoney : CargoMoney {
		
		private static readonly FieldInfo _fldBlackDollarAmt;
		private static readonly FieldInfo _fldCreditAmt;

		/// <summary>
		/// Field lookups run once for the type and are shared by every instance.
		/// </summary>
		static MockCargoMoney()
		{
			_fldBlackDollarAmt = typeof(CargoResource).GetField("_blackDollars", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
			_fldCreditAmt = typeof(CargoResource).GetField("_credits", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
		}

		#region Reflection Setters
		
		/// <summary>
		/// Write-only setter that stores the value in the private field by reflection, without
		/// going through any base-class member.
		/// </summary>
		public int BlackDollarAmt {
			set { _fldBlackDollarAmt.SetValue(this, value); }
		}

		public int CreditAmt {
			set { _fldCreditAmt.SetValue(this, value); }
		}
		#endregion


		public System.Action onClick;

		public MockCargoMoney( IGameState state, int id )
			: base( state, id )
		{
		}

		/// <summary>
		/// A null callback is skipped, and base.OnClick runs afterwards in either case.
		/// </summary>
		public override void OnClick() {
			if( onClick != null ) onClick();
			
			base.OnClick();
		}

		public System.Action onLongPress;
		
		public override void OnLongPress() {
			if( onLongPress != null ) onLongPress();
			
			base.OnLongPress();
		}
		
		
	}// end public class MockCargoMoney
}
