/*
 * Tests TimeScaleManager's timed scale and single instance, QualityManager's ground shader choice
 * and OrientationManager's tilt count, each built alone with Make, without booting the game, and
 * driven with EngineHost.Step or Run.
 */
using UnityEngine;
using Xunit;

public class ManagerTests : GameTest
{
	[Fact]
	public void TimeScaleForADurationReturnsToTheStartScale()
	{
		TimeScaleManager manager = Make<TimeScaleManager>("TimeScaleManager");
		// A scale of 0.1 gives a fixed step of 0.001, the 0.01 step times the scale; the step is
		// compared to 5 decimals.
		manager.ApplyTimeScale(0.1f, 0.25f);
		Assert.Equal(0.1f, Time.timeScale);
		Assert.Equal(0.001f, Time.fixedDeltaTime, 5);
		Assert.True(manager.InUse);

		// The duration is real time, even with the game's time stopped.
		manager.ApplyTimeScale(0f, 0.25f);
		EngineHost.Run(0.2f);
		Assert.True(manager.InUse);
		EngineHost.Run(0.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.01f, Time.fixedDeltaTime, 5);
		Assert.False(manager.InUse);
	}

	[Fact]
	public void ASecondTimeScaleManagerDestroysItself()
	{
		TimeScaleManager first = Make<TimeScaleManager>("First");
		TimeScaleManager second = Make<TimeScaleManager>("Second");
		EngineHost.Step(0.02f);
		// A destroyed object compares false, so one step is enough for the duplicate to go.
		Assert.False(second);
		Assert.Same(first, TimeScaleManager.Instance);
	}

	[Theory]
	[InlineData(QualityManager.QualitySet.lowQuality, "Galdavo/Texture")]
	[InlineData(QualityManager.QualitySet.highQuality, "GoldFish/VertexColor/Specular")]
	[InlineData(QualityManager.QualitySet.mediumQuality, "Ground")]
	public void GroundShaderFollowsTheQuality(QualityManager.QualitySet quality, string shader)
	{
		Make<QualityManager>("QualityManager").CurrentQuality = quality;
		// The ground starts with the Ground shader; medium quality must keep it, and GroundConfig
		// removes itself after its step.
		GameObject ground = new GameObject("Ground", typeof(MeshRenderer));
		ground.renderer.material.shader = Shader.Find("Ground");
		ground.AddComponent<GroundConfig>();

		EngineHost.Step(0.02f);
		Assert.Equal(shader, ground.renderer.material.shader.name);
		Assert.Null(ground.GetComponent<GroundConfig>());
	}

	[Fact]
	public void LandscapeSideFollowsFifteenTiltedFrames()
	{
		// A tilt of x -0.5 picks LandscapeLeft on the first frame.
		Input.SetAcceleration(new Vector3(-0.5f, 0f, 0f));
		Make<OrientationManager>("OrientationManager");
		EngineHost.Step(0.02f);
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);

		Input.SetAcceleration(new Vector3(0.5f, 0f, 0f));
		// 13 tilted frames, then a level one restarts the count: 14 more do not switch the side,
		// the 15th does.
		for (int i = 0; i < 13; i++) EngineHost.Step(0.02f);
		// A level frame restarts the count.
		Input.SetAcceleration(Vector3.zero);
		EngineHost.Step(0.02f);
		Input.SetAcceleration(new Vector3(0.5f, 0f, 0f));
		for (int i = 0; i < 14; i++) EngineHost.Step(0.02f);
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		EngineHost.Step(0.02f);
		Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
	}
}
