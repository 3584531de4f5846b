using UnityEngine;

/// <summary>
/// Base view that runs its initialize hook once and guards show and hide against repeats.
/// </summary>
public abstract class DialogViewBase : MonoBehaviour
{
	#region Methods
	
	protected virtual void OnInitialize() {}
	
	protected virtual void OnUpdateContent() {}
	
	protected virtual void OnShow() {}
	
	protected virtual void OnHide() {}
	
	protected virtual void OnAwake() {}

	#endregion

	#region Fields

	protected bool mIsInitialized = false;

    private bool _isShowing = false;

	#endregion


	#region Properties

	public virtual int panelDepth { get; set; }

	#endregion
	

	
	#region Internal Methods
	
	protected virtual void TryInitialize()
	{
		if (mIsInitialized) 
			return;
		
		OnInitialize();
		
		mIsInitialized = true;
		
		Debug.Log(string.Format("DialogView - {0} Initialized", name));
	}

	#endregion
	
	
	#region Public Methods
	
	public void Show()
	{
		
		if(_isShowing) return;

		// The object is activated before OnShow, so the hook runs on an active object.
		NGUITools.SetActiveSelf(gameObject, true);
		
		OnShow();
        _isShowing = true;
	}
	
	public void Hide()
	{
        if (!_isShowing) return;
		
		OnHide();

        // Cleared first, so the OnDisable that deactivation fires does not run OnHide again.
        _isShowing = false;

		NGUITools.SetActiveSelf(gameObject, false);
	}
	
	#endregion


	#region Unity Events
	
	protected void Awake()
	{
		if( !mIsInitialized ) TryInitialize();
        OnAwake();
	}

	protected void OnEnable()
	{
		// Try to initialize again since Awake is only called once when being setup in the inspector
		if( !mIsInitialized ) TryInitialize();

		// This check has no effect because the method ends here.
		if( !mIsInitialized ) return;
	}
	
	/// <summary>
	/// Disabling a showing object by any means runs the hide hook and clears the showing flag, even
	/// if Hide was not called.
	/// </summary>
	protected void OnDisable()
	{
		if (!_isShowing) return;

		OnHide();

        _isShowing = false;
	}

	#endregion
}
