/*
 * Inspector-driven harness for a ChatFilterViewModel. Setting executeCommand runs the chosen
 * command once in the next Update. SetData builds a ChatFilter from the ten inspector booleans,
 * and BindData hands it to testObject. While the harness counts itself bound, every frame copies
 * testObject's data back into those same booleans.
 */
using TheInfiniteBlack.Unity.SettingsUI;
using UnityEngine;

public class TestDataBindingChatfilter : MonoBehaviour
{
    public ChatFilterViewModel testObject;
    public bool executeCommand = false;

    public Command command = Command.SetData;

    public bool alertValue = false;
    public bool allianceValue = false;
    public bool corpValue = false;
    public bool eventValue = false;
    public bool marketValue = false;
    public bool marketEventValue = false;
    public bool privateValue = false;
    public bool sectorValue = false;
    public bool serverValue = false;
    public bool universeValue = false;

    private TheInfiniteBlack.Library.Client.Settings.ChatFilter _data;
    private bool _dataBound = false;

    /// <summary>
    /// Drops only this reference; testObject keeps whatever object it was bound to.
    /// </summary>
    public void ClearData()
    {
        _data = null;
    }

    public void SetData()
    {
        _data = new TheInfiniteBlack.Library.Client.Settings.ChatFilter()
        {
            Alert = alertValue,
            Alliance = allianceValue,
            Corp = corpValue,
            Event = eventValue,
            Market = marketValue,
            MarketEvent = marketEventValue,
            Private = privateValue,
            Sector = sectorValue,
            Server = serverValue,
            Universe = universeValue
        };
    }

    /// <summary>
    /// Binds whatever _data holds at that moment, so run SetData first to bind fresh values.
    /// </summary>
    public void BindData()
    {
        _dataBound = true;

        testObject.Bind(_data);
    }

    public void UnBindData()
    {
        _dataBound = false;

        testObject.UnBind();
    }

    protected void Update()
    {
        if (executeCommand)
        {
            // The flag is cleared before dispatch, so each inspector toggle runs exactly one
            // command.
            executeCommand = false;

            switch (command)
            {
                case Command.SetData:
                    SetData();
                    break;
                case Command.BindData:
                    BindData();
                    break;
                case Command.ClearData:
                    ClearData();
                    break;
                case Command.UnbindData:
                    UnBindData();
                    break;
            }
        }

        // Copies the bound object's fields back each frame, so edits made through the view model
        // show up in the inspector.
        if (_dataBound)
        {
            alertValue = testObject.data.Alert;
            allianceValue = testObject.data.Alliance;
            corpValue = testObject.data.Corp;
            eventValue = testObject.data.Event;
            marketValue = testObject.data.Market;
            marketEventValue = testObject.data.MarketEvent;
            privateValue = testObject.data.Private;
            sectorValue = testObject.data.Sector;
            serverValue = testObject.data.Server;
            universeValue = testObject.data.Universe;
        }
    }

    public enum Command
    {
        SetData,
        BindData,
        UnbindData,
        ClearData,
    }
}
