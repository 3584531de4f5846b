/*
 * Wraps an SBUIButton as an on-screen key that shows a label, exposes the button's click
 * delegates, and adds UIKeyBinding components so physical keys trigger it.
 */
using Spellbook.Unity.SBUI;
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SBUIButton))]
public class OnScreenKeyboardKey : MonoBehaviour
{
    public UILabel keyLabel;

    private SBUIButton _button;

    /// <summary>
    /// Returns the list of the button found in Awake, so it can only be used after Awake has run.
    /// </summary>
    public List<EventDelegate> onClick
    {
        get
        {
            return _button.onClick;
        }
    }

    /// <summary>
    /// Adds at most one binding per key code. If the code is already bound on this object, it is
    /// skipped and the existing action stays.
    /// </summary>
    public void AddKeyBinding(KeyCode keyCode, UIKeyBinding.Action action)
    {
        UIKeyBinding[] bindings = GetComponents<UIKeyBinding>();
        foreach(UIKeyBinding binding in bindings)
        {
            if(binding.keyCode == keyCode)
            {
                return;
            }
        }

        UIKeyBinding newBinding = gameObject.AddComponent<UIKeyBinding>();
        newBinding.keyCode = keyCode;
        newBinding.action = action;
    }

    private void Awake()
    {
        _button = GetComponent<SBUIButton>();
    }
}
