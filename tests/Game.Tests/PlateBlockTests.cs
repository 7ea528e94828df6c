/*
 * Tests pressure plates, the toy block, the forklift and a barrier in scenes built with the Toys
 * helpers, driving them by drags, frame steps and popup taps. Plates and block lifts are paid for
 * with followers, and the school is checked leaving and rejoining the player. Lift is shared: it
 * confirms the popup and waits for the block to move. Time is counted in frames, with loops capped
 * at 150 frames so that a stuck state fails an assertion instead of hanging.
 */
using UnityEngine;
using Xunit;

/// <summary>Pressure plates, the forklift, the toy block and barriers, in a level as it holds them.</summary>
public class PlateBlockTests : GameTest
{
	[Fact]
	public void FishPaidThroughThePopupHoldThePlateDownAndItsDoorOpenUntilReleased()
	{
		Boot();
		LevelScene level = new LevelScene();
		PressurePlate plate = null;
		level.With(() => { Toys.Fish(2, new Vector3(-1f, 0.5f, -1f)); plate = Toys.Plate(new Vector3(0f, 0f, 6f), 2, 18f); });
		level.Load();
		Collider door = plate.m_Wall.GetComponentInChildren<Collider>();
		Assert.Equal(2, GoldfishManager.Instance.GetFollowersCount());

		// Dragging to z 5 brings the player beside the plate at z 6, so its popup opens.
		LevelScene.Drag(Vector3.zero, new Vector3(0f, 0f, 5f));
		LevelScene.Frames(40);
		Toys.TapPopup();
		LevelScene.Frames(40);
		// Both followers are paid onto the plate, so none follow and the plate counts 2.
		Assert.Equal(0, GoldfishManager.Instance.GetFollowersCount());
		Assert.Equal(2, plate.TotalFish);

		// The light travels to the far door with the camera, which then opens; both come back.
		float farthest = 0f;
		// The loop tracks the camera's farthest z while the door opens; after it returns, the
		// camera must have come back more than 10 units.
		for (int i = 0; i < 150 && !plate.IsDoorFinalyOpen(); i++)
		{
			LevelScene.Frames(1);
			farthest = Mathf.Max(farthest, level.Camera.transform.position.z);
		}
		Assert.True(plate.IsDoorFinalyOpen());
		Assert.False(door.enabled);
		Assert.True(plate.m_BackPlatePart.renderer.material.GetFloat("_Blend") >= 1f);
		Assert.True(Vector3.Distance(plate.m_PlateToWallFX.transform.position, plate.transform.position) < 2f, "light at " + plate.m_PlateToWallFX.transform.position);
		LevelScene.Frames(30);
		Assert.True(farthest - level.Camera.transform.position.z > 10f, "camera from z " + farthest + " to " + level.Camera.transform.position.z);

		// Near the plate the popup offers to release it: the door closes, the fish follow again.
		Assert.Equal(InteractionPopup.InteractionPopupState.Confirmed, HUDGameScreen.Instance.m_InteractivePopup.GetState());
		Toys.TapPopup();
		LevelScene.Frames(30);
		Assert.False(plate.IsDoorFinalyOpen());
		Assert.True(door.enabled);
		Assert.Equal(2, GoldfishManager.Instance.GetFollowersCount());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FishFallingOntoAPlateHoldItDownAndOpenItsDoor()
	{
		Boot();
		LevelScene level = new LevelScene();
		PressurePlate plate = null;
		Follower[] fish = null;
		// The fish are placed 3 units above the plate, so they reach it by falling instead of
		// through the popup.
		level.With(() => { fish = Toys.Fish(2, new Vector3(-0.3f, 3f, 6f)); plate = Toys.Plate(new Vector3(0f, 0f, 6f), 2, 18f); });
		level.Load();

		// The bubble they ride pops over the plate.
		foreach (Follower f in fish) f.JumpBubble();
		LevelScene.Frames(150);
		Assert.Equal(2, plate.TotalFish);
		Assert.True(plate.m_FromSpaceState);
		Assert.True(plate.IsDoorFinalyOpen());
		Assert.False(plate.m_Wall.GetComponentInChildren<Collider>().enabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>Lifts the block with the helpers the popup asks for, from where the player stands.</summary>
	static void Lift(ToyBlock block)
	{
		Assert.Equal(InteractionPopup.InteractionPopupState.Confirmed, HUDGameScreen.Instance.m_InteractivePopup.GetState());
		Toys.TapPopup();
		// The loop waits up to 150 frames for the block to start moving, then gives it 30 more to
		// settle.
		for (int i = 0; i < 150 && !block.isMoving; i++) LevelScene.Frames(1);
		LevelScene.Frames(30);
	}

	[Fact]
	public void AToyBlockLiftedByItsHelpersFollowsThePathAlongAWallAndIsSetDownWhereItIs()
	{
		Boot();
		LevelScene level = new LevelScene();
		ToyBlock block = null;
		Follower[] fish = null;
		level.With(() => { fish = Toys.Fish(2, new Vector3(-1f, 0.5f, -1f)); block = Toys.Block(new Vector3(0f, 1f, 6f), 2); Toys.PlayerCollider(level.Player); });
		level.Load();
		LevelScene.Drag(Vector3.zero, new Vector3(0f, 0f, 4f));
		LevelScene.Frames(40);
		Lift(block);
		// Lifted, the block's centre is one unit higher at y 2, and its two helpers stand at its
		// old centre (0, 1, 6).
		Assert.Equal(2f, block.transform.position.y, 3);
		foreach (Follower f in fish) Assert.Equal(new Vector3(0f, 1f, 6f), f.transform.position);

		// The path runs into the wall (x 9.5 to 10.5) and along it: the block slides, the helpers under it.
		LevelScene.Touch(new Vector3(0f, 0f, 6f));
		// Touches step 0.9 along x to (9, 0, 6), then 1 along z up to (9, 0, 16), forming a path
		// that turns along the wall.
		for (int i = 1; i <= 10; i++) LevelScene.Touch(new Vector3(0.9f * i, 0f, 6f));
		for (int i = 1; i <= 10; i++) LevelScene.Touch(new Vector3(9f, 0f, 6f + i));
		LevelScene.Release();
		LevelScene.Frames(60);
		Vector3 carried = block.transform.position;
		Assert.InRange(carried.x, 8f, 8.5f);
		Assert.InRange(carried.z, 14f, 16f);
		// Each helper stays exactly one unit under the carried block.
		foreach (Follower f in fish) Assert.Equal(carried - Vector3.up, f.transform.position);
		Assert.Equal("id_InteractionPopup_Release", HUDGameScreen.Instance.m_InteractivePopup.m_RegularText.Text);

		Toys.TapPopup();
		LevelScene.Frames(30);
		Assert.True(block.rigidbody.isKinematic);
		Assert.InRange(block.transform.position.y, 0.8f, 1.1f);
		// Set down, the block keeps its carried x and z and only comes down, to y 0.8 to 1.1.
		Assert.Equal(new Vector2(carried.x, carried.z), new Vector2(block.transform.position.x, block.transform.position.z));
		Assert.Equal(LevelScene.Floor + 1, block.m_FloorObject.layer);
		Assert.Equal(TrackableObject.FishState.Idle, level.Player.GetState());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AToyBlockCarriedToALedgeDropsToTheFloorBelow()
	{
		Boot();
		LevelScene level = new LevelScene();
		level.PlayerStart = new Vector3(0f, 2.5f, 0f);
		ToyBlock block = null;
		level.With(() =>
		{
			// The platform's top is at y 2; it spans x -5 to 5 and z -4 to 12.
			LevelScene.Box("Platform", InputManager.s_Floor2Layer, new Vector3(0f, 1f, 4f), new Vector3(10f, 2f, 16f));
			Toys.Fish(2, new Vector3(-1f, 2.5f, -1f));
			block = Toys.Block(new Vector3(0f, 3f, 6f), 2);
			Toys.PlayerCollider(level.Player);
		});
		level.Load();
		LevelScene.Drag(new Vector3(0f, 2f, 0f), new Vector3(0f, 2f, 4f));
		LevelScene.Frames(40);
		Lift(block);
		// On the platform the lifted block rises from y 3 to 4.
		Assert.Equal(4f, block.transform.position.y, 3);

		// Past the platform's edge (x 5) the path stops, and the block with it, over the edge.
		LevelScene.Drag(new Vector3(0f, 2f, 6f), new Vector3(8f, 2f, 6f), 10);
		LevelScene.Frames(40);
		Assert.InRange(block.transform.position.x, 3.85f, 5f);
		Assert.Equal("id_InteractionPopup_Drop", HUDGameScreen.Instance.m_InteractivePopup.m_RegularText.Text);

		Toys.TapPopup();
		LevelScene.Frames(40);
		// Dropping moves the block past the edge at x 5 and down to the ground, between y 0.8 and
		// 1.1.
		Assert.True(block.transform.position.x > 5f, "block at " + block.transform.position);
		Assert.InRange(block.transform.position.y, 0.8f, 1.1f);
		Assert.Equal(InputManager.s_Floor2Layer, block.m_FloorObject.layer);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AToyBlockSetDownOnAPlateHoldsItsDoorOpenUntilLiftedAgain()
	{
		Boot();
		LevelScene level = new LevelScene();
		ToyBlock block = null;
		PressurePlate plate = null;
		level.With(() =>
		{
			Toys.Fish(4, new Vector3(-1f, 0.5f, -1f));
			block = Toys.Block(new Vector3(0f, 1f, 6f), 2);
			// The plate at x 5 needs 3 fish, but only 2 of the 4 remain after the block's 2 are
			// spent, so only the block can hold it down.
			plate = Toys.Plate(new Vector3(5f, 0f, 6f), 3, 18f);
			Toys.PlayerCollider(level.Player);
		});
		level.Load();
		Collider door = plate.m_Wall.GetComponentInChildren<Collider>();
		LevelScene.Drag(Vector3.zero, new Vector3(0f, 0f, 4f));
		LevelScene.Frames(40);
		Lift(block);
		LevelScene.Drag(new Vector3(0f, 0f, 6f), new Vector3(6f, 0f, 6f), 10);
		LevelScene.Frames(40);
		Toys.TapPopup();
		LevelScene.Frames(150);
		Assert.True(plate.m_GotABlock);
		Assert.True(plate.IsDoorFinalyOpen());
		Assert.False(door.enabled);
		// With the block on it the plate holds no fish, and the block alone keeps the door open.
		Assert.Equal(0, plate.TotalFish);

		// Back to the block with the two fish left: they lift it, the door closes.
		LevelScene.Drag(new Vector3(0f, 0f, 3.7f), new Vector3(4f, 0f, 3.5f), 10);
		LevelScene.Frames(20);
		Lift(block);
		Assert.False(plate.m_GotABlock);
		Assert.False(plate.IsDoorFinalyOpen());
		Assert.True(door.enabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheForkliftLiftsThePlayerAndItsSchoolToTheNextFloor()
	{
		Boot();
		LevelScene level = new LevelScene();
		PressureBridge lift = null;
		Follower[] fish = null;
		level.With(() =>
		{
			// The platform's top is at y 2, spanning z 7 to 15; the forklift at z 2.5 raises the
			// school to it.
			LevelScene.Box("Platform", InputManager.s_Floor2Layer, new Vector3(0f, 1f, 11f), new Vector3(10f, 2f, 8f));
			fish = Toys.Fish(3, new Vector3(-1f, 0.5f, -1f));
			lift = Toys.Forklift(new Vector3(0f, 0f, 2.5f), 2);
		});
		level.Load();
		LevelScene.Drag(Vector3.zero, new Vector3(0f, 0f, 4f));

		// Everyone on the plate, then up in two seconds.
		int frames = 0;
		while (lift.GetState != PressureBridge.PressureBridgeState.Moving && frames++ < 150) LevelScene.Frames(1);
		Assert.Equal(TrackableObject.FishState.Interacting, level.Player.GetState());
		foreach (Follower f in fish) Assert.True(Vector3.Distance(f.transform.position, lift.m_Plate.transform.position) < 2f, "fish at " + f.transform.position);
		frames = 0;
		while (InputManager.Instance.GetFloor() != InputManager.Floor.knSecond && frames++ < 150) LevelScene.Frames(1);
		// 58 to 62 frames is about two seconds at 30 frames per second.
		Assert.InRange(frames, 58, 62);
		// The plate finishes at y 2.1, just above the platform top at 2, and its floor is then on
		// the second-floor layer.
		Assert.Equal(2.1f, lift.m_Plate.transform.position.y, 3);
		Assert.Equal(InputManager.s_Floor2Layer, lift.m_PlateFloor.layer);

		// The school follows the player onto the upper floor.
		LevelScene.Frames(10);
		LevelScene.Drag(new Vector3(0f, 2f, 5f), new Vector3(0f, 2f, 11f));
		LevelScene.Frames(60);
		Assert.True(level.Player.transform.position.z > 9f, "player at " + level.Player.transform.position);
		// All 3 fish are still followers after the ride and end up above y 2, within 4 of the
		// player.
		Assert.Equal(3, GoldfishManager.Instance.GetFollowersCount());
		foreach (Follower f in fish) Assert.True(f.transform.position.y > 2f && Vector3.Distance(f.transform.position, level.Player.transform.position) < 4f, "fish at " + f.transform.position + ", player at " + level.Player.transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ThePlayerSwimmingIntoABarrierIsPushedBackAndItsTrailCleared()
	{
		Boot();
		LevelScene level = new LevelScene();
		// The barrier is 0.5 thick and centred at z 5, so its near face is at z 4.75.
		level.With(() => LevelScene.Box("Barrier", InputManager.s_InterObjsLayer, new Vector3(0f, 0.5f, 5f), new Vector3(4f, 1f, 0.5f)).AddComponent<Barrier>());
		level.Load();
		Player player = level.Player;
		LevelScene.Drag(Vector3.zero, new Vector3(0f, 0f, 10f));
		LevelScene.Frames(30);

		// It touched the barrier (z 4.75) at about 4.3 and was pushed 0.75 back.
		Assert.InRange(player.transform.position.z, 3f, 4f);
		Assert.Equal(TrackableObject.FishState.Idle, player.GetState());
		Assert.Empty(TrackManager.Instance.points);
		Assert.Empty(EngineHost.Exceptions);
	}
}
