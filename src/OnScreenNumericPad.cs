/*
 * Shows a numeric entry pad whose digit keys build a whole number, displays it through a format
 * string, and on submit hands the typed text and its int value to a callback from the caller.
 * ProcessArgs takes an accept callback, a cancel callback and an optional format. OnInitialize
 * wires the digit keys to OnKeyClicked, which appends a digit only while the text still parses as
 * an int. Showing the pad clears the entry, and hiding it drops the text and both callbacks.
 */
using System;
using System.Text;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class OnScreenNumericPad : DialogBase
{
    /// <summary>
    /// The default display format: 1500 shows as "$1,500" and 0 shows as "$0".
    /// </summary>
    private const string _creditsFormat = "{0:$#,###0}";

    public OnScreenKeyboardKey keyPrefab;
    public UILabel currentValue;
    public UIGrid buttonGrid;
    public OnScreenKeyboardKey number1;
    public OnScreenKeyboardKey number2;
    public OnScreenKeyboardKey number3;
    public OnScreenKeyboardKey number4;
    public OnScreenKeyboardKey number5;
    public OnScreenKeyboardKey number6;
    public OnScreenKeyboardKey number7;
    public OnScreenKeyboardKey number8;
    public OnScreenKeyboardKey number9;
    public OnScreenKeyboardKey number0;

    /// <summary>
    /// Both callbacks are cleared on hide, so each showing needs its own callbacks passed through
    /// ProcessArgs.
    /// </summary>
    public Action onCancel;
    public Action<string, int> onAccept;

    private string _promptFormat;
    /// <summary>
    /// Null until the first digit after a show or clear; OnKeyClicked creates it when needed.
    /// </summary>
    private StringBuilder _stringValue;

    /// <summary>
    /// Expects args[0] as Action&lt;string, int&gt; for accept, args[1] as Action for cancel, and
    /// an optional args[2] format string with one placeholder for the int value. Any other length
    /// throws ArgumentException, and wrong types fail the casts. Also puts the panel at the next
    /// unused depth.
    /// </summary>
    protected override bool ProcessArgs(object[] args)
    {
        if(2 > args.Length || 3 < args.Length)
        {
            throw new ArgumentException("Expected args length is 2 or 3");
        }

        onAccept = (Action<string, int>)args[0];
        onCancel = (Action)args[1];

        if(args.Length == 3)
        {
            _promptFormat = (string)args[2];
        }
        else
        {
            _promptFormat = _creditsFormat;
        }
        panelDepth = UIPanel.nextUnusedDepth;

        return false;
    }

    public void OnClearClicked()
    {
        // Setting the builder to null rather than emptying it makes the next key press create a
        // fresh one.
        _stringValue = null;
        currentValue.text = string.Empty;
    }

    public void OnSubmitClicked()
    {
        // Submitting before any digit after a show or clear reaches this throw, since the builder
        // only exists once a key has been pressed.
        if(_stringValue == null)
        {
            throw new NullReferenceException("_stringValue is null");
        }

        string result = _stringValue.ToString().Trim();

        // With nothing or only whitespace typed, it returns without invoking accept or hiding.
        if(string.IsNullOrEmpty(result))
        {
            return;
        }

        int intResult;
        // Digits are appended only when the whole text parses, so this value matches the text.
        // Leading zeros stay in the string: typing 0 then 5 passes "05" and 5.
        int.TryParse(result, out intResult);

        if(onAccept != null)
        {
            onAccept.Invoke(result, intResult);
        }

        Hide();
    }

    public void OnCancelClicked()
    {
        if(onCancel != null)
        {
            onCancel.Invoke();
        }

        Hide();
    }

    /// <summary>
    /// Maps a keypad code to its digit; any other code adds nothing.
    /// </summary>
    private void OnKeyClicked(KeyCode keyCode)
    {
        if(_stringValue == null)
        {
            _stringValue = new StringBuilder(20);
        }

        string newKey = string.Empty;
        switch(keyCode)
        {
            case KeyCode.Keypad1:
                newKey = "1";
                break;
            case KeyCode.Keypad2:
                newKey = "2";
                break;
            case KeyCode.Keypad3:
                newKey = "3";
                break;
            case KeyCode.Keypad4:
                newKey = "4";
                break;
            case KeyCode.Keypad5:
                newKey = "5";
                break;
            case KeyCode.Keypad6:
                newKey = "6";
                break;
            case KeyCode.Keypad7:
                newKey = "7";
                break;
            case KeyCode.Keypad8:
                newKey = "8";
                break;
            case KeyCode.Keypad9:
                newKey = "9";
                break;
            case KeyCode.Keypad0:
                newKey = "0";
                break;
            default:
                break;
        }

        // The new text is checked before it is kept. Typing 8 after "214748364" gives 2147483648,
        // which is beyond int range, so TryParse fails, the display stays as it was and the digit
        // is dropped.
        string newText = _stringValue.ToString().Trim() + newKey;

        int newValue;
        if(int.TryParse(newText, out newValue))
        {
            currentValue.text = string.Format(_promptFormat, newValue);

            _stringValue.Append(newKey);
        }
    }

    /// <summary>
    /// Also drops both callbacks, so a hidden pad cannot invoke them.
    /// </summary>
    private void ResetVisuals()
    {
        currentValue.text = string.Empty;
        _stringValue = null;
        onAccept = null;
        onCancel = null;
    }

    private void CreateKeys()
    {
        // 1
        CreateKey(1, "1", KeyCode.Keypad1, KeyCode.Alpha1, UIKeyBinding.Action.PressAndClick, () => { OnKeyClicked(KeyCode.Keypad1); });
        // 2
        CreateKey(2, "2", KeyCode.Keypad2, KeyCode.Alpha2, UIKeyBinding.Action.PressAndClick, () => { OnKeyClicked(KeyCode.Keypad2); });
        // 3
        CreateKey(3, "3", KeyCode.Keypad1, KeyCode.Alpha3, UIKeyBinding.Action.PressAndClick, () => { OnKeyClicked(KeyCode.Keypad3); });
        // 4
        CreateKey(4, "4", KeyCode.Keypad4, KeyCode.Alpha4, UIKeyBinding.Action.PressAndClick, () => { OnKeyClicked(KeyCode.Keypad4); });
        // 5
        CreateKey(5, "5", KeyCode.Keypad1, KeyCode.Alpha5, UIKeyBinding.Action.PressAndClick, () => { OnKeyClicked(KeyCode.Keypad5); });
        // 0
        CreateKey(10, "0", KeyCode.Keypad0, KeyCode.Alpha0, UIKeyBinding.Action.PressAndClick, () => { OnKeyClicked(KeyCode.Keypad0); });
    }

    /// <summary>
    /// Names the key by zero-padded sort order: 1 becomes "0001" and 10 becomes "0010", which puts
    /// the 0 key after 5 when keys are ordered by name.
    /// </summary>
    private OnScreenKeyboardKey CreateKey(int sortOrder, string keyLabel, KeyCode padCode, KeyCode alphaCode, UIKeyBinding.Action bindingAction, EventDelegate.Callback onBindingAction)
    {
        var key = CreateKey(keyLabel, padCode, alphaCode, bindingAction, onBindingAction);
        key.name = string.Format("{0:0000}", sortOrder);

        return key;
    }

    /// <summary>
    /// Instantiates the prefab as a child of this pad, binds both the keypad code and the
    /// alphanumeric code to the key, and adds the callback to its click list.
    /// </summary>
    private OnScreenKeyboardKey CreateKey(string keyLabel, KeyCode padCode, KeyCode alphaCode, UIKeyBinding.Action bindingAction, EventDelegate.Callback onClick)
    {
        GameObject go = NGUITools.AddChild(gameObject, keyPrefab.gameObject);

        OnScreenKeyboardKey key = go.GetComponent<OnScreenKeyboardKey>();
        key.keyLabel.text = keyLabel;
        key.AddKeyBinding(padCode, bindingAction);
        key.AddKeyBinding(alphaCode, bindingAction);
        EventDelegate.Add(key.onClick, onClick);

        return key;
    }

    /// <summary>
    /// Labels the ten keys set on the component and routes each click to OnKeyClicked with that
    /// key's keypad code; no physical key bindings are added here.
    /// </summary>
    protected override void OnInitialize()
    {
        number1.keyLabel.text = "1";
        number2.keyLabel.text = "2";
        number3.keyLabel.text = "3";
        number4.keyLabel.text = "4";
        number5.keyLabel.text = "5";
        number6.keyLabel.text = "6";
        number7.keyLabel.text = "7";
        number8.keyLabel.text = "8";
        number9.keyLabel.text = "9";
        number0.keyLabel.text = "0";

        EventDelegate.Add(number1.onClick, () => { OnKeyClicked(KeyCode.Keypad1); });
        EventDelegate.Add(number2.onClick, () => { OnKeyClicked(KeyCode.Keypad2); });
        EventDelegate.Add(number3.onClick, () => { OnKeyClicked(KeyCode.Keypad3); });
        EventDelegate.Add(number4.onClick, () => { OnKeyClicked(KeyCode.Keypad4); });
        EventDelegate.Add(number5.onClick, () => { OnKeyClicked(KeyCode.Keypad5); });
        EventDelegate.Add(number6.onClick, () => { OnKeyClicked(KeyCode.Keypad6); });
        EventDelegate.Add(number7.onClick, () => { OnKeyClicked(KeyCode.Keypad7); });
        EventDelegate.Add(number8.onClick, () => { OnKeyClicked(KeyCode.Keypad8); });
        EventDelegate.Add(number9.onClick, () => { OnKeyClicked(KeyCode.Keypad9); });
        EventDelegate.Add(number0.onClick, () => { OnKeyClicked(KeyCode.Keypad0); });
    }

    protected override void OnHide()
    {
        ResetVisuals();
    }

    /// <summary>
    /// Deselects any focused UI object and clears the entry, so a reopened pad starts empty.
    /// </summary>
    protected override void OnShow()
    {
        UICamera.selectedObject = null;
        OnClearClicked();
    }

    protected override void OnRegisterEventHandlers()
    {
        
    }

    protected override void OnUnRegisterEventHandlers()
    {
        
    }

    /// <summary>
    /// Also drops the typed text whenever the component is disabled.
    /// </summary>
    private void OnDisable()
    {
        _stringValue = null;
    }
}
