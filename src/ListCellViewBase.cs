/*
 * Provides base behaviour for one cell of a bound list in an NGUI interface: the cell holds a data
 * object, reports to a BoundListControllerBase for focus and removal, and swaps between a content
 * view and a delete view. The one-parameter class keeps the data object itself, while the
 * two-parameter subclass reads data and dirty state through a DataBindingBase component. OnClick
 * asks the controller to focus the cell, and a real change of hasFocus runs OnGotFocus or
 * OnLostFocus, which toggle the collider, the listed GameObjects and the delegate lists.
 * Initialize must run before Delete, since Delete needs the controller it stores.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ListCellViewBase<T, TD> : ListCellViewBase<T>
    where T : class, new()
    where TD : DataBindingBase<T>
{
    /// <summary>
    /// Bound component that supplies data and dirty state; when it is left unassigned, Initialize
    /// looks it up on the same GameObject.
    /// </summary>
    public TD dataBinding;

    public override T data
    {
        // Reads through the binding, so data is null until a binding exists; this class never uses
        // the base data setter.
        get { return dataBinding == null ? null : dataBinding.data; }
    }

    public override void Initialize(T dataObj, BoundListControllerBase<T> controller)
    {
        // When the field is empty, the binding comes from GetComponent; if none is found there,
        // the Bind call below throws.
        if (!dataBinding)
        {
            dataBinding = GetComponent<TD>();
        }
        dataBinding.Bind(dataObj);
        mController = controller;
        OnInitialize();
    }

    public override bool isDirty
    {
        // Dirty state comes only from the binding; the base flag that SetDirty also sets is not
        // read here.
        get { return dataBinding.isDirty; }
    }

    public override void SetDirty()
    {
        base.SetDirty();
        dataBinding.SetDirty();
    }

    protected virtual void Disable()
    {
        dataBinding.UpdateDataSource();
    }

    public override void Delete()
    {
        // Captured before UnBind because the getter reads through the binding, so Remove gets the
        // object as it was before unbinding.
        var data = this.data;
        dataBinding.UnBind();

        if (mController == null)
        {
            throw new System.NullReferenceException("mController is null");
        }
        mController.Remove(this.gameObject, data);
    }
}

public abstract class ListCellViewBase<T> : MonoBehaviour
    where T : class, new()
{
    public enum CellViewMode
    {
        Content,
        Delete
    };

    public GameObject deleteView;
    public GameObject contentView;

    [HideInInspector]
    public List<EventDelegate> onGotFocus;
    [HideInInspector]
    public List<EventDelegate> onLostFocus;

    public List<GameObject> activateOnGotFocus;
    public List<GameObject> activateOnLostFocus;

    protected BoundListControllerBase<T> mController;

    /// <summary>
    /// Written by both the hasFocus setter and SetFocus; only the setter triggers OnFocusChanged.
    /// </summary>
    private bool _hasFocus;
    private bool _isDirty;

    protected abstract void OnInitialize();

    public virtual T data { get; protected set; }

    public virtual void Initialize(T obj, BoundListControllerBase<T> controller)
    {
        data = obj;
        mController = controller;
        OnInitialize();
    }

    public CellViewMode mode { get; protected set; }

    public bool hasFocus
    {
        get { return _hasFocus; }
        set
        {
            // Setting the same value returns early, so the got and lost handlers run only on a
            // real change.
            if (_hasFocus == value)
            {
                return;
            }

            _hasFocus = value;
            OnFocusChanged();
        }
    }

    public virtual bool isDirty
    {
        get { return _isDirty; }
    }

    public virtual void SetDirty()
    {
        _isDirty = true;
    }

    protected virtual void OnClearDirty()
    {
        _isDirty = false;
    }

    public virtual void OnFocusChanged()
    {
        if (_hasFocus)
        {
            OnGotFocus();
        }
        else
        {
            OnLostFocus();
        }
    }

    public virtual void OnGotFocus()
    {
        Debug.Log("ListCellViewBase.OnGotFocus");

        // if we clicked on ourselfs, nothing should happen
        if (GetComponent<Collider>())
        {
            GetComponent<Collider>().enabled = false;
        }
        // SetFocus writes _hasFocus directly, so calling it here does not re-enter the hasFocus
        // setter.
        SetFocus(true);
        if (EventDelegate.IsValid(onGotFocus))
        {
            EventDelegate.Execute(onGotFocus);
        }
    }

    public virtual void OnLostFocus()
    {
        Debug.Log("ListCellViewBase.OnLostFocus");

        if (GetComponent<Collider>() != null)
        {
            GetComponent<Collider>().enabled = true;
        }
        SetFocus(false);
        if (EventDelegate.IsValid(onLostFocus))
        {
            EventDelegate.Execute(onLostFocus);
        }
    }

    public virtual void Delete()
    {
        // Unlike the two-parameter override, this version unbinds nothing before handing the
        // cell's GameObject and data to the controller; a missing controller throws.
        var data = this.data;

        if (mController == null)
        {
            Debug.Log("ListCellViewBase<T, TD>.Delete(): mController is null");
            throw new System.NullReferenceException("mController is null");
        }
        mController.Remove(this.gameObject, data);

    }

    public virtual void OnClick()
    {
        Debug.Log("ListCellViewBase.OnClick");

        // Focus is requested through the controller rather than set here; an already focused cell,
        // or one with no controller, ignores the click.
        if (!hasFocus && mController != null)
        {
            mController.SetFocused(this);
        }
    }

    public void ShowContentView()
    {
        Debug.Log("ListCellViewBase.ShowContentView");

        SetMode(CellViewMode.Content);
    }

    public void ShowDeleteView()
    {
        Debug.Log("ListCellViewBase.ShowDeleteView");

        SetMode(CellViewMode.Delete);
    }

    public void SetMode(CellViewMode cellMode)
    {

        // Content turns deleteView off and contentView on; Delete does the reverse, and mode
        // records the requested value.
        switch (cellMode)
        {
            case CellViewMode.Content:
                NGUITools.SetActiveSelf(deleteView, false);
                NGUITools.SetActiveSelf(contentView, true);
                break;
            case CellViewMode.Delete:
                NGUITools.SetActiveSelf(contentView, false);
                NGUITools.SetActiveSelf(deleteView, true);
                break;
        }

        mode = cellMode;
    }

    public void SetFocus(bool focus)
    {
        // Both lists must be non-null. Example: true activates every object in activateOnGotFocus
        // and deactivates every one in activateOnLostFocus, false does the opposite; the collider
        // and delegate lists are left alone.
        _hasFocus = focus;
        foreach (var obj in activateOnGotFocus)
        {
            obj.SetActive(focus);
        }
        foreach (var obj in activateOnLostFocus)
        {
            obj.SetActive(!focus);
        }
    }
}
