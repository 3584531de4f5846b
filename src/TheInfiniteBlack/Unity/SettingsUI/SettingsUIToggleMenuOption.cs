/*
 * One selectable entry in a SettingsUIToggleMenuGroup. In Awake it finds a parent group if none is
 * assigned and adds itself to that group's list. A click asks the group to make it the selected
 * option. The group then calls Select or DeSelect, which run the callbacks and turn the
 * GameObjects in activate on or off. Disabling the entry deselects it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class SettingsUIToggleMenuOption : MonoBehaviour
    {
        public SettingsUIToggleMenuGroup parentGroup;
        public List<GameObject> activate;
        [HideInInspector]
        public List<EventDelegate> onSelect;
        [HideInInspector]
        public List<EventDelegate> onDeSelect;

        public bool isSelected = false;

        /// <summary>
        /// The flag is set before the callbacks run, so handlers already see isSelected as true.
        /// </summary>
        public void Select()
        {
            isSelected = true;
            if (EventDelegate.IsValid(onSelect))
            {
                EventDelegate.Execute(onSelect);
            }

            for (int a = 0; a < activate.Count; a++)
            {
                NGUITools.SetActiveSelf(activate[a], true);
            }
        }

        public void DeSelect()
        {
            isSelected = false;
            if (EventDelegate.IsValid(onDeSelect))
            {
                EventDelegate.Execute(onDeSelect);
            }

            for (int a = 0; a < activate.Count; a++)
            {
                NGUITools.SetActiveSelf(activate[a], false);
            }
        }

        public void OnClick()
        {
            // Don't bother clicking if we're already on screen
            if (isSelected)
                return;

            Debug.Log(string.Format("SettingsUIToggleMenuOption.OnClick() - {0}", this.name));
            if (parentGroup != null)
            {
                // The group's setter deselects the previous option before it calls Select on this
                // one.
                parentGroup.selectedOption = this;
            }
        }

    protected void Awake()
    {
            // Make sure we've been assigned to a group
            if (parentGroup == null)
            {
               // Used only when no group is assigned in the inspector. If no parent has a group
               // either, the option never joins one and clicks do nothing.
               parentGroup = NGUITools.FindInParents<SettingsUIToggleMenuGroup>(this.gameObject);
            }
            if (parentGroup != null)
            {
                parentGroup.groupOptions.Add(this);
            }
        }

    protected void OnEnable()
    {

    }

    protected void Start()
    {

    }

    protected void OnDisable()
    {
            // De-select ourselves when hiding, so the options become available when we open again
            // Useful for when the UI's hidden in a menu-based hiearchy.
            DeSelect();
        }
    }

}
