/*
 * Binds a GameEventsFilter by passing its Combat, Chat and Misc parts to three child view models
 * and unbinding them together; it keeps no callbacks of its own, so both delegate hooks are empty.
 */
using TheInfiniteBlack.Library.Client.Settings;
using UnityEngine;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class GameEventsFilterViewModel : DataBindingBase<GameEventsFilter>
    {
        public CombatFilterViewModel combatFilters;
        public ChatFilterViewModel chatFilters;
        public MiscFilterViewModel miscFilters;

		protected override void BindData()
		{
			combatFilters.Bind(mData.Combat);
			chatFilters.Bind(mData.Chat);
			miscFilters.Bind(mData.Misc);
		}

		protected override void UnBindData()
		{
			combatFilters.UnBind();
			chatFilters.UnBind();
			miscFilters.UnBind();
		}

		protected override void AddDelegates()
		{ }

		protected override void RemoveDelegates()
		{}
    }
}
