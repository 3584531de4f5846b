/*
 * Binds a CombatFilter by passing its Units and Attacks parts to two child view models and
 * unbinding both together. It registers no delegates of its own.
 */
using TheInfiniteBlack.Library.Client.Settings;

namespace TheInfiniteBlack.Unity.SettingsUI
{
	public class CombatFilterViewModel : DataBindingBase<CombatFilter>
	{
		public UnitFilterViewModel	unitFilters;
		public AttackFilterViewModel attackFilters;
		
		#region implemented abstract members of DataBindingBase

		protected override void BindData()
		{
			unitFilters.Bind(mData.Units);
			attackFilters.Bind(mData.Attacks);
		}

		protected override void UnBindData()
		{
			unitFilters.UnBind();
			attackFilters.UnBind();
		}

		protected override void AddDelegates()
		{
		
		}

		protected override void RemoveDelegates()
		{

		}
		
		#endregion
	}
}
