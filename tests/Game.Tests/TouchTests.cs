/*
 * Checks two touch paths: ray picking of colliders by layer through ColliderPicker, and the
 * halidom request sequence sent through a StandInSession. The first test drives the engine host's
 * screen size, drag and frame step, and a click resolves only after one frame. The second test
 * relies on request order, since each confirm depends on what earlier requests changed in the
 * session.
 */
using System;
using Assets.Script;
using ServerLibrary.Packets;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Touching the 3D world: the client's ColliderPicker picks what a finger lands on with a ray from the main camera, and
/// the halidom a touch reaches asks the game-server stand-in over the client's own ClientNetwork.
/// </summary>
[Collection("Engine")]
public class TouchTests
{
	[Fact]
	public void AClickPicksTheNearestColliderOnTheAskedLayerWhereTheFingerWentDownAndUp()
	{
		// The screen centre (640, 360) used below is half of this size, so the ray from the camera
		// at the origin runs along its forward axis through all three boxes.
		UnityEngine.Host.SetScreen(1280, 720);
		UnityEngine.Host.NameLayer(9, "Creature");
		var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var near = new GameObject("near") { layer = 9 };
		near.transform.position = new Vector3(0f, 0f, 5f);
		near.AddComponent<BoxCollider>();
		var far = new GameObject("far") { layer = 9 };
		far.transform.position = new Vector3(0f, 0f, 9f);
		far.AddComponent<BoxCollider>();
		// Nearer still, but on another layer.
		var other = new GameObject("other");
		other.transform.position = new Vector3(0f, 0f, 3f);
		other.AddComponent<BoxCollider>();
		try
		{
			var picker = new ColliderPicker();
			Vector2 middle = new Vector2(640f, 360f);
			UnityEngine.Host.Drag(middle, middle, 0f);
			// Right after the drag and before any frame step, no click is reported yet.
			Assert.Null(picker.GetClickTouchCollider("Creature"));
			UnityEngine.Host.Step(1f / 30f);
			// After one frame the ray hits near at z 5. Far at z 9 lies behind it, and other at z
			// 3 is skipped because it is not on the Creature layer.
			Assert.Same(near, picker.GetClickTouchCollider("Creature").gameObject);

			// Down on the box, up beside it: no click.
			UnityEngine.Host.Drag(middle, middle + new Vector2(600f, 0f), 0f);
			// This query comes before the step, as in the first click, so the only difference from
			// the passing case is the lift point, 600 px to the right at (1240, 360).
			picker.GetClickTouchCollider("Creature");
			UnityEngine.Host.Step(1f / 30f);
			Assert.Null(picker.GetClickTouchCollider("Creature"));
		}
		finally
		{
			// These objects are destroyed even when an assert fails, so they do not stay in the
			// scene for later tests in the Engine collection.
			foreach (GameObject go in new[] { camera.gameObject, near, far, other })
				Object.DestroyImmediate(go);
		}
	}

	[Fact]
	public void TheHalidomIsActivatedOnceByARankerWithABlessingOfItsRankAndThenTouched()
	{
		using (var session = new StandInSession())
		{
			var game = session.Enter("Ranker");
			// Touching before any activation is refused.
			Assert.False(session.Request<HallOfFameTouchHalidomConfirmPacket>(game, new HallOfFameTouchHalidomRequestPacket()).IsSuccess);
			HalidomAskActivateConfirmPacket ask = session.Request<HalidomAskActivateConfirmPacket>(game, new HalidomAskActivateRequestPacket());
			Assert.True(ask.IsSuccess);
			Assert.Equal(1, ask.Rank);
			// Buff 9 is refused, while buff 1, which matches the rank 1 just reported, is
			// accepted.
			Assert.False(session.Request<HallOfFameActivateHalidomConfirmPacket>(game, new HallOfFameActivateHalidomRequestPacket { SelectedBuff = 9, Message = "hi all" }).IsSuccess);
			Assert.True(session.Request<HallOfFameActivateHalidomConfirmPacket>(game, new HallOfFameActivateHalidomRequestPacket { SelectedBuff = 1, Message = "hi all" }).IsSuccess);
			HallOfFameTouchHalidomConfirmPacket touch = session.Request<HallOfFameTouchHalidomConfirmPacket>(game, new HallOfFameTouchHalidomRequestPacket());
			Assert.True(touch.IsSuccess);
			Assert.Equal("Ranker", touch.Name);
			Assert.Equal("hi all", touch.Message);
			// A second ask after activation is refused, so the halidom is activated only once.
			Assert.False(session.Request<HalidomAskActivateConfirmPacket>(game, new HalidomAskActivateRequestPacket()).IsSuccess);
		}
	}
}
