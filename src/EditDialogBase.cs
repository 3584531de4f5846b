/*
 * Base class for create and edit dialogs. A caller opens the dialog with Show, either blank for a
 * new item or filled from an existing object, and passes a callback. Save, Cancel and Delete send
 * the subclass's GetResponseData result to that callback with an EditDialogAction, then hide the
 * dialog.
 */
using System;
using UnityEngine;

public abstract class EditDialogBase : MonoBehaviour {
	
	public enum EditDialogAction
	{
		Create,
		Save,
		Cancel,
		Delete
	}

	public UIPanel dialogPanel;
	
	protected bool mIsNew;
	
	private Action<object,EditDialogAction> _responseCallback;

	protected abstract bool InputIsValid();
	
	public void Show( Action<object,EditDialogAction> responseCallback )
	{
		// A new item makes Save report Create, and it makes Delete do nothing.
		this.mIsNew = true;
		this._responseCallback = responseCallback;
		InitializeDialog();
		
		ShowDialog();
	}
	
	public void Show( object obj, Action<object, EditDialogAction> responseCallback )
	{
		this.mIsNew = false;
		this._responseCallback = responseCallback;
		this.InitializeDialog(obj);
		
		ShowDialog();
	}
	
	protected abstract void InitializeDialog(object obj);
	protected abstract void InitializeDialog();
	
	protected abstract object GetResponseData();
	
	public void Save()
	{
		// Invalid input keeps the dialog open and does not call the callback.
		if( InputIsValid() )
		{
			_responseCallback( GetResponseData(), mIsNew ? EditDialogAction.Create : EditDialogAction.Save );
			CloseDialog();
		}
	}
	
	public void Cancel()
	{
		_responseCallback( GetResponseData(), EditDialogAction.Cancel );
		CloseDialog();
	}
	
	public void Delete()
	{
		if( !mIsNew )
		{
			_responseCallback( GetResponseData(), EditDialogAction.Delete );
			CloseDialog();
		}
	}
	
	protected void ShowDialog()
	{
		// start by activating the link
		NGUITools.SetActiveSelf( this.dialogPanel.gameObject, true );
		NGUITools.SetActiveSelf( this.gameObject, true );
	}
	
	protected void CloseDialog()
	{
		// After closing there is no callback, so Save, Cancel and Delete are only valid between
		// Show and close.
		this._responseCallback = null;
		NGUITools.SetActiveSelf( this.gameObject, false );
		NGUITools.SetActiveSelf( this.dialogPanel.gameObject, false );
	}
}
