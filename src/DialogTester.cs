/*
 * Gives the inspector two context-menu commands, Show Dialog and Show Dialog As Popup, each
 * reading the assigned testDialog's runtime type.
 */
using UnityEngine;
using Spellbook.Unity;
using TheInfiniteBlack.Unity.UI;

public class DialogTester : MonoBehaviour
{
	public DialogBase testDialog;

	[ContextMenu("Show Dialog")]
	public void ShowDialog()
	{
		var dlgType = testDialog.GetType();
	}

	[ContextMenu("Show Dialog As Popup")]
	public void ShowDialogAsPopup()
	{
		var dlgType = testDialog.GetType();
	}
}
