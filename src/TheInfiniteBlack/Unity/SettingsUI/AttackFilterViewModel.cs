/*
 * Binds one AttackFilter to twelve RelationshipFilterViewModel children, one for each field of the
 * filter. BindData hands each child its matching sub-filter from mData, and UnBindData unbinds all
 * twelve. The children handle their own changes, so this class registers no delegates of its own.
 */
using TheInfiniteBlack.Library.Client.Settings;

namespace TheInfiniteBlack.Unity.SettingsUI
{
	public class AttackFilterViewModel : DataBindingBase<AttackFilter>
	{
		public RelationshipFilterViewModel collide;
		public RelationshipFilterViewModel critical;
		public RelationshipFilterViewModel deflect;
		public RelationshipFilterViewModel degrapple;
		public RelationshipFilterViewModel grapple;
		public RelationshipFilterViewModel graze;
		public RelationshipFilterViewModel hit;
		public RelationshipFilterViewModel miss;
		public RelationshipFilterViewModel ram;
		public RelationshipFilterViewModel repair;
		public RelationshipFilterViewModel splash;
		public RelationshipFilterViewModel stun;

		/// <summary>
		/// Every child must be assigned in the inspector, because an unset field throws a
		/// NullReferenceException here.
		/// </summary>
		protected override void BindData()
		{
			miss.Bind( mData.Miss );
			graze.Bind( mData.Graze );
			hit.Bind( mData.Hit );
			critical.Bind( mData.Critical );
			splash.Bind( mData.Splash );
			repair.Bind( mData.Repair );
			stun.Bind( mData.Stun );
			collide.Bind( mData.Collide );
			deflect.Bind( mData.Deflect );
			ram.Bind( mData.Ram );
			grapple.Bind( mData.Grapple );
			degrapple.Bind( mData.DeGrapple );
		}

		/// <summary>
		/// This mirrors BindData child for child, so adding a filter field means updating both
		/// methods.
		/// </summary>
		protected override void UnBindData()
		{
			miss.UnBind();
			graze.UnBind();
			hit.UnBind();
			critical.UnBind();
			splash.UnBind();
			repair.UnBind();
			stun.UnBind();
			collide.UnBind();
			deflect.UnBind();
			ram.UnBind();
			grapple.UnBind();
			degrapple.UnBind();
		}

		protected override void AddDelegates()
		{
			// nothing to do here
		}

		protected override void RemoveDelegates()
		{
			// nothing to do here
		}
	}
}
