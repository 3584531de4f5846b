/*
 * Pairs a dialog with its context: DialogBase<T> calls Reset on hide, and the generic form caches
 * the dialog and its UIPanel.
 */
using TheInfiniteBlack.Unity.UI;

public abstract class DialogContextBase
{
	public abstract void Reset();
}

public abstract class DialogContextBase<T> : DialogContextBase where T : DialogBase
{
	protected DialogContextBase(T dlg)
	{
		dialog = dlg;
		dialogPanel = dialog.GetComponent<UIPanel>();
	}

	public T dialog { get; private set; }

	public UIPanel dialogPanel { get; private set; }
}
