using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one prefab cell under itemsRoot per item in the bound list; cells and bindingSource must
/// change together.
/// </summary>
public abstract class BoundListControllerBase<T> : MonoBehaviour where T : class,new()
{
	protected          List<T> bindingSource;
	public   GameObject        itemPrefab;
	protected List<GameObject> cells           = new List<GameObject>();
	public   GameObject        itemsRoot;
	protected ListCellViewBase<T> mFocusedCellView;

	//event dispatching
	[HideInInspector]
	public List<EventDelegate> onRefreshView;
	[HideInInspector]
	public List<EventDelegate> onItemAdded;
	[HideInInspector]
	public List<EventDelegate> onItemRemoved;
	[HideInInspector]
	public List<EventDelegate> onSelectionChanged;

	/// <summary>
	/// Adds a default-constructed item to the bound list and gives its cell focus.
	/// </summary>
	public virtual void CreateNewCell()
	{
		// Add
		ListCellViewBase<T> cell = Add( new T() );
		// Set as focused element
		SetFocused( cell );
	}
	
	public void SetFocused( ListCellViewBase<T> cellView )
	{
		Debug.Log( string.Format( "BoundListControllerBase.SetFocused()" ) );
		
		// A null argument clears the focus.
		if( cellView == null )
		{
			if( mFocusedCellView != null )
			{
				mFocusedCellView.hasFocus = false;
				mFocusedCellView          = null;
			}
			return;
		}
		else if( mFocusedCellView == null )
		{
			mFocusedCellView          = cellView;
			mFocusedCellView.hasFocus = true;
		}
		else if( !mFocusedCellView.Equals( cellView ) )
		{
			Debug.Log( string.Format( "BoundListControllerBase.SetFocused() - Changing focused element" ) );
			
			mFocusedCellView.hasFocus = false;
			mFocusedCellView          = cellView;
			mFocusedCellView.hasFocus = true;
		}
	}
	
	public void ClearFocus()
	{
		
	}
	
	public void RefreshView()
	{
		EventDelegate.Execute( this.onRefreshView );
	}
	
	/// <summary>
	/// Only destroys cells; bindingSource and the focused cell are left as they were.
	/// </summary>
	public void Reset()
	{
		// delete all the controls that we have
		foreach( GameObject go in cells )
		{
			NGUITools.DestroyImmediate( go );
		}
		// make sure our cell list is clear
		cells.Clear();
	}

	protected virtual void HandleResponse( object data, EditDialogBase.EditDialogAction action)
	{
		switch( action )
		{
			// new item has been added
			case EditDialogBase.EditDialogAction.Create:
				Add( (T) data );
				EventDelegate.Execute( onItemAdded );
				break;
			// item has been changed
			case EditDialogBase.EditDialogAction.Save:
				EventDelegate.Execute( onRefreshView );
				break;
			// item has been deleted
			case EditDialogBase.EditDialogAction.Delete:
				// Delete acts on the focused cell, not on the data the dialog returned, so a cell
				// must have focus.
				Remove( this.mFocusedCellView.gameObject, this.mFocusedCellView.data );
				// if all went well let the focus lease
				mFocusedCellView = null;
				// Remove already fires onItemRemoved when the item was found, so listeners can be
				// told twice.
				EventDelegate.Execute( onItemRemoved );
				break;
			// do nothing
			case EditDialogBase.EditDialogAction.Cancel:
			default:
				break;
		}
	}
	
	public void Bind( List<T> obj )
	{
		// Existing cells are not cleared first; call Reset before binding again, or cells are
		// duplicated.
		bindingSource = obj;
		
		// create a cell for each of our items
		foreach ( T item in bindingSource )
		{
			// Create a new object and save it to the list
			GameObject go = NGUITools.AddChild( this.itemsRoot, this.itemPrefab );
			// The prefab must carry a ListCellViewBase<T>, or this returns null and the next line
			// throws.
			var        newCell = go.GetComponent<ListCellViewBase<T>>();
			this.cells.Add( newCell.gameObject );
			
			// Call initialize function
			newCell.Initialize( item, this );
			
			// make sure the cell is active
			if( !NGUITools.GetActive( go ) )
			{
				NGUITools.SetActiveSelf( go, true );
			}
		}
		
		EventDelegate.Execute( this.onItemAdded );
		EventDelegate.Execute( this.onRefreshView );
	}
	
	public ListCellViewBase<T> Add( T data )
	{
		var go        = NGUITools.AddChild( this.itemsRoot, this.itemPrefab );
		var retObject = go.GetComponent<ListCellViewBase<T>>();
		this.cells.Add( retObject.gameObject );
		// Bind must have run first, or bindingSource is null.
		this.bindingSource.Add( data );
		retObject.Initialize( data, this );
		
		// make sure the cell is active
		if( !NGUITools.GetActive( go ) )
		{
			NGUITools.SetActiveSelf( go, true );
		}
		
		EventDelegate.Execute( this.onItemAdded );
		EventDelegate.Execute( this.onRefreshView );
		
		return retObject;
	}
	
	public void Remove( GameObject cell, T data )
	{
		// Nothing happens when the item is not in the list, so a cell with no matching data stays.
		if( bindingSource.Remove( data ) )
		{
			// deactivate the link
			NGUITools.SetActiveSelf( cell, false );
			this.cells.Remove( cell );
			// destroy the link
			NGUITools.Destroy( cell );
			
			EventDelegate.Execute( onItemRemoved );
		}
	}
}
