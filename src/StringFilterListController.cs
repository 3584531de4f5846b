/*
 * Shows and hides a bound list of string filters. A Hide that arrives in the same frame as a Show,
 * before LateUpdate clears the flag, is ignored, so the list stays open.
 */
using UnityEngine;
using System.Collections.Generic;
using TheInfiniteBlack.Library.Client.Settings;


public class StringFilterListController : BoundListControllerBase<StringFilter>
{
    public List<string> testList;

    bool _willShow = false;

    public void Show(List<StringFilter> data)
    {
        _willShow = true;
        if (!gameObject.activeSelf)
        {
            NGUITools.SetActiveSelf(gameObject, true);
        }

        Reset();
        Bind(data);
    }

    public void Hide()
    {
        if (_willShow)
            return;

        Reset();
        NGUITools.SetActiveSelf(gameObject, false);
    }

    /// <summary>
    /// Appends a new empty StringFilter as a cell and gives focus to the view that Add returns.
    /// </summary>
    public override void CreateNewCell()
    {
        var newFilter = new StringFilter();
        var view = Add(newFilter);

        SetFocused(view);
    }

    void LateUpdate()
    {
        _willShow = false;
    }

    void OnDisable()
    {
        _willShow = false;
    }
}
