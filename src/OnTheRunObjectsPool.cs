using System.Collections.Generic;
using UnityEngine;

public class OnTheRunObjectsPool : MonoBehaviour
{
	public enum ObjectType
	{
		BonusMoney,
		BonusShield,
		BonusTurbo,
		TruckTransform,
		TruckTurbo,
		CentralGuardRail,
		TrafficCar,
	}

	protected static OnTheRunObjectsPool instance;
	protected Dictionary<ObjectType, Pool> pools = new Dictionary<ObjectType, Pool>();

	public static OnTheRunObjectsPool Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Puts an object of that type on the road; a bonus joins the spawn manager's bonuses.
	/// </summary>
	public GameObject RequestObject(ObjectType type, Vector3 position)
	{
		GameObject go = new GameObject(type.ToString());
		go.transform.position = position;
		Pool pool = getPoolByType(type);
		if (pool == null)
		{
			pool = new Pool();
			pools[type] = pool;
		}
		pool.pool.Add(new Pool.Info(go));

		if (type <= ObjectType.BonusTurbo)
		{
			BonusBehaviour bonus = go.AddComponent<BonusBehaviour>();
			bonus.bonusType = type;
			GetComponent<OnTheRunSpawnManager>().__bonuses.Add(bonus);
		}
		return go;
	}

	public Pool getPoolByType(ObjectType type)
	{
		Pool pool;
		pools.TryGetValue(type, out pool);
		return pool;
	}

	/// <summary>
	/// In each lane, the nearest traffic car ahead of position and no more than viewHeight ahead;
	/// null where the lane is free.
	/// </summary>
	public GameObject[] findRoadWayNearCar(Vector3 position, PlayerDraft draft, float viewHeight)
	{
		GameObject[] res = new GameObject[5];
		Pool pool = getPoolByType(ObjectType.TrafficCar);
		if (pool == null)
		{
			return res;
		}

		foreach (Pool.Info info in pool.pool)
		{
			Vector3 carPosition = info.Object.transform.position;
			int lane = OnTheRunGameplay.LaneOf(carPosition.x);
			if (carPosition.z > position.z && carPosition.z - position.z <= viewHeight
				&& (res[lane] == null || carPosition.z < res[lane].transform.position.z))
			{
				res[lane] = info.Object;
			}
		}
		return res;
	}
}
