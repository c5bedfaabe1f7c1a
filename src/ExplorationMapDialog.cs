/*
 * Exploration variant of the map dialog. Start writes the current map's description as the title
 * and fills the legend labels, and a toggle shows or hides the legend. The event and player-mark
 * hooks are empty here, so those updates change nothing. Only the mark tween, rotation and scale
 * are supplied.
 */
using UnityEngine;
using ServerLibrary.Packets;
using System;

public class ExplorationMapDialog : AbstractMapDialog
{
    public UILabel titleLabel;
    public UILabel markInfoButtonLabel;
    public GameObject markInfoObject;
    public UILabel[] markInfoLabels;

    void Start()
    {
        MapTable.MapInfo table = MapTable.Get(Assets.Script.Engine.Engine.Instance.MapID);

        if (table != null)
        {
            string description = table.MapDesc;
            // "\\n" in C# is the two characters backslash and n as written in the table text, and
            // they are replaced with " - " to keep the title on one line.
            description = description.Replace("\\n", " - ");
            titleLabel.text = description;
        }

        // Requires at least five legend labels.
        markInfoLabels[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationMapPlayerMark);
        markInfoLabels[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationMapOtherPlayerMark);
        markInfoLabels[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationMapHelpMark);
        markInfoLabels[3].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationMapEventMark);
        markInfoLabels[4].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationMapGrandEventMark);
    }

    public void OnChangeMarkInfoToggle(UIToggle toggle)
    {
        markInfoObject.SetActive(toggle.value);

        // An open legend shows the down arrow; a closed one shows the up arrow.
        markInfoButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationMapMarkInfoButton, toggle.value == true ? UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowDown) : UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowUp));
    }

    protected override void SetEventImpl(int conditionID, bool isGrandEvent, float x, float y)
    { }

    protected override void DisposeEventImpl(int conditionID)
    { }

    protected override void UpdatePlayerMarkImpl(NetID netID, bool isMySelf, float rateX, float rateY, float rotationY, bool needHelp)
    { }

    protected override void SetEventMarkTweenImpl(ExplorationMark markInstance)
    {
        markInstance.SetEventMarkTween(true);
    }

    protected override Quaternion GetRevisedRotation(float rotationY)
    {
        // Turns the yaw into a z-rotation for the map. For example, rotationY 0 gives 180° and
        // rotationY 90 gives 90°.
        return Quaternion.Euler(0f, 0f, 180f - rotationY);
    }

    protected override void SetMarkLocalScale(ExplorationMark markInstance)
    {
        markInstance.transform.localScale = Vector3.one;
    }

    protected override void SetUISpriteDepth(ExplorationMark markInstance, int addtionalDepth)
    { }
}
