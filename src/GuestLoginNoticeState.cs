/*
 * In guest login mode, shows a notice at most once per stored day, then picks the next village
 * state. The tutorial comes first if it can play, then the dialog opener if a target dialog is
 * set, and otherwise the world map.
 */
using System;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class GuestLoginNoticeState : InnerState
{
    private VillageHUDScene m_owner;
    private bool m_isDone;

    public GuestLoginNoticeState()
    {
    }

    public void Start(VillageHUDScene owner)
    {
        m_owner = owner;
        if(Assets.Script.Engine.Engine.GuestLoginMode)
        {
            // The stored value is the day of the month, and the notice shows whenever today's day
            // number differs from it.
            if(LocalDataContainer.GuestLoginDay != DateTime.Now.Day)
            {
                NormalDialog win = Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GuestLoginStateChangeNotice),
                    null,
                    -1,
                    string.Empty);

                // Saved as soon as the dialog opens, so the notice counts as shown for the day
                // however it is closed.
                LocalDataContainer.GuestLoginDay = DateTime.Now.Day;
                LocalDataContainer.SaveData();
                // The state finishes when the dialog is disposed. The button callback passed above
                // is null.
                win.OnDispose += Cancel;
            }
            else
            {
                m_isDone = true;
            }
        }
        else
        {
            m_isDone = true;
        }
    }

    private void Cancel()
    {
        m_isDone = true;
    }

    public void End(VillageHUDScene owner)
    {
    }

    public bool Update(VillageHUDScene owner)
    {
        return !m_isDone;
    }

    public InnerState GetNextState()
    {
        var engine = Assets.Script.Engine.Engine.Instance;
        if (engine.TutorialGuideManager.CanPlayNext(TutorialGuideInfo.GuideForType.Village))
        {
            // Hides the start menu before the tutorial state takes over.
            m_owner.SetStartMenuVisibleMode(false);
            return new TutorialState();
        }
        if (Assets.Script.Engine.Engine.Instance.villageDialogOpener.targetDialog != DialogType.Invalid)
        {
            return new OpenerState();
        }
        return new WorldMapState();
    }
}
