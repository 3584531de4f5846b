/*
 * Debug helper that, from an inspector button, loads the file named by fileAlias through the
 * shared WebFileManager. It logs the start and finish frames, the file text and any WWW error.
 * Awake installs a ClientLogger at Debug level as the global client log.
 */
using System.Collections;
using AdvancedInspector;
using TheInfiniteBlack.Unity;
using UnityEngine;

[AdvancedInspector]
public class WebFileTester : MonoBehaviour
{
    [Inspect(0)]
    public string fileAlias;

    [Inspect(10)]
    void LoadFile()
    {
        Debug.Log("Starting Coroutine");
        StartCoroutine(LoadFileCoroutine());
    }

    void Awake()
    {
        var logger = new ClientLogger();
        logger.Debug = false;
        logger.clientLogLevel = ClientLogLevel.Debug;
        ClientLog.Instance = logger;
    }

    IEnumerator LoadFileCoroutine()
    {

        Debug.Log("Starting load at frame: " + Time.frameCount);

        var request =
            TheInfiniteBlack.Unity.UI.PreInstantiatedSingleton<WebFileManager>.Instance.LoadFile(fileAlias);


        yield return request;

        Debug.Log("File Loaded at frame: " + Time.frameCount);


        Debug.Log(request.fileText);

        if (!request.wwwLoadSuccess)
        {
            Debug.Log("WWW error occured");
            Debug.Log(request.wwwError);
        }

    }

}
