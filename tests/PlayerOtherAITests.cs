using System.Globalization;
using UnityEngine;
using Xunit;

// Each test loads an empty scene, builds a race as the example does, and drives the engine's loop.
public class PlayerOtherAITests
{
	OnTheRunGameplay gameplay;
	OnTheRunObjectsPool objectsPool;
	PlayerKinematics opponent;

	// The player starts at 0 in the middle lane; the opponent at x, z, at the same speed.
	PlayerOtherAI Race(float x, float z, float speed, int playerLevel)
	{
		Engine.Clear();
		Random.InitState(7);
		gameplay = Program.Managers();
		objectsPool = OnTheRunObjectsPool.Instance;
		Program.Car("Player", "Player", new Vector3(0, 0, 0), speed);
		opponent = Program.Car("Opponent", "Untagged", new Vector3(x, 0, z), speed);
		PlayerOtherAI ai = opponent.gameObject.AddComponent<PlayerOtherAI>();
		ai.PlayerLevel = playerLevel;
		gameplay.Gameplaystarted = true;
		return ai;
	}

	static bool StepUntil(System.Func<bool> done, int steps)
	{
		for (int i = 0; i < steps; i++)
		{
			Engine.Step();
			if (done())
			{
				return true;
			}
		}
		return false;
	}

	[Fact]
	public void NearThePlayerTheCarTakesTheBestLane()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

		// A free road: from lane 0 to the middle lane, where it stays.
		Race(-6f, 0f, 10f, 30);
		Assert.True(StepUntil(() => opponent.AIData != null, 20));
		Assert.Equal("-5.00 -- -0.10 -- 0.00", opponent.AIData);
		StepUntil(() => false, 200);
		Assert.Equal(2, opponent.CurrentLane);

		// A traffic car close ahead in its lane.
		Race(0f, 0f, 10f, 30);
		objectsPool.RequestObject(OnTheRunObjectsPool.ObjectType.TrafficCar, new Vector3(0f, 0, 20f));
		Assert.True(StepUntil(() => opponent.CurrentLane != 2, 300));

		// A turbo bonus in the next lane.
		Race(0f, 0f, 10f, 30);
		objectsPool.RequestObject(OnTheRunObjectsPool.ObjectType.BonusTurbo, new Vector3(3f, 0, 10f));
		Assert.True(StepUntil(() => opponent.CurrentLane != 2, 50));
		Assert.Equal(3, opponent.CurrentLane);

		// Lanes 0 to 2 carry traffic the other way.
		Race(0f, 0f, 10f, 30);
		gameplay.wrongDirectionLanes = 3;
		StepUntil(() => false, 200);
		Assert.Equal(3, opponent.CurrentLane);
	}

	[Fact]
	public void FarFromThePlayerTheCarFiresItsActions()
	{
		PlayerOtherAI ai = Race(0f, 200f, 50f, 1);

		// A slipstream: the AI drops its pending lane change on the next step.
		Assert.True(StepUntil(() => ai.StartDraftSuperSpeed, 1000));
		Assert.True(opponent.SlipstreamOn);
		Engine.Step();
		Assert.False(ai.StartDraftSuperSpeed);

		// A turbo runs on every third turbo trigger only.
		Assert.True(StepUntil(() => gameplay.TurboOtherCounter == 2, 20000));
		Assert.False(opponent.TurboOn);
		Assert.True(StepUntil(() => gameplay.TurboOtherCounter == 0, 20000));
		Assert.True(opponent.TurboOn);

		// A lane change is drawn at about 1% a check here: over some 20 checks it stays in lane.
		Race(0f, 200f, 50f, 1);
		Assert.False(StepUntil(() => opponent.CurrentLane != 2, 2000));
	}

	[Fact]
	public void AfterStopRefreshACarCloseAheadNoLongerMovesIt()
	{
		PlayerOtherAI ai = Race(0f, 0f, 10f, 30);
		Assert.True(StepUntil(() => opponent.AIData != null, 20));
		ai.stopRefresh();
		StepUntil(() => false, 20);
		objectsPool.RequestObject(OnTheRunObjectsPool.ObjectType.TrafficCar, new Vector3(0f, 0, opponent.Distance + 20f));
		Assert.False(StepUntil(() => opponent.CurrentLane != 2, 300));
	}
}
