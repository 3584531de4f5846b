/*
 * Runs in edit mode and rebuilds a list of toggle controls from the filters array each time the
 * update flag is set. A rebuild sets the heading, destroys the previous toggles, adds one prefab
 * copy per filter in ascending sortOrder, and then repositions the table.
 */
using UnityEngine;
using System.Linq;
using TheInfiniteBlack.Unity.UI;

[ExecuteInEditMode]
public class UIToggleFilterGroup : MonoBehaviour
{
   [System.Serializable]
   public class FilterInfo
   {
      public string label;
      public bool initialState;
      public int sortOrder;
      public UISwitchControl toggle;
   }
   public string label;
   public int sortOrder;
   public GameObject togglePrefab;

   public bool update = false;
   public UITable optionsRoot;
   public UILabel headingLabel;

   public FilterInfo[] filters;

   protected void Awake()
   {

   }


	// Use this for initialization
	protected void Start ()
   {
	}
	
	// Update is called once per frame
	protected void Update ()
   {
      if (update)
      {
         // The flag is cleared first, so each request triggers one rebuild rather than a rebuild
         // every frame.
         update = false;
         headingLabel.text = label;

         foreach (var filter in filters)
         {
            var oldToggle = filter.toggle;
            // The reference is dropped before the destroy, so a filter never keeps pointing at a
            // destroyed toggle.
            filter.toggle = null;

            if (oldToggle != null)
               NGUITools.DestroyImmediate(oldToggle.gameObject);
         }

         var sortIndex = 0;
         foreach (var filter in filters.OrderBy(o => o.sortOrder))
         {

            var toggle = NGUITools.AddChild(optionsRoot.gameObject, togglePrefab);
            var controller = toggle.GetComponent<UISwitchControl>();
            controller.value = filter.initialState;
            controller.controlLabel.text = filter.label;
            // The name carries the sort position: sortOrder values 5, 2 and 9 get the prefixes 1,
            // 0 and 2.
            controller.name = string.Format("{0} - {1}", sortIndex++,filter.label);
            
            filter.toggle = controller;
         }

         optionsRoot.Reposition();
      }
	}
}
