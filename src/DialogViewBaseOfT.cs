/// <summary>
/// Dialog view that works on its dialog's context. DialogBase&lt;T&gt; hands the context to every
/// such view under it, inactive ones included, when the dialog wakes.
/// </summary>
public abstract class DialogViewBase<T> : DialogViewBase where T : DialogContextBase
{
	#region Fields

	protected T mDialogContext;

	#endregion


	#region Public Methods

	public void SetDialogContext(T context)
	{
		mDialogContext = context;
	}

	#endregion
}
