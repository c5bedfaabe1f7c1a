/*
 * Unity component for the credit scene: on Awake it releases the loading UI, sets the engine's
 * scene logic to Credit and registers itself as the village-server observer in CAMP state; on quit
 * it forwards to the engine.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class CreditSceneScript : MonoBehaviour, IVillageServerObserver
{
	private void Awake()
	{
		Assets.Script.LoadingSceneScript.ReleaseLoadingUI();
		Assets.Script.Engine.Engine.Instance.SceneLogicType = SceneLogicType.Credit;
		Assets.Script.Engine.Engine.Instance.VillageServerConnector.ChangeLogic(this, VillageUserState.CAMP);
	}

	/// <summary>
	/// Required by IVillageServerObserver; the credit scene ignores the confirm.
	/// </summary>
	public void OnEnterVillageConfirm(AuthorizeVillageConfirmPacket confirm, int villageId, bool showNotice)
	{
	}

	void OnApplicationQuit()
	{
		if (Engine.Instance != null)
		{
			Engine.Instance.ApplicationQuit();
		}
	}
}
