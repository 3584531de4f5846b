/*
 * Scales the entity list from the player's stored setting and writes each new multiplier back to
 * that setting. Initialization waits until settings exist, and closing the scale dialog saves all
 * account data so the chosen scale is kept.
 */
using System;
using TheInfiniteBlack.Unity.UI;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class EntityListScaler : AdjustableScale
    {
        public EntityListScaler():base(){}

        public override float initialValue{ get {return TibProxy.mySettings.EntityList.Scale;} } 

        public event EventHandler onUpdateScale;

        public override void UpdateScale( float scaleMultiplier)
        {
            base.UpdateScale(scaleMultiplier);

            // Stores the raw multiplier, not its inverse, which is the value initialValue reads
            // back.
            TibProxy.mySettings.EntityList.Scale = scaleMultiplier;

            if( onUpdateScale != null )
            {
                onUpdateScale(this, new EventArgs());
            }
        }

        protected override void OnInitialize()
        {
            if (TibProxy.mySettings == null)
            {
                return;
            }

            base.OnInitialize();
        }

        protected override void OnDialogClose()
        {
            if (TibProxy.accountManager != null)
            {
                TibProxy.accountManager.SaveAll();
            }
        }
    }
}
