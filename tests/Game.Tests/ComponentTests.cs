/*
 * Tests of small game components, one test each. A test builds its objects with Make or inside
 * EngineHost.BuildScene and runs engine time with EngineHost.Run or Step. It then checks the
 * component's effect on transforms, parents or callbacks: pooling, linear moves and their
 * callbacks, a fixed world rotation, a camera-facing billboard, a random rotation, animation
 * events and a path point.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ComponentTests : GameTest
{
	[Fact]
	public void PoolClonesItsPrefabsAndLendsThemOut()
	{
		ObjectPooler pool = null;
		GameObject prefab = null;
		EngineHost.BuildScene(() =>
		{
			prefab = new GameObject("Marble", typeof(BoxCollider));
			prefab.SetActive(false);
			pool = Make<ObjectPooler>("Pool");
			PooledObjectDefinition definition = new PooledObjectDefinition();
			definition.m_prefab = prefab;
			definition.m_quantity = 3;
			pool.m_pooledObjects = new List<PooledObjectDefinition> { definition };
		});

		// The pool made its three clones as its children while the scene was built.
		Assert.Equal(3, pool.transform.childCount);
		Component taken = pool.acquireByComponent(typeof(BoxCollider));
		Assert.Equal("Marble", taken.name);
		Assert.True(taken.gameObject.activeSelf);
		taken.transform.parent = null;
		// Taking the clone off the pool's transform leaves two children.
		Assert.Equal(2, pool.transform.childCount);
		// A name that no pooled object has gives null.
		Assert.Null(pool.acquireByName("Nothing"));

		taken.transform.position = new Vector3(5f, 0f, 0f);
		// Releasing puts the object back under the pool, turns it off and moves it to the pool's
		// position.
		pool.releaseObject(taken.gameObject);
		Assert.Same(pool.transform, taken.transform.parent);
		Assert.False(taken.gameObject.activeSelf);
		Assert.Equal(pool.transform.position, taken.transform.position);
		Assert.Same(ObjectPooler.instance, pool);
	}

	[Fact]
	public void LinearMoveReachesItsDestinationThenCallsBack()
	{
		Animator animator = Make<Animator>("Mover");
		List<Vector3> arrivals = new List<Vector3>();
		animator.DoLinearMove(new Vector3(4f, 0f, 0f), 2f, () => arrivals.Add(animator.transform.position));

		EngineHost.Run(1f);
		// After one of the two seconds the move is about halfway to x = 4. The range allows for
		// the frame timing.
		Assert.InRange(animator.transform.position.x, 1.8f, 2f);
		Assert.Empty(arrivals);

		// A new move first completes the running one, then starts from its destination.
		animator.DoLinearMove(new Vector3(4f, 4f, 0f), 1f, () => arrivals.Add(animator.transform.position));
		// Starting the second move ran the first move's callback, with the object snapped to the
		// first move's end (4, 0, 0).
		Assert.Equal(new Vector3(4f, 0f, 0f), arrivals[0]);
		EngineHost.Run(0.5f);
		Assert.Equal(4f, animator.transform.position.x, 3);
		// Half of the one-second move from y = 0 to y = 4 gives about 2.
		Assert.InRange(animator.transform.position.y, 1.6f, 2f);
		EngineHost.Run(1f);
		Assert.Equal(new Vector3(4f, 4f, 0f), arrivals[1]);

		// A move whose callback chains another, cut short: its callback runs once, then the new move runs.
		animator.DoLinearMove(Vector3.zero, 1f, () => { arrivals.Add(animator.transform.position); animator.DoLinearMove(Vector3.one, 1f); });
		animator.DoLinearMove(new Vector3(0f, 2f, 0f), 0.5f);
		// Only three arrivals are recorded. The chained move to (1, 1, 1) does not finish, and the
		// end position is the last move's (0, 2, 0).
		Assert.Equal(3, arrivals.Count);
		EngineHost.Run(1f);
		Assert.Equal(new Vector3(0f, 2f, 0f), animator.transform.position);
	}

	[Fact]
	public void FixZKeepsItsWorldRotationWhateverTheParent()
	{
		GameObject parent = new GameObject("Parent");
		parent.transform.rotation = Quaternion.Euler(30f, 60f, 0f);
		FixZ fix = Make<FixZ>("Fixed");
		fix.transform.parent = parent.transform;
		// A single 0.02 s step is enough to run the component once.
		EngineHost.Step(0.02f);
		// The world rotation is Euler(0, 0, −1) although the parent turned by (30, 60, 0).
		Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 0f, -1f), fix.transform.rotation) < 0.1f);
	}

	[Fact]
	public void BillboardCopiesTheMainCameraRotation()
	{
		GameObject camera = new GameObject("Camera", typeof(Camera));
		// The MainCamera tag is how Unity's Camera.main finds this camera.
		camera.tag = "MainCamera";
		camera.transform.rotation = Quaternion.Euler(20f, 45f, 0f);
		LookAtCameraYonly billboard = Make<LookAtCameraYonly>("Billboard");
		EngineHost.Step(0.02f);
		Assert.True(Quaternion.Angle(camera.transform.rotation, billboard.transform.rotation) < 0.1f);
	}

	[Fact]
	public void RandomRotationStaysAboutItsAxisWithinItsRange()
	{
		RandomRotater rotater = null;
		EngineHost.BuildScene(() =>
		{
			rotater = Make<RandomRotater>("Rotated");
			rotater.m_axis = RotationAxis.Y;
			rotater.m_rotationMin = 10f;
			rotater.m_rotationMax = 30f;
		});
		Vector3 euler = rotater.transform.eulerAngles;
		// Only the Y angle changes, and it stays within the 10 to 30 range.
		Assert.Equal(0f, euler.x, 3);
		Assert.Equal(0f, euler.z, 3);
		Assert.InRange(euler.y, 10f, 30f);
	}

	[Fact]
	public void AnimationEventsReachListenersUntilDestroyed()
	{
		AnimationGeneralEvents events = Make<AnimationGeneralEvents>("Animated");
		List<string> heard = new List<string>();
		events.Began += go => heard.Add("began " + go.name);
		events.Ended += go => heard.Add("ended " + go.name);
		events.Begin();
		events.End();
		Assert.Equal(new[] { "began Animated", "ended Animated" }, heard);

		Object.DestroyImmediate(events.gameObject);
		// After the object is destroyed, Begin reaches no listener, so the count stays at two.
		events.Begin();
		Assert.Equal(2, heard.Count);
	}

	[Fact]
	public void PathPointHandsItsTransformToTheObjectsThatFollowIt()
	{
		PathPoint point = Make<PathPoint>("Point");
		Assert.Same(point.transform, point.m_Transform);
	}
}
