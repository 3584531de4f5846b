// Stand-in for the NGUI UI toolkit: UIInput, a text field shown through a label.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An editable text field. Its label shows the value, or defaultText when it is empty; a new
/// value runs onChange with UIInput.current set, and Return while selected (or Submit) runs
/// onSubmit.
/// </summary>
public class UIInput : MonoBehaviour {
    public enum Validation {
        None,
        Integer,
    }

    /// <summary>The input whose onChange or onSubmit is running.</summary>
    public static UIInput current;

    /// <summary>The input that has the keyboard focus.</summary>
    private static UIInput selection;

    /// <summary>The label that shows the text.</summary>
    public UILabel label;
    [SerializeField] protected string mDefaultText = string.Empty;
    /// <summary>Selects all text when the field gets the focus.</summary>
    public bool selectAllTextOnFocus = true;

    /// <summary>What the text may hold: with Integer, only a leading minus and digits are kept.</summary>
    public Validation validation = Validation.None;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    [SerializeField] protected string mValue = string.Empty;
    protected int mSelectionStart;
    protected int mSelectionEnd;

    /// <summary>The text. A new value updates the label and runs onChange.</summary>
    public string value {
        get { return mValue; }
        set { Set(value, true); }
    }

    /// <summary>Shown in the label while the value is empty.</summary>
    public string defaultText {
        get { return mDefaultText; }
        set {
            mDefaultText = value ?? string.Empty;
            UpdateLabel();
        }
    }

    /// <summary>Whether this field has the focus; the focus follows UICamera.selectedObject.</summary>
    public bool isSelected {
        get { return selection == this; }
        set {
            if (value) {
                if (selection != this) {
                    UICamera.selectedObject = gameObject;
                }
            } else if (selection == this) {
                UICamera.selectedObject = null;
            }
        }
    }

    public int cursorPosition {
        get { return isSelected ? mSelectionEnd : mValue.Length; }
        set {
            if (isSelected) {
                mSelectionEnd = mSelectionStart = Mathf.Clamp(value, 0, mValue.Length);
            }
        }
    }

    public int selectionStart {
        get { return isSelected ? mSelectionStart : mValue.Length; }
        set {
            if (isSelected) {
                mSelectionStart = Mathf.Clamp(value, 0, mValue.Length);
            }
        }
    }

    public int selectionEnd {
        get { return isSelected ? mSelectionEnd : mValue.Length; }
        set {
            if (isSelected) {
                mSelectionEnd = Mathf.Clamp(value, 0, mValue.Length);
            }
        }
    }

    /// <summary>Sets the text; with notify, a changed text runs onChange.</summary>
    protected void Set(string text, bool notify) {
        text = text ?? string.Empty;
        if (validation == Validation.Integer) {
            var digits = new System.Text.StringBuilder();
            for (var i = 0; i < text.Length; i++) {
                if (char.IsDigit(text[i]) || (text[i] == '-' && digits.Length == 0)) {
                    digits.Append(text[i]);
                }
            }
            text = digits.ToString();
        }
        if (mValue == text) {
            UpdateLabel();
            return;
        }
        mValue = text;
        mSelectionStart = Mathf.Min(mSelectionStart, mValue.Length);
        mSelectionEnd = Mathf.Min(mSelectionEnd, mValue.Length);
        UpdateLabel();
        if (notify) {
            Run(onChange);
        }
    }

    /// <summary>Runs onSubmit for the current text.</summary>
    public void Submit() {
        Run(onSubmit);
    }

    private void Run(List<EventDelegate> list) {
        var previous = current;
        current = this;
        try {
            EventDelegate.Execute(list);
        } finally {
            current = previous;
        }
    }

    /// <summary>Shows the value, or the default text while it is empty and not focused.</summary>
    private void UpdateLabel() {
        if (label == null) {
            return;
        }
        label.text = string.IsNullOrEmpty(mValue) && !isSelected ? mDefaultText : mValue;
    }

    protected virtual void Awake() {
        if (label == null) {
            label = GetComponentInChildren<UILabel>();
        }
        if (label != null && string.IsNullOrEmpty(mDefaultText)) {
            mDefaultText = label.text;
        }
    }

    protected virtual void Start() {
        UpdateLabel();
    }

    /// <summary>The press message: a press gives the field the focus.</summary>
    protected virtual void OnPress(bool isPressed) {
        if (isPressed && enabled && !isSelected) {
            isSelected = true;
        }
    }

    /// <summary>The focus message sent by UICamera when the selected object changes.</summary>
    protected virtual void OnSelect(bool isSelected) {
        if (isSelected) {
            selection = this;
            if (selectAllTextOnFocus) {
                mSelectionStart = 0;
                mSelectionEnd = mValue.Length;
            } else {
                mSelectionStart = mSelectionEnd = mValue.Length;
            }
        } else if (selection == this) {
            selection = null;
        }
        UpdateLabel();
    }

    /// <summary>Return while focused submits the text.</summary>
    protected virtual void Update() {
        if (isSelected && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))) {
            Submit();
        }
    }

    protected virtual void OnDisable() {
        if (isSelected) {
            isSelected = false;
        }
    }
}
