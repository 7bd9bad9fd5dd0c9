// The engine's part: builds the scene of a race, as the engine would load it, and runs its loop.
using UnityEngine;

public static class Program
{
	// A car on the road: its motion and its draft.
	public static PlayerKinematics Car(string name, string tag, Vector3 position, float speed)
	{
		GameObject car = new GameObject(name);
		car.tag = tag;
		car.transform.position = position;
		PlayerKinematics kinematics = car.AddComponent<PlayerKinematics>();
		kinematics.targetSpeed = speed;
		kinematics.turboSpeed = speed * 1.5f;
		kinematics.acceleration = 10f;
		car.AddComponent<PlayerDraft>();
		return kinematics;
	}

	// The object that the scripts find by its tag: the race, its spawn manager and its objects pool.
	public static OnTheRunGameplay Managers()
	{
		GameObject managers = new GameObject("GameplayManagers");
		managers.tag = "GameplayManagers";
		managers.AddComponent<OnTheRunSpawnManager>();
		managers.AddComponent<OnTheRunObjectsPool>();
		return managers.AddComponent<OnTheRunGameplay>();
	}

	static void Main()
	{
		Random.InitState(1);		// the same race on every run
		OnTheRunGameplay gameplay = Managers();
		OnTheRunObjectsPool objectsPool = OnTheRunObjectsPool.Instance;

		PlayerKinematics player = Car("Player", "Player", new Vector3(0f, 0, 0), 40f);
		PlayerKinematics opponent = Car("Opponent", "Untagged", new Vector3(-6f, 0, 0), 50f);
		PlayerOtherAI ai = opponent.gameObject.AddComponent<PlayerOtherAI>();

		float[] traffic = { 80f, 3f, 160f, 0f, 230f, -3f, 320f, 3f, 420f, 0f, 520f, -6f };		// z, x of each car
		for (int i = 0; i < traffic.Length; i += 2)
		{
			objectsPool.RequestObject(OnTheRunObjectsPool.ObjectType.TrafficCar, new Vector3(traffic[i + 1], 0, traffic[i]));
		}
		objectsPool.RequestObject(OnTheRunObjectsPool.ObjectType.BonusTurbo, new Vector3(6f, 0, 120f));
		objectsPool.RequestObject(OnTheRunObjectsPool.ObjectType.BonusMoney, new Vector3(-3f, 0, 280f));
		objectsPool.RequestObject(OnTheRunObjectsPool.ObjectType.BonusShield, new Vector3(3f, 0, 360f));
		objectsPool.RequestObject(OnTheRunObjectsPool.ObjectType.TruckTransform, new Vector3(-6f, 0, 460f));
		objectsPool.RequestObject(OnTheRunObjectsPool.ObjectType.CentralGuardRail, new Vector3(0f, 0, 600f));

		gameplay.Gameplaystarted = true;
		string last = null;
		for (int step = 0; step < 6000; step++)
		{
			Engine.Step();
			string state = opponent.CurrentLane + (opponent.TurboOn ? " turbo" : "") + (opponent.SlipstreamOn ? " slipstream" : "");
			if (state != last)
			{
				Debug.Log(string.Format("{0,5:F2}s  lane {1,-18} opponent at {2,6:F1}  player at {3,6:F1}  AI: {4}",
					Time.time, state, opponent.Distance, player.Distance, opponent.AIData));
				last = state;
			}
		}
		ai.stopRefresh();
	}
}
