/*
 * Shows the outcome of a pet evolution: the new name, the grades before and after, the socket
 * count, the unique option text and a model of the new pet. SetData fills all of these and then
 * starts a result effect. The result panel stays hidden, and ESC stays blocked from Awake onward,
 * until the effect's callback reveals the panel and plays the success animation. Confirm fades the
 * dialog out.
 */
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Engine.Pet;
using Assets.Script.Common;

public class PetEvolveResultDialog : DialogComponent
{
    [SerializeField]
    private UILabel m_titleLabel = null;

    [SerializeField]
    private UILabel m_gradeLabel = null;

    [SerializeField]
    private UIButton m_confirmButton = null;

    [SerializeField]
    private UILabel  m_confirmButtonLabel = null;

    [Header("Effect")]
    [SerializeField]
    private MakingResultEffectDialog m_makingResultDialogPrefab = null;

    [SerializeField]
    private Animator m_animator = null;

    [SerializeField]
    private GameObject m_resultContainer = null;

    [Header("Information")]
    [SerializeField]
    private UILabel m_nameLabel = null;

    [SerializeField]
    private UILabel m_gradePreviousLabel = null;

    [SerializeField]
    private UILabel m_gradeNextLabel = null;

    /// <summary>
    /// Index 0 holds the socket count line and index 1 the option text line, so the inspector must
    /// fill at least two entries.
    /// </summary>
    [SerializeField]
    private OptionInfo[] m_optionInfos = null;

    [Header("Model Setting")]
    [SerializeField]
    private Transform m_modelContainer = null;

    /// <summary>
    /// Local placement of the pet model under m_modelContainer; m_modelRotation is applied as Euler
    /// angles in degrees.
    /// </summary>
    [SerializeField]
    private Vector3 m_modelPosition = Vector3.zero;

    [SerializeField]
    private Vector3 m_modelScale = Vector3.zero;

    [SerializeField]
    private Vector3 m_modelRotation = Vector3.zero;

    [SerializeField]
    private PetScript m_modelPrefab = null;

    private MakingResultEffectDialog m_makingResultEffect = null;

    private PetScript m_modelObj = null;

    protected override void Awake()
    {
        // ESC stays ignored until the result effect finishes; the callback set in InitEffect turns
        // it back on.
        IgnoreESCEvent = true;

        m_titleLabel.text           = UIStringDatas.GetStringData(UIStringDatas.StringData.PetEvolutionSuccess);
        m_confirmButtonLabel.text   = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
    }

    public void SetData(InventoryItem prevItem, InventoryItem item)
    {
        m_nameLabel.text = item.Info.Name;
        m_gradeLabel.text   = UIDefines.SystemGradeToDisplayGrade(item.Info.Grade);
        // The grade's color code prefix and the closing [-] tag color only the grade text in the
        // NGUI label; the color is looked up with ItemCategory.Equip.
        m_gradePreviousLabel.text = string.Format("{0}{1}[-]", UIDefines.ItemGradeToColorCode(prevItem.Info.Grade, ItemCategory.Equip), UIDefines.SystemGradeToDisplayGrade(prevItem.Info.Grade));
        m_gradeNextLabel.text = string.Format("{0}{1}[-]", UIDefines.ItemGradeToColorCode(item.Info.Grade, ItemCategory.Equip), UIDefines.SystemGradeToDisplayGrade(item.Info.Grade));
        
        // The model is created once and then reused, so a later SetData call only swaps its
        // resource.
        if (m_modelObj == null)
        {
            m_modelObj                      = GameObject.Instantiate(m_modelPrefab) as PetScript;
            m_modelObj.transform.parent     = m_modelContainer;
            m_modelObj.transform.localPosition  = m_modelPosition;
            m_modelObj.transform.localScale     = m_modelScale;
            m_modelObj.transform.localRotation  = Quaternion.Euler(m_modelRotation);
        }

        m_modelObj.SetResource(item.ItemTableID);

        InitSocketCount(item.Info.SocketCount);

        string desc = "";
        // Falls back to the no-option text when the pet has no unique option or when its
        // description comes back empty.
        desc = item.Info.UniqueOption == null ? "" : item.Info.UniqueOption.GetDescAppendValue(true);

        if(string.IsNullOrEmpty(desc))
        {
            desc = UIStringDatas.GetStringData(UIStringDatas.StringData.NoneOptionsPet);
        }

        InitOptionText(desc);

        InitEffect();
    }

    private void InitEffect()
    {
        // The effect object is likewise created once and kept under this dialog.
        if (m_makingResultEffect == null)
        {
            m_makingResultEffect = Object.Instantiate(m_makingResultDialogPrefab) as MakingResultEffectDialog;
            m_makingResultEffect.transform.parent = transform;
            m_makingResultEffect.transform.localScale = Vector3.one;
            m_makingResultEffect.transform.localPosition = Vector3.zero;
        }

        // The result panel is hidden first and shown only by the callback passed to the effect's
        // SetData, which also re-enables ESC and plays the success animation.
        m_resultContainer.SetActive(false);
        m_makingResultEffect.SetData(() => {

            IgnoreESCEvent = false;
            m_resultContainer.SetActive(true);
            m_animator.Play("UpgradeSucessAnimation");
        });
    }

    /// <summary>
    /// Writes the socket count into the first option row, hides its new badge and makes the label
    /// visible.
    /// </summary>
    private void InitSocketCount(int curCount)
    {
        m_optionInfos[0].optionLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SocketCountLabel, curCount);
        m_optionInfos[0].newBadge.SetActive(false);
        m_optionInfos[0].optionLabel.gameObject.SetActive(true);
    }

    private void InitOptionText(string desc)
    {
        m_optionInfos[1].optionLabel.text = desc;
        m_optionInfos[1].newBadge.SetActive(false);
        m_optionInfos[1].optionLabel.gameObject.SetActive(true);
    }
    
    public void OnButtonClick(GameObject button)
    {
        if(m_confirmButton.gameObject == button)
        {
            fadeOutEffect();
        }
    }

    /// <summary>
    /// Inspector-edited row that pairs an option label with its new badge.
    /// </summary>
    [System.Serializable]
    private struct OptionInfo
    {
        public UILabel optionLabel;
        public GameObject newBadge;
    }
}
