/*
 * Builds a settings menu of heading groups, each holding a one-column list of detail selectors,
 * from serializable info arrays. UISettingsMenu.BuildMenu destroys the old groups, instantiates a
 * group prefab per SettingsGroupInfo in sortOrder, and has each group build its selectors. Each
 * selector finds its enclosing UISettingsGroup in Initialize, anchors its sprite to that group's
 * widget, and reports toggle changes to the group. The group tracks one active selector and
 * deselects the previous one when another is chosen, and turning its heading off clears all of its
 * selectors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Unity;
using UnityEngine;


public class UISettingsDetailSelectorChangedEventArgs : EventArgs
{
   public UISettingsDetailSelectorChangedEventArgs()
   {
   }
}

/// <summary>
/// One selectable row; it needs a sprite and a toggle on the same object and a UISettingsGroup
/// among its ancestors.
/// </summary>
[RequireComponent(typeof (UISprite))]
[ExecuteInEditMode]
[RequireComponent(typeof(UIToggle))]
public class UISettingsDetailSelector : MonoBehaviour
{
   public string labelText;
   public UILabel label;
   
   /// <summary>
   /// Not serialized; set it in the editor to re-run UpdateAnchors on the next Update.
   /// </summary>
   [NonSerialized]
   public bool update = false;

   protected UISprite mSprite;
   protected UIToggle mToggle;
   public UISettingsGroup mSettingsGroup;
   public UIWidget mSettingsWidget;

   /// <summary>
   /// The getter reads the label, while the setter also stores labelText so that Start can reapply
   /// it.
   /// </summary>
   public string text
   {
       get { return label != null ? label.text : string.Empty; }
       set
       {
           labelText = value;

           if (label != null)
               label.text = value;
       }
   }


   public bool isSelected
   {
      get { return mToggle.value; }
      // Skips the write when the toggle already holds the value.
      set
      {
         if (mToggle.value == value)
            return;
         mToggle.value = value;

      }
   }

   /// <summary>
   /// Hides the checkmark immediately and deselects, so a re-enabled row starts unselected.
   /// </summary>
   protected void OnDisable()
   {
      mToggle.activeSprite.alpha = 0f;
      isSelected = false;
   }

   /// <summary>
   /// Looks up only the references that are still null, so a second call, as BuildSelectors makes,
   /// repeats no lookup that already succeeded. Without a UISettingsGroup ancestor it logs and then
   /// throws.
   /// </summary>
   public void Initialize()
   {
      if (mSprite == null)
         mSprite = GetComponent<UISprite>();

      if (mToggle == null)
         mToggle = GetComponent<UIToggle>();

      if (mSettingsGroup == null)
         mSettingsGroup = NGUITools.FindInParents<UISettingsGroup>(this.gameObject);

      if (mSettingsGroup != null)
      {
         if (mSettingsWidget == null)
            mSettingsWidget = mSettingsGroup.GetComponent<UIWidget>();
      }
      else
      {
         var ex = new Exception("UISettingsDetailSelector must have an ancester of type UISettingsGroup");
         this.LogE(ex);
         throw ex;
      }

   }

   protected void Awake()
   {
      Initialize();
   }

   /// <summary>
   /// Ties the sprite's left and right anchors to the group's widget; mSprite must already be set
   /// by Initialize.
   /// </summary>
   public void UpdateAnchors()
   {
      if (mSettingsWidget == null)
      {
         this.LogD("mSettingsWidget is null");
         return;
      }
      
      mSprite.leftAnchor.target = mSettingsWidget.transform;
      mSprite.rightAnchor.target = mSettingsWidget.transform;
      mSprite.ResetAnchors();
   }

   public void OnToggleChanged()
   {
      if (mSettingsGroup != null)
      {
         mSettingsGroup.OnDetailSelectorChanged(this, mToggle.value);
      }
   }

   /// <summary>
   /// Reapplies labelText, which also covers a text value that was set while label was null.
   /// </summary>
   protected void Start()
   {
      label.text = labelText;
   }

   protected void Update()
   {
      // Runs in the editor in both edit and play mode.
      if (Application.isEditor)
      {
         if (update)
         {
            update = false;
            UpdateAnchors();
         }
      }
   }

}


/// <summary>
/// In BuildMenu, headingText only goes into the group object's name.
/// </summary>
[Serializable]
public class SettingsGroupInfo
{
   public string headingText;
   public int sortOrder;
   public DetailSelectorInfo[] detailSelectors;
}

/// <summary>
/// In BuildSelectors, text becomes the selector's label and sortOrder sets its build order and name
/// prefix.
/// </summary>
[Serializable]
public class DetailSelectorInfo
{
   public string text;
   public int sortOrder;
   public GameObject[] toggleActivateObjects;
   public GameObject[] toggleDeactivateObjects;
}

[ExecuteInEditMode]
public class UISettingsGroup : MonoBehaviour
{
   public string label;
   public UILabel headingLabel;
   public GameObject detailSelectorRoot;
   public UIToggle headingToggle;

   public Transform selectorRoot;
   public UISettingsDetailSelector detailSelectorPrefab;

   public bool doUpdate = false;

   public DetailSelectorInfo[] detailSelectors;

   protected UIWidget mWidget;

   /// <summary>
   /// Created in Awake; it holds only the selectors made by BuildSelectors.
   /// </summary>
   protected List<UISettingsDetailSelector> selectors;
   /// <summary>
   /// Null while no selector is chosen.
   /// </summary>
   public UISettingsDetailSelector activeSelector;
   
   public bool isSelected
   {
      get { return headingToggle.value; }
      set
      {
         if (headingToggle.value == value)
            return;
         headingToggle.value = value;

      }
   }

   protected void Awake()
   {
      selectors = new List<UISettingsDetailSelector>(10);
      mWidget = this.GetComponent<UIWidget>();
   }

   protected void Start()
   {
      doUpdate = false;
      headingLabel.text = label;
   }

   public void OnDisable()
   {
      headingToggle.activeSprite.alpha = 0f;
      isSelected = false;
   }

   /// <summary>
   /// Destroys every selector under the root, including inactive ones, then adds a temporary
   /// one-column table, instantiates the prefab once per info in ascending sortOrder, lays the rows
   /// out once and removes the table. Awake must have run first, and detailSelectorPrefab must be
   /// set.
   /// </summary>
   public void BuildSelectors(DetailSelectorInfo[] detailInfo)
   {
      selectors.Clear();
      var children = detailSelectorRoot.GetComponentsInChildren<UISettingsDetailSelector>(true);
      foreach (var child in children)
         NGUITools.DestroyImmediate(child.gameObject);
      var table = detailSelectorRoot.gameObject.AddComponent<UITable>();
      table.columns = 1;
      table.direction = UITable.Direction.Down;
      // Rows are ordered by object name, which is set below to the sortOrder followed by the text.
      table.sorting = UITable.Sorting.Alphabetic;
      table.hideInactive = true;


      this.LogD(string.Format("-----creating selectors-----"));
      foreach (var option in detailInfo.OrderBy(s => s.sortOrder))
      {
         var selectorObject = NGUITools.AddChild(detailSelectorRoot.gameObject, detailSelectorPrefab.gameObject);
         var selector = selectorObject.GetComponent<UISettingsDetailSelector>();
         // Called explicitly so that mSprite and the group widget exist before UpdateAnchors.
         selector.Initialize();
         selector.text = option.text;
         selectors.Add(selector);
         selector.UpdateAnchors();
         selector.name = string.Format("{0} - {1}",option.sortOrder,option.text);

      }

      table.Reposition();
      // The table exists only for this single layout pass; the rows keep their positions
      // afterward.
      NGUITools.DestroyImmediate(table);

   }

   protected void Update()
   {
      // don't do this at runtime.
      if (Application.isEditor && !Application.isPlaying)
      {
         if (doUpdate)
         {
            doUpdate = false;

            headingLabel.text = label;
         }
      }
   }

   /// <summary>
   /// Clears activeSelector before deselecting, so the change reports that follow find no active
   /// selector.
   /// </summary>
   public void ResetDetailSelectors()
   {
      activeSelector = null;
      if (selectors != null)
         selectors.ForEach(s => s.isSelected = false );
   }


   /// <summary>
   /// Turning the heading off clears every detail selector in the group.
   /// </summary>
   public void OnToggleChanged()
   {
      if (!isSelected)
      {
         ResetDetailSelectors();
      }
   }

   /// <summary>
   /// With A active, selecting B deselects A and makes B active; turning A off clears
   /// activeSelector; turning off a selector that is not active changes nothing.
   /// </summary>
   public void OnDetailSelectorChanged(UISettingsDetailSelector selector, bool value)
   {
      if (activeSelector == null || activeSelector.Equals(selector))
      {
         activeSelector = value ? selector : null;
      }
      else if (value == true)
      {
         activeSelector.isSelected = false;
         activeSelector = selector;
      }
   }

}

/// <summary>
/// Builds the whole menu on demand; it needs a UITable on the same object.
/// </summary>
public class UISettingsMenu : MonoBehaviour
{
   public string headingText;

   public UISettingsGroup settingsGroupPrefab;
   public UISettingsDetailSelector detailSelectorPrefab;
   public GameObject optionsRoot;

   public SettingsGroupInfo[] settingGroupInfos;

   protected UITable mTable;


   [ContextMenu("Build")]
   public void BuildMenu()
   {

      // remove old stuff
      var settingsGroups = optionsRoot.GetComponentsInChildren<UISettingsGroup>(true);
      foreach (var child in settingsGroups)
         NGUITools.DestroyImmediate(child.gameObject);

      foreach (var group in settingGroupInfos.OrderBy(g => g.sortOrder))
      {

         var groupObject = NGUITools.AddChild(optionsRoot.gameObject, settingsGroupPrefab.gameObject);
         var options = groupObject.GetComponent<UISettingsGroup>();
         // Assigned before BuildSelectors, which instantiates this prefab.
         options.detailSelectorPrefab = detailSelectorPrefab;
         options.BuildSelectors(group.detailSelectors);
         options.name = string.Format("{0} - {1}", group.sortOrder, group.headingText);
      }

      var table = this.GetComponent<UITable>();
      table.Reposition();

   }

   protected void Awake()
   {
      mTable = this.GetComponent<UITable>();
   }


   protected void Start()
   {
   }
	

   protected void Update()
   {
   }

}
