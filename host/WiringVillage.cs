// The wiring the village needs of the prefabs (see Wiring.cs).
using System;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        // The channel dialog's confirm and cancel go to OnClickEvent (not OnButtonClick, so the general rule misses them).
        static readonly bool s_channelMove = For("ChannelMoveDialog", dialog =>
        {
            Click(dialog, "m_confirmButton", "OnClickEvent");
            Click(dialog, "m_cancelButton", "OnClickEvent");
        });

        // A touch on the chat's text opens the community menu of the line's user link (`tap textLabel`).
        static readonly bool s_chatLines = For("ChatDialog", dialog =>
        {
            var label = SceneKit.Get<UITextList>(dialog, "m_chatTextList")?.textLabel;
            if (label != null)
                SceneKit.OnClick(SceneKit.ButtonOf(label.gameObject), dialog, "OnClickChatTextList");
        });

        // The community menu of a chat line (SelectionDialog): its first button, which the code copies for each entry, goes
        // to OnButtonClick (`tap defaultButton(Clone)@BlockUserBlock`).
        static readonly bool s_selection = For("SelectionDialog", dialog => Click(dialog, "defaultButton", "OnButtonClick"));

        // The camp scene's fixed camera target, which a visit to another's camp (the community menu's VisitCampFire) follows.
        static readonly bool s_otherCamp = For("CampFireLogicScript", logic =>
            SceneKit.Set(logic, "m_otherCampCameraTarget", SceneKit.Child(logic.gameObject, "OtherCampCameraTarget", "DummyTargetScript")));

        // The visited camp's way back shows its icon on the button's child sprite.
        static readonly bool s_otherCampHud = For("CampFireHUDScene", hud =>
            SceneKit.Child<UISprite>(SceneKit.Get<UIButton>(hud, "m_gotoVillageButton2").gameObject, "Sprite"));

        // A row of the community menu a touch on another player's character opens: its button calls OnButtonClick and
        // shows its title (`tap m_button@SendWhisper`).
        static readonly bool s_communityRow = For("CommunityButtonRenderer", row =>
        {
            Click(row, "m_button", "OnButtonClick");
            SceneKit.Label(SceneKit.Get<UIButton>(row, "m_button"), SceneKit.Get<UILabel>(row, "m_titleLabel"));
        });

        // A trade row is touched as a whole (`tap TradeRenderer_000`); the amount pop-up's buttons.
        static readonly bool s_tradeRow = For("TradeRenderer", row =>
            SceneKit.OnClick(SceneKit.ButtonOf(row.gameObject), row, "OnClick"));

        static readonly bool s_tradePopup = For("TradePopupDialog", dialog =>
        {
            Click(dialog, "m_confirmButton", "OnClickConfirm");
            NewButton(dialog, null, "m_closeButton", "OnClickClose");
            NewButton(dialog, null, "m_plusButton", "OnClickPlus");
            NewButton(dialog, null, "m_minusButton", "OnClickMinus");
            NewButton(dialog, null, "m_maxButton", "OnClickMax");
        });

        // The name change dialog: a row per class (its Renderer struct of labels, icon, toggle button and marks), its buttons to
        // onButtonClick (`tap m_renderers1/Button` picks a row), and the name dialog it opens is a prefab of its own.
        static readonly bool s_nameChange = For("NameChangeDialog", dialog =>
        {
            Click(dialog, "m_CancelButton", "onButtonClick");
            Click(dialog, "m_ConfirmButton", "onButtonClick");
            OwnPrefab(dialog, "m_createCharacterDialog");
            FieldInfo field = dialog.GetType().GetField("m_renderers", FieldFlags);
            Type row = field.FieldType.GetElementType();
            Array rows = Array.CreateInstance(row, 6);
            for (int i = 0; i < rows.Length; i++)
            {
                var go = new GameObject("m_renderers" + i);
                go.transform.SetParent(dialog.transform, false);
                object part = Activator.CreateInstance(row);
                foreach (FieldInfo member in row.GetFields())
                {
                    var child = new GameObject(member.Name);
                    child.transform.SetParent(go.transform, false);
                    member.SetValue(part, member.FieldType == typeof(GameObject) ? child : (object)UnityEngine.Host.AddFilled(child, member.FieldType));
                }
                var button = (UIButton)row.GetField("Button").GetValue(part);
                button.gameObject.AddComponent<UIToggle>();
                SceneKit.OnClick(button, dialog, "onItemClick");
                rows.SetValue(part, i);
            }
            field.SetValue(dialog, rows);
        });
    }
}
