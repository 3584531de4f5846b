/*
 * A MonoBehaviour that declares no fields or methods of its own.
 */
using TheInfiniteBlack.Library.Client;
using UnityEngine;

public class ChatDialogSideMenu : MonoBehaviour
{
}
