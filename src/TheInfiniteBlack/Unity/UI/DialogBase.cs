/*
 * Base for dialogs on a UIPanel. Awake registers the dialog with DialogManager and records the
 * panel's starting depth, each Show variant reports to DialogManager before OnShow, and Hide runs
 * OnHide, restores that depth and reports the close. Initialize and Cleanup gate the setup hooks.
 * The generic form adds a context that is shared with child views and reset on every hide.
 */
using PathologicalGames;
using UnityEngine;

namespace TheInfiniteBlack.Unity.UI
{
	
	[RequireComponent(typeof(UIPanel))]
	public abstract class DialogBase : MonoBehaviour
	{
		#region Fields

		public bool isFullScreen = false;

		private bool _isRegistered;
		private bool _isInitialized;
		
		private int _originalDepth;

		private bool _eventHandlersRegistered;

		#endregion

		#region Properties

		public bool isVisible {
			get { return gameObject.activeSelf; }
		}

		public virtual int panelDepth { 
			get { return panel.depth; }
			set { panel.depth = value; }
		}


		public UIPanel panel { get; protected set; }

		#endregion

		#region Methods - Setup

		#region Public

		/// <summary>
		/// Logs on every call, but OnInitialize runs only while the flag is unset; Cleanup clears
		/// the flag, so the next Initialize runs it again.
		/// </summary>
		public void Initialize()
		{
			this.LogI("Initializing Dialog: " + name);

            if (_isInitialized) return;

			OnInitialize();

			_isInitialized = true;
		}

		public void Cleanup()
		{
			UnRegisterEventHandlers();

			OnCleanup();

			_isInitialized = false;
		}

		public void ShowOnTop()
		{
			// nextUnusedDepth puts the panel above the other NGUI panels, and Hide later restores
			// the depth recorded in Awake.
			panelDepth = UIPanel.nextUnusedDepth;
			DialogManager.ShowingDialog(this, false);
			OnShow();
		}

		public void Show(object[] args)
		{
            // Subclasses decide the second ShowingDialog argument; the base returns true, which
            // matches the Show overload that takes no arguments.
            bool processed = ProcessArgs(args);

            DialogManager.ShowingDialog(this, processed);
			OnShow();
		}

        protected virtual bool ProcessArgs(object[] args) {
            return true;
        }

		public void Show()
		{
			DialogManager.ShowingDialog(this, true);
			OnShow();
		}

		public void Hide()
		{
			OnHide();

			panel.depth = _originalDepth;

			DialogManager.ClosingDialog(this);
		}

		public void RegisterEventHandlers()
		{
			if (_eventHandlersRegistered)
				return;

			OnRegisterEventHandlers();

			_eventHandlersRegistered = true;
		}

		public void UnRegisterEventHandlers()
		{
			if (!_eventHandlersRegistered)
				return;

			OnUnRegisterEventHandlers();

			_eventHandlersRegistered = false;
		}

		#endregion

		#region Protected

		protected void Awake()
		{
			DialogManager.RegisterDialog(this);

			_isRegistered = true;

			panel = GetComponent<UIPanel>();
			_originalDepth = panel.depth;

			OnAwake();
		}

		/// <summary>
		/// Repeats only the parts of the Awake setup not yet done, so registration and the depth
		/// snapshot each happen once.
		/// </summary>
		protected void OnEnable()
		{
			if (!_isRegistered)
			{
				DialogManager.RegisterDialog(this);

				_isRegistered = true;
			}

			if (panel == null)
			{
				panel = GetComponent<UIPanel>();
				_originalDepth = panel.depth;
			}
		}

		protected void OnDestroy()
		{
			// Calls the hook directly, bypassing the registered flag, so subclass unregister code
			// has to cope when nothing was registered.
			OnUnRegisterEventHandlers();

			var pools = GetComponentsInChildren<SpawnPool>();
			for (int i = 0; i < pools.Length; i++)
			{
				pools[i].DespawnAll();
			}

		}

		protected abstract void OnRegisterEventHandlers();
		protected abstract void OnUnRegisterEventHandlers();

		protected virtual void OnAwake() {}
		protected virtual void OnInitialize() {}
		protected virtual void OnCleanup() {}
		protected virtual void OnHide() {}
		protected virtual void OnShow() {}

		#endregion

		#endregion

	}

	public abstract class DialogBase<T> : DialogBase where T : DialogContextBase
	{
		private int _initialPanelDepth;

		public T context { get; protected set; }

		protected abstract T CreateContext();

		protected override void OnAwake()
		{
			context = CreateContext();
			_initialPanelDepth = panel.depth;

			// Passing true includes inactive children, so views on hidden objects also receive the
			// context.
			var views = GetComponentsInChildren<DialogViewBase<T>>(true);
			foreach (var view in views)
			{
				view.SetDialogContext(context);
			}
		}

		protected override void OnHide()
		{
			base.OnHide();

			panel.depth = _initialPanelDepth;
			context.Reset();
		}

		protected override void OnRegisterEventHandlers() {}
	}
}
