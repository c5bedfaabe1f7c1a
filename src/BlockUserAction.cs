/*
 * Adds and removes entries in the BlockUsers list and reports the outcome in a dialog drawn at the
 * depth the caller passes.
 */
using ServerLibrary.Packets;

public class BlockUserAction : IContentsLogic
{
    public override void Initialize()
    {
    }

    public override void Release()
    {
    }

    public void BlockUser(UserID userID, string userName, int nDepth)
    {
        // When Set returns false, the exceed message is shown instead of the success text; the
        // success text is formatted with userName.
        if (BlockUsers.Set(userID.RawValue, userName, true))
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.BlockUserWindowTitle),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.BlockUserSuccessFormat),
                    userName), null, null, nDepth);
        }
        else
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.BlockUserWindowTitle),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.BlockUserExceedFormat),
                null, null, 0);
        }
    }

    public void UnBlockUser(long userId, int nDepth)
    {
        // Non-positive ids are ignored and no dialog is shown.
        if (userId <= 0)
            return;

        // Removal is followed by SaveData before the confirmation dialog appears.
        BlockUsers.Remove(userId);
        BlockUsers.SaveData();

        Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0,
            UIStringDatas.GetString(UIStringDatas.StringData.BlockUserWindowTitle),
            UIStringDatas.GetString(UIStringDatas.StringData.Confirm),
            UIStringDatas.GetString(UIStringDatas.StringData.BlockUserReleasedUserAlert), null, null, nDepth);
    }
}
