using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	[Fact]
	public void ThePlayerSwimsAlongADrawnPathAndStopsAtItsEnd()
	{
		Boot();
		LevelScene level = new LevelScene();
		level.Load();
		Player player = level.Player;
		Assert.Equal(TrackableObject.FishState.Idle, player.GetState());

		Vector3 end = new Vector3(0f, 0f, 6f);
		LevelScene.Touch(player.transform.position);
		for (int i = 1; i <= 20; i++) LevelScene.Touch(Vector3.Lerp(Vector3.zero, end, i / 20f));
		Assert.True(TrackManager.Instance.length() > 5f, "trail length " + TrackManager.Instance.length());
		Assert.True(player.IsMoving(), "state " + player.GetState());
		LevelScene.Release();
		EngineHost.Run(3f);

		Assert.Equal(TrackableObject.FishState.Idle, player.GetState());
		Assert.True(Vector3.Distance(player.transform.position, new Vector3(0f, 0.5f, 6f)) < 0.5f, "player at " + player.transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}
}
