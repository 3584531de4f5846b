/*
 * Base for components that show a referenced data object. Bind stores the object, lets the
 * subclass fill its controls through BindData, marks it bound, then attaches change delegates;
 * UnBind reverses this. SetDirty queues DoDataSourceUpdate for the next Update, which runs only
 * while bound.
 */
using UnityEngine;

public abstract class DataBindingBase<T> : MonoBehaviour where T : class
{
    protected T mData;

    protected abstract void BindData();
    protected abstract void UnBindData();
    protected abstract void AddDelegates();
    protected abstract void RemoveDelegates();

    public T data
    {
        get
        {
            return mData;
        }
    }

    public bool isDataBound { get; private set; }

    public bool isDirty { get; private set; }

    public virtual void SetDirty()
    {
        isDirty = true;
    }

    public void Bind(T obj)
    {
        // A disabled component ignores Bind, and UnBind too, leaving its data and flags as they
        // were.
        if (!enabled)
        {
            return;
        }

        // Callbacks from the previous binding are detached before mData changes, so they never run
        // against the new object.
        RemoveDelegates();

        mData = obj;

        BindData();

        isDataBound = true;

        AddDelegates();
    }

    public void UpdateDataSource()
    {
        if (isDataBound)
        {
            DoDataSourceUpdate();
        }

        isDirty = false;
    }

    protected virtual void DoDataSourceUpdate()
    {
    }

    public void UnBind()
    {
        if (!enabled)
        {
            return;
        }

        isDataBound = false;

        UnBindData();

        mData = null;
    }

    protected virtual void OnDisable()
    {
        RemoveDelegates();

        mData = null;
    }

    protected virtual void Update()
    {
        if (isDirty)
        {
            UpdateDataSource();
        }
    }
}
