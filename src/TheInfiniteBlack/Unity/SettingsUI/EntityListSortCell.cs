/*
 * List cell for one sortable filter entry. Awake caches its selectable button, its
 * SortedToggleFilterViewModel and the nearest EntityListSortController above it. Binding passes
 * the filter to the view model and renames the GameObject with a zero-padded sort prefix plus
 * filterName. Selecting the cell reports it to the controller, and deselecting sets the button
 * back to Normal.
 */
using UnityEngine;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Unity.UI;

namespace TheInfiniteBlack.Unity.SettingsUI
{
	[RequireComponent( typeof( UISelectableButton ) )]
	[RequireComponent( typeof( SortedToggleFilterViewModel ) )]
	public class EntityListSortCell : MonoBehaviour
	{
		public UILabel					label;
		
		private UISelectableButton		_btn;
		private SortedToggleFilterViewModel	_vm;
		public  string					filterName;
		
		private EntityListSortController _controller;
		private UICenterOnChild			_centerOnChild;
		
		public int						sortOrder
		{
			get { return _vm.sortOrder; }
			set
			{
				_vm.sortOrder = value;
				// D2 pads the number to two digits, so sortOrder 3 with filterName Ships names the
				// object [03] Ships.
				name = string.Format( "[{0}] {1}", sortOrder.ToString( "D2" ), filterName );
			}
		}
		
		public void	Bind( SortedToggleFilter filter )
		{
			_vm.Bind( filter );
			name 	   = string.Format( "[{0}] {1}", sortOrder.ToString( "D2" ), filterName );
			label.text = filterName;
		}
		
		public void UnBind()
		{
			name = "unbound cell";
			_vm.UnBind();
		}
		
		public void OnCellSelected()
		{
			_controller.SetSelected( this );
		}
		
		public void OnCellDeSelected()
		{
			if( _btn != null )
			{
				_btn.SetState( UISelectableButton.ButtonState.Normal );
			}
		}
		
		[ContextMenu("UpdateName")]
		public void UpdateName()
		{
			name       = filterName;
			label.text = filterName;
		}
		
		private void Awake()
		{
			_btn        = GetComponent<UISelectableButton>();
			_controller = NGUITools.FindInParents<EntityListSortController>( gameObject );
			_vm         = GetComponent<SortedToggleFilterViewModel>();
		}
	}
}
