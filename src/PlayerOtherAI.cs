/*
 * Drives an opponent car along a five-lane road. A coroutine started in Start calls refreshAI
 * repeatedly. When the car is near the human player's car, refreshAI fills m_searchRes with one
 * nearby car per lane and runs the recursive Valuation, which scores cars, bonuses and pooled
 * objects in each lane. The best-scoring side then sets the InputOtherLeft or InputOtherRight
 * flag. When the car is far ahead or behind, moreVariation instead fires random actions at
 * distance checkpoints kept in mActionCheck. Both paths read isSpecialState, which refreshAI sets
 * first on every pass.
 */
using System.Collections.Generic;
using UnityEngine;
using DALTETEC.Core;
using System.Collections;

public class PlayerOtherAI : MonoBehaviour
{

	#region static value

	/// <summary>
	/// Tuning values shared by every instance. Each two-element distance array is a [min, max)
	/// range for the integer Random.Range, so {70, 100} yields 70 to 99.
	/// </summary>
	public static class BaseAI
	{
		public static int[] ACTION_TRUCH_DISTANCE = { 70, 100 };			// 开铲车
		public static int[] ACTION_REARHIT_DISTANCE = { 70, 100 };		// 后撞
		public static int[] ACTION_SPECIAL_DISTANCE = { 1200, 2200 };		// 超状态
		public static int[] ACTION_TURBO_DISTANCE = { 400, 1100 };		// 加涡轮
		/// <summary>
		/// Filled at run time by resetActionDistance and moreVariation. Because it is static, every
		/// AI instance overwrites the same two values.
		/// </summary>
		public static int[] ACTION_CHANGELANE_DISTANCE = new int[2];		// 换车道
		/// <summary>
		/// Seconds of travel used to turn speed into a look-ahead distance. At a speed of 50 that
		/// is 0.18 * 50 = 9 units.
		/// </summary>
		public const float changeLaneTime = 0.18f;						// 换车道所需要的时间；

		public const int AI_VIEW_HEIGHT = 100;				// Ai查看高度
		public const float AISensitivity = 0.1f;			// 玩家和对手灵敏度系数，在玩家规格不是默认值的情况下使用
		public const float SEARCH_BACK_WEIGHT = 0f;		// AI被查找权值
		public const float EXCEED_LANE_MAX_VALUATION = -5f;	// 超出边界最大回费

		public const float NORMAL_CAR_WEIGHT = 6f;			// 普通车辆计算权值

		/// <summary>
		/// Indexed by lane gap minus one, so a car two lanes away uses index 1. Gaps 1 to 4 cover
		/// the five lanes.
		/// </summary>
		public static float[] NORMAL_CAR_DISTANCE_ALLOW = { 2f, 0.5f, 0.2f, 0.1f };	// 正值距离权值常数  <0  AI < player
		public static float[] NORMAL_CAR_DISTANCE_BAD =	{ -4f, -0.5f, -0.2f, -0.1f };	// 负值距离权值常数  >0  AI > player
		public static float[] NORMAL_LANE_VALUATION = { -0.1f, 0.0f, 0.1f, 0f, -0.1f };			// 玩家当前车道常数 < 0 不推荐，> 0 推荐， = 0 无优先
		
		public const float NORMAL_NEAR_CAR_WEIGHT = 3f;		// 近点车辆计算权值
		public const float NORMAL_NEAR_TURBO_WEIGHT = 2f;		// 近点涡轮计算权值
		public const float NORMAL_NEAR_COIN_WEIGHT = 2f;		// 近点金币计算权值
		public const float NORMAL_NEAR_SHIELD_WEIGHT = 2f;		// 近点护盾计算权值
		public const float NORMAL_NEAR_TURBO_MAX_WEIGHT = 6f;		// 超状态道具权值

		public const float PROPS_COIN_VALUATION = 0.1f;		// 金币估价
		public const float PROPS_SHIELD_VALUATION = 0.5f;		// 护盾估价
		public const float PROPS_TURBO_VALUATION = 2f;		// 涡轮估价

		public const float TRUCK_NULL_VALUATION = 0.3f;		// 空车估价
		public const float TRUCK_DAJIAO_VALUATION = 1f;		// 大脚估价

		public const float ROAD_GUARD_VALUATION = -0.5f;			// 中间防护栏估价
	}

	#endregion

	#region field
	// Status
	protected string carName;
	protected int minAcceleration;
	protected int maxAcceleration;
	protected int minMaxSpeed;
	protected int maxMaxSpeed;
	protected int minResistance;
	protected int maxResistance;
	protected int minTurboSpeed;
	protected int maxTurboSpeed;
	protected int distance;

	// AI
	private float refreshWaitTime;				// Ai检测周期  测试阶段使用0.1f, 0.1s;
	/// <summary>
	/// Cleared back to -1 in FixedUpdate whenever startDraftSuperSpeed is consumed.
	/// </summary>
	protected int readyChangeLane = -1;
	protected PlayerKinematics player;			// 玩家信息
	protected OnTheRunSpawnManager spawnManager;		// 游戏管理对象
	protected bool startDraftSuperSpeed;		// 超状态
	protected float otherPointZ;
	protected float myPointZ;

	protected OnTheRunGameplay gameplayManager;
	protected int lastLane;
	protected GameObject lastSpeedCar;
	/// <summary>
	/// Filled by findRoadWayNearCar before each Valuation. Valuation reads it per lane index 0 to
	/// 4, with null meaning an empty lane.
	/// </summary>
	protected GameObject[] m_searchRes;
	/// <summary>
	/// Toggles on each coroutine pass so that, once gameplay has started, only every other refresh
	/// waits 0.1 s.
	/// </summary>
	protected bool promptlyRefreshAI;
	protected float targetSpeed;
	protected int playerLevel = 1;
	/// <summary>
	/// Makes refreshAI return at once if a refresh is already under way.
	/// </summary>
	protected bool isRefreshingAI;
	protected bool isSpecialState;
	/// <summary>
	/// Set to 0 while near the player and 1 while far, so the action schedule is reset only on the
	/// first far pass.
	/// </summary>
	protected int isFirstChangeState;
	/// <summary>
	/// Extra speed added when a lane is reported as going the wrong direction. This makes oncoming
	/// cars count as closing faster.
	/// </summary>
	protected float backSpeed;
	protected bool isStopRefresh;

	protected ActionCheck mActionCheck;

	public enum ActionType
	{
		kActionNull,
		kActionTruch,
		kActionRearHit,
		kActionSpecial,
		kActionTurbo,
		kActionChangeLane,
	}

	/// <summary>
	/// Holds per-action state for moreVariation. The next fields are player.Distance thresholds: an
	/// action is considered once the car's distance reaches its threshold.
	/// </summary>
	public class ActionCheck
	{
		public int truch;
		public int rearHit;
		public int special;
		public int turbo;
		public int changeLane;

		public int nextTruch;
		public int nextRearHit;
		public int nextSpecial;
		public int nextTurbo;
		public int nextChangeLane;

		public bool isTruch;
		public bool isRearHit;
		public bool isSpecial;
		public bool isTurbo;
		public bool isChangeLane;

		public ActionCheck()
		{

		}

		public void Reset()
		{
			// Zeroes every counter, flag and threshold, so all actions become due at once until
			// resetActionDistance runs.
			truch = rearHit = special = turbo = changeLane = 0;
			isTruch = isRearHit = isSpecial = isTurbo = isChangeLane = false;
			nextTruch = nextRearHit = nextSpecial = nextTurbo = nextChangeLane = 0;
		}
	}
	#endregion field

	#region prop

	public bool StartDraftSuperSpeed
	{
		get
		{
			return startDraftSuperSpeed;
		}
		set
		{
			startDraftSuperSpeed = value;
		}
	}

	public string CarName
	{
		get
		{
			return carName;
		}
		set
		{
			carName = value;
		}
	}
	public int MinAcceleration
	{
		get
		{
			return minAcceleration;
		}
		set
		{
			minAcceleration = value;
		}
	}
	public int MaxAcceleration
	{
		get
		{
			return maxAcceleration;
		}
		set
		{
			maxAcceleration = value;
		}
	}
	public int MinMaxSpeed
	{
		get
		{
			return minMaxSpeed;
		}
		set
		{
			minMaxSpeed = value;
		}
	}

	public int MinResistance
	{
		get
		{
			return minResistance;
		}
		set
		{
			minResistance = value;
		}
	}
	public int MaxResistance
	{
		get
		{
			return maxResistance;
		}
		set
		{
			maxResistance = value;
		}
	}
	public int MinTurboSpeed
	{
		get
		{
			return minTurboSpeed;
		}
		set
		{
			minTurboSpeed = value;
		}
	}

	public int PlayerLevel
	{
		get
		{
			return playerLevel;
		}
		set
		{
			playerLevel = value;
		}
	}

	public int MaxTurboSpeed
	{
		get
		{
			return maxTurboSpeed;
		}
		set
		{
			maxTurboSpeed = value;
		}
	}
	public int Distance
	{
		get
		{
			return distance;
		}
	}
	#endregion prop

	#region Monobehaviour Methods

	void Awake()
	{
		Debug.Log(string.Empty);
	}

	void Start()
	{
		refreshWaitTime = 0f;
		// The PlayerKinematics on this object is the AI car itself. The human player's car is read
		// through OnTheRunGameplay.Instance.
		player = gameObject.GetComponent<PlayerKinematics>();
		gameplayManager = GameObject.FindGameObjectWithTag("GameplayManagers").GetComponent<OnTheRunGameplay>();
		spawnManager = gameplayManager.GetComponent<OnTheRunSpawnManager>();

		// 线程
		StartCoroutine(threadCall());
		backSpeed = 260 / (60 * VehicleUtils.ToMetersPerSecs);
	}

	/// <summary>
	/// ai作弊功能，通超并成功后释放超状态作为疯狂加速实现逆袭
	/// </summary>
	void refreshAICheat()
	{
		bool isCheat = false ;
		if((myPointZ + 50 < otherPointZ && Random.Range(0, 0)  < 40) || (myPointZ + 20 < otherPointZ && Random.Range(0, 0)  < 20) )
		{
			isCheat = true;
		}

		if(isCheat)
		{
			player.SendMessage("OnUpInputUp");
			refreshWaitTime = -5;
		}
	}

	/// <summary>
	/// 获取当前玩家AI智商随机值
	/// </summary>
	/// <returns>AI智商随机值</returns>
	float getConfusionValue()
	{
		// Level 1 gives 29^0.6 * 2 / 3 ≈ 5.03, and level 10 gives 6.03 * 2 / (3 * 3.98) ≈ 1.01.
		// Level 30 gives 0, so lane choice becomes deterministic apart from ties.
		float confusionDependentValue = Mathf.Pow(30 - playerLevel, 0.6f ) * 2 / (3 * Mathf.Pow(playerLevel, 0.6f ) );

		return Random.Range(0, confusionDependentValue);
	}

	float randomDistance(int[] dis)
	{
		// The integer overload excludes the upper bound.
		return Random.Range(dis[0], dis[1]);
	}

	void resetActionDistance()
	{
		// Each next threshold is the current distance plus a random gap, scheduling the next
		// chance to fire that action.
		mActionCheck.nextTruch = (int)(player.Distance + randomDistance(BaseAI.ACTION_TRUCH_DISTANCE));	// 开铲车触发后，下次触发时间变长
		mActionCheck.nextRearHit = (int)(player.Distance + randomDistance(BaseAI.ACTION_REARHIT_DISTANCE));	// 后撞同上
		mActionCheck.nextSpecial = (int)(player.Distance + randomDistance(BaseAI.ACTION_SPECIAL_DISTANCE));	// 超状态同上
		mActionCheck.nextTurbo = (int)(player.Distance + randomDistance(BaseAI.ACTION_TURBO_DISTANCE));
		// The range grows by 5 for every 1000 units of z. At z = 2500 it becomes [85, 135).
		BaseAI.ACTION_CHANGELANE_DISTANCE[0] = 75 + (int)Mathf.Floor(transform.position.z / 1000) * 5;		// 换车道触发后，下次触发时间变长
		BaseAI.ACTION_CHANGELANE_DISTANCE[1] = 125 + (int)Mathf.Floor(transform.position.z / 1000) * 5;		// 换车道触发后，下次触发时间变长
		mActionCheck.nextChangeLane = (int)(player.Distance + randomDistance(BaseAI.ACTION_CHANGELANE_DISTANCE));
	}


	IEnumerator threadCall()
	{
		mActionCheck = new ActionCheck();
		mActionCheck.Reset();
		resetActionDistance();

		// stopRefresh ends the loop at the next check, which also ends the coroutine.
		while( !isStopRefresh)	// 控制线程
		{

			// Once gameplay has started, passes alternate between waiting 0.1 s and not waiting.
			// So refreshAI runs twice back to back per wait. Before gameplay starts, every pass
			// waits.
			if(! promptlyRefreshAI  || !gameplayManager.Gameplaystarted )		// 游戏以及线程启动后
			{
				promptlyRefreshAI = true;

				yield return new WaitForSeconds(0.1f);
			}
			else
			{
				promptlyRefreshAI = false;
			}

			refreshAI();	// AI逻辑更新
		}
	}


	public void stopRefresh()	// 停止AI
	{
		isStopRefresh = true;
	}

	void refreshAI()
	{
		if(isRefreshingAI)
		{
			return;
		}

		lock(this)
		{
			isRefreshingAI = true;
			isSpecialState = false;
			// Turbo or slipstream at a ratio of at least 0.25 marks the special state. This
			// relaxes distance margins in Valuation and blocks most random actions in
			// moreVariation.
			if((player.TurboOn && player.TurboRatio >= 0.25f) || (player.SlipstreamOn && player.TurboRatio >= 0.25f) )
			{
				isSpecialState = true;
			}

			// Positive when the AI car is ahead of the human player. Outside the window of 30
			// behind to 150 ahead, the AI switches to random actions instead of lane scoring.
			float dis = player.Distance - OnTheRunGameplay.Instance.PlayerKinematics.Distance;
			if( dis < -30f || dis > 150f)
			{
				if(isFirstChangeState == 0)
				{
					resetActionDistance();
				}
				moreVariation(Mathf.Abs(dis));
				isFirstChangeState = 1;
			}
			else
			{
				isFirstChangeState = 0;
				Vector3 aiPosition = transform.position;
				int currLane = player.CurrentLane;
				// Searches up to AI_VIEW_HEIGHT ahead. The result feeds the leaf calls of
				// Valuation.
				m_searchRes = OnTheRunObjectsPool.Instance.findRoadWayNearCar(aiPosition + Vector3.back * 0, player.playerDraft, BaseAI.AI_VIEW_HEIGHT);

				// Depth 2 means one branching level: left, current and right each get a single
				// leaf evaluation.
				vValue res  = Valuation(aiPosition, currLane, 0, 2);
			
				// Valuation returns the chosen target lane. If that lane equals the
				// current lane, both inputs keep their previous values.
				if(res.lane < currLane)
				{
					player.InputOtherLeft = true;
					player.InputOtherRight = false;
				}
				else if(res.lane > currLane)
				{		
					player.InputOtherRight = true;
					player.InputOtherLeft = false;
				}
			}

			isRefreshingAI = false;
		}

	}

	public static void ClearConsole()		// 清空控制台消息
	{
		Debug.ClearDeveloperConsole();
	}

	/// <summary>
	/// AI评估
	/// </summary>
	/// <param name="line">玩家目前车道</param>
	/// <param name="add">变化趋势</param>
	/// <param name="depth">计算深度</param>
	/// <returns>输出最佳方法</returns>
	vValue Valuation(Vector3 vec, int line, int add, int depth)
	{
		// With the starting depth of 2, this becomes 1 and branches. Each child then drops to 0
		// and runs the leaf scoring.
		depth --;
		if(depth > 0)
		{		// 不断递归向下执行

			#region 除当前车道外剩余车道评估
			vValue left = Valuation(vec, line, -1, depth);
			// Each leaf reports the current lane, so the side results are
			// overwritten with the lane they stand for.
			left.lane = line - 1;
			vValue self = Valuation(vec, line, 0, depth);
			vValue right = Valuation(vec, line, 1, depth);
			right.lane = line + 1;
			// Random noise from getConfusionValue is added to each option, so lower player levels
			// pick less exactly.
			left.valuation += getConfusionValue();
			self.valuation += getConfusionValue();
			right.valuation += getConfusionValue();

			ClearConsole();
			// Publishes the three scores to the car for display. The console is cleared first so
			// only the latest scores show.
			string res = string.Format("{0:N} -- {1:N} -- {2:N}", left.valuation, self.valuation, right.valuation);
			player.AIData = res;

			float max = Mathf.Max(left.valuation, self.valuation, right.valuation);
			List<int> temp = new List<int>();
			// Every option that exactly equals the maximum is collected, and one is picked at
			// random. So ties are broken randomly rather than by order.
			if(left.valuation == max)
			{
				temp.Add(1);
			}

			if(self.valuation == max)
			{
				temp.Add(2);
			}

			if(right.valuation == max)
			{
				temp.Add(3);
			}

			int randomIndex = temp[Random.Range(0, temp.Count)];
			if(randomIndex == 1)
			{
				return left;
			}
			else if(randomIndex == 2)
			{
				return self;
			}
			else
			{
				return right;
			}
			#endregion 除当前车道剩余车道评估
		}

	
		#region 最后一层循环才会执行到
		// 开始评估地图
		vValue res1  = new vValue();


		res1.lane = line;		// 作为最终参考值余量

		// 极左极右超地图边缘车道不可选
		if(line + add < 0 || line + add > 4)
		{
			// Lanes outside 0 to 4 get a fixed penalty and skip all other scoring.
			res1.valuation = BaseAI.EXCEED_LANE_MAX_VALUATION;

			return res1;
		}

		res1.valuation = BaseAI.NORMAL_LANE_VALUATION[line + add];		
		// A wrong-direction lane costs an extra 0.5 on top of its base lane value.
		res1.valuation -= gameplayManager.IsInWrongDirection(line + add) ? 0.5f : 0;// 根据玩家情况选择推荐和不推荐
		// 从左侧查找该车道所有轿车，计算权值

		GameObject targetCar = null;
		// LastHitCollider is assigned to targetCar here, but the scoring below does not read
		// targetCar.
		if(player.playerDraft.LastHitCollider)
		{
			targetCar = player.playerDraft.LastHitCollider.gameObject;
		}

		float lastDistance = 0f;
		float coeffDistance = 1.5f;
		if(isSpecialState)
		{
			coeffDistance = 0f;
		}
		for (int i = 0; i < 5; i++)
		{
			// Selects which lanes count for this option. A positive add covers every lane right of
			// line, 0 covers only line, and a negative add covers every lane left.
			bool isWorking = (add > 0 ? i > line : add == 0 ? i == line : i < line);
			// m_searchRes is indexed by lane, so it is expected to hold five entries. A null entry
			// means no car was found in that lane.
			if (m_searchRes[i] != null && isWorking)
			{
				int t = System.Math.Abs(i - line);
				float carPositionZ = m_searchRes[i].transform.position.z;
				float distanceTemp = carPositionZ - vec.z ;
				float currSpeed = player.targetSpeed + (gameplayManager.IsInWrongDirection(i) ? backSpeed : 0f);
				// Lanes one away use a factor of 1. Lanes two away use 1.5 + 0.3 = 1.8 normally,
				// or 0.3 in the special state, where coeffDistance is 0.
				float changeLineCoeff = t > 1 ? coeffDistance + (t - 1) * 0.3f : 1f;
				float bestDistance = BaseAI.changeLaneTime * changeLineCoeff * currSpeed;


				if( t == 0)
				{
					lastDistance = carPositionZ;

					// Outside the special state, a car 30 ahead at speed 50 gives 30 - 9 > 0, so
					// the sign is 1. In the special state, the increment turns the sign into 2 or
					// 0.
					float distanceCoeff = (distanceTemp - 6 * (isSpecialState?-2:0) - currSpeed * BaseAI.changeLaneTime) > 0? 1:-1 ;		// 获取距离状态
					if(isSpecialState)
					{
						distanceCoeff ++;
					}
					// Continuing the example, 9 / (30 - 6) = 0.375, adding 3 * 0.375 = 1.125. A
					// car 8 ahead instead gives -1 * 9 / 2 * 3 = -13.5, a strong penalty for a
					// close blocker.
					float coeff = BaseAI.changeLaneTime * currSpeed / (distanceTemp - 6 * (isSpecialState?-2:1));

					res1.valuation += BaseAI.NORMAL_NEAR_CAR_WEIGHT * distanceCoeff * coeff;
					continue;
				}

				// A side-lane car far enough ahead to change lanes in front of it adds the allow
				// value. Otherwise the bad value is added, such as -4 for an adjacent lane.
				if ((distanceTemp - bestDistance - 6 * (isSpecialState?-2:0)) > 0)
				{
					res1.valuation += BaseAI.NORMAL_CAR_DISTANCE_ALLOW[t-1];
				}
				else
				{
					res1.valuation += BaseAI.NORMAL_CAR_DISTANCE_BAD[t-1];
				}
			}
		}

		// 从角标计算 道具权值
		float[] leanArray = {-6f, -3f, 0, 3f, 6f};
		IntrusiveList<BonusBehaviour> __bonuses = spawnManager.__bonuses;
		for (BonusBehaviour curBonus = __bonuses.Head; curBonus != null; curBonus = curBonus.next)
		{
			float propX = curBonus.transform.position.x;
			float propZ = curBonus.transform.position.z;	
			// Maps x to a lane through floor(|x| / 2.5) with the sign of x, offset by 2. For
			// example, x = -3 gives lane 1, x = 1 gives lane 2, and x = 6 gives lane 4.
			int propLane = (curBonus.transform.position.x == 0 ? 0 : (int)(System.Math.Floor(System.Math.Abs(propX) / 2.5f) * propX / System.Math.Abs(propX))) + 2;
			bool isWorking = add > 0 ? propLane > line : add == 0 ? propLane == line : propLane < line;
			int t = propLane > line ? propLane - line : line - propLane;
			// Only bonuses strictly ahead and within AI_VIEW_HEIGHT count. This keeps distanceTemp
			// positive for the division below.
			if(vec.z + BaseAI.AI_VIEW_HEIGHT > propZ && propZ > vec.z && isWorking)
			{
				// A bonus in this lane at or beyond the nearest blocking car is ignored.
				if(t == 0 && lastDistance != 0 && lastDistance <= propZ)
				{
					continue;
				}

				float distanceTemp = propZ - vec.z;

				// The sign is 1 only when the bonus is farther than the look-ahead for its lane
				// gap. The factor is 0 for gap 0, 0.3 for gap 1, and (t - 1) * 0.5 + 1 for wider
				// gaps.
				float distanceCoeff = (distanceTemp - player.targetSpeed * BaseAI.changeLaneTime * (t == 0 ? 0: t == 1f? 0.3: (t-1)*0.5+1) ) > 0 ? 1:0 ;		// 获取距离状态

				float coeff = BaseAI.changeLaneTime * player.targetSpeed / distanceTemp;

			    if((int)curBonus.bonusType == (int)Prop.PropType.TURBO)		// 不能触发超级状态下的道具
				{
					if(t == 0)
					{
						if(lastDistance == 0 || lastDistance > propZ)
						{
							// A reachable turbo in the current lane weighs 6 when TurboCounter
							// equals 2, otherwise 2. It is added without the distance sign.
							float turboCoeff = OnTheRunGameplay.Instance.TurboCounter == 2? BaseAI.NORMAL_NEAR_TURBO_MAX_WEIGHT: BaseAI.NORMAL_NEAR_TURBO_WEIGHT;
							res1.valuation += turboCoeff * coeff;
							continue;
						}
					}
					res1.valuation += BaseAI.PROPS_TURBO_VALUATION * distanceCoeff * coeff;

				}
				else if(curBonus.bonusType.Equals(OnTheRunObjectsPool.ObjectType.BonusMoney))
				{
					res1.valuation += (t == 0? BaseAI.NORMAL_NEAR_COIN_WEIGHT: BaseAI.PROPS_COIN_VALUATION) * distanceCoeff * coeff;
				}
				else if(curBonus.bonusType.Equals(OnTheRunObjectsPool.ObjectType.BonusShield))
				{
					res1.valuation += (t == 0? BaseAI.NORMAL_NEAR_SHIELD_WEIGHT: BaseAI.PROPS_SHIELD_VALUATION) * distanceCoeff * coeff;
				}
			}
		}

		// 从角标计算 空铲车权值
	
		Pool pool = OnTheRunObjectsPool.Instance.getPoolByType(OnTheRunObjectsPool.ObjectType.TruckTransform);
		if(pool != null )
		{

			foreach (var info in pool.pool)		// 空铲车评估
			{
				GameObject go = info.Object;

				// Trucks from the TruckTransform pool are scored with TRUCK_DAJIAO_VALUATION (1).
				// The TruckTurbo pool below uses TRUCK_NULL_VALUATION (0.3).
				float calcRes = objectValuation(go, add, line, vec.z, BaseAI.TRUCK_DAJIAO_VALUATION, BaseAI.TRUCK_DAJIAO_VALUATION);
				if(calcRes != 0f)
				{
					res1.valuation += calcRes;
				}
			}
		}

		// 从角标计算 脚空铲车权值
		pool = OnTheRunObjectsPool.Instance.getPoolByType(OnTheRunObjectsPool.ObjectType.TruckTurbo);
		if(pool != null )
		{
			foreach (var info in pool.pool)
			{
				GameObject go = info.Object;

				float calcRes = objectValuation(go, add, line, vec.z, BaseAI.TRUCK_NULL_VALUATION, BaseAI.TRUCK_NULL_VALUATION);

				if(calcRes != 0f)
				{
					res1.valuation += calcRes;
				}
			}
		}

		// 从角标计算 中间防护栏权值
		pool = OnTheRunObjectsPool.Instance.getPoolByType(OnTheRunObjectsPool.ObjectType.CentralGuardRail);
		if(pool != null )
		{
			foreach (var info in pool.pool)
			{
				GameObject go = info.Object;

				// Guard rails use a negative value, so a reachable rail lowers the lane's score.
				float calcRes = objectValuation(go, add, line, vec.z, BaseAI.ROAD_GUARD_VALUATION, BaseAI.ROAD_GUARD_VALUATION);


				if(calcRes != 0f)
				{
					res1.valuation += calcRes;
				}
			}
		}
		return res1;
#endregion 最后一层循环才会执行到
	}

	/// <summary>
	/// Applies the bonus formula to a pooled object: lane from x, the same side filter, and the
	/// same view window. It returns value * sign * (0.18 * speed / distance), or 0 when the object
	/// does not apply. The somevalue argument is not read.
	/// </summary>
	private float objectValuation(GameObject go, int add, int line, float playerz, float value, float somevalue)
	{
		float propX = go.transform.position.x;
		float propZ = go.transform.position.z;	
		int propLane = (go.transform.position.x == 0 ? 0 : (int)(System.Math.Floor(System.Math.Abs(propX) / 2.5f) * propX / System.Math.Abs(propX))) + 2;
		bool isWorking = add > 0 ? propLane > line : add == 0 ? propLane == line : propLane < line;
		if(playerz + BaseAI.AI_VIEW_HEIGHT > propZ && propZ > playerz && isWorking)
		{
			float distanceTemp = propZ - playerz;

			int laneCount = System.Math.Abs(line - propLane);
			float distanceCoeff = (distanceTemp - player.targetSpeed * BaseAI.changeLaneTime * (laneCount == 0 ? 0: laneCount == 1f? 0.3: (laneCount-1)*0.5+1) ) > 0 ? 1:0 ;		// 获取距离状态

			float coeff = BaseAI.changeLaneTime * player.targetSpeed / distanceTemp;

			return value * distanceCoeff * coeff;
		}
		return 0;
	}

	/// <summary>
	/// 更多变化
	/// </summary>
	/// <param name="dis">根据距离改变AI触发行为概率</param>
	void moreVariation(float dis)
	{

		// Speed divided by 100, so a speed of 50 gives 0.5, which the rate formulas square.
		float localSpeed = (player.targetSpeed / 100);

		if (player.Distance >= mActionCheck.nextTruch && !isSpecialState)		// 概率触发 开铲车
		{
			// The threshold is advanced before the roll, so a failed roll still waits for the next
			// gap.
			mActionCheck.nextTruch = (int)(player.Distance + randomDistance(BaseAI.ACTION_TRUCH_DISTANCE));
			// The first factor shrinks with distance: at dis = 150 it is 1 - 5.23 / 50 ≈ 0.90. At
			// speed 50 and level 1 the second factor is 0.5 - 0.005 + 0.017 ≈ 0.51, giving about a
			// 46% chance.
			float rate = (1 - Mathf.Pow(dis, 0.33f) / 50) * ( 0.5f - 0.02f * Mathf.Pow(localSpeed ,2 ) + 0.5f * playerLevel / 30);
			if(Random.Range(0, 100) <= rate * 100)
				runAction(ActionType.kActionTruch);
		}

		if (player.Distance >= mActionCheck.nextRearHit && !isSpecialState)		// 后撞点火
		{
			mActionCheck.nextRearHit = (int)(player.Distance + randomDistance(BaseAI.ACTION_REARHIT_DISTANCE));
			float rate = (1 - Mathf.Pow(dis, 0.33f) /50) * ( 0.02f + 0.01f * Mathf.Pow(localSpeed, 2)  - 0.2f * playerLevel / 30); 
			if(Random.Range(0, 100) <= rate * 100)
				runAction(ActionType.kActionRearHit);
		}

		// Unlike the other actions, this one is not blocked by the special state. It runs
		// kActionSpecial, which does nothing in runAction.
		if(player.Distance >= mActionCheck.nextSpecial)		// 超状态
		{
			mActionCheck.nextSpecial = (int)(player.Distance + randomDistance(BaseAI.ACTION_SPECIAL_DISTANCE));
			float rate = (1 - Mathf.Pow(dis, 0.33f) / 50) * ( 0.8f - 0.02f * Mathf.Pow(localSpeed ,2 ) + 0.5f * playerLevel / 30);
			if(Random.Range(0, 100) <= rate * 100)
				runAction(ActionType.kActionSpecial);
		}

		if(player.Distance >= mActionCheck.nextTurbo && !isSpecialState)		// 涡轮
		{
			mActionCheck.nextTurbo = (int)(player.Distance + randomDistance(BaseAI.ACTION_TURBO_DISTANCE));
			float rate = (1 - Mathf.Pow(dis, 0.33f) / 50) * ( 0.6f - 0.02f * Mathf.Pow(localSpeed ,2 ) - 0.8f * playerLevel / 30);
			if(Random.Range(0, 100) <= rate * 100)
				runAction(ActionType.kActionTurbo);
		}

		if(player.Distance >= mActionCheck.nextChangeLane)		// 换车道
		{
			BaseAI.ACTION_CHANGELANE_DISTANCE[0] = 75 + (int)Mathf.Floor(transform.position.z / 1000) * 5;
			BaseAI.ACTION_CHANGELANE_DISTANCE[1] = 125 + (int)Mathf.Floor(transform.position.z / 1000) * 5;
			mActionCheck.nextChangeLane = (int)(player.Distance + randomDistance(BaseAI.ACTION_CHANGELANE_DISTANCE));
			float rate = (1 - Mathf.Pow(dis, 0.33f) / 50) * ( 0.02f - 0.01f * Mathf.Pow(localSpeed ,2 ) - 0.2f * playerLevel / 30);
			// This roll compares a float in [0, 1] directly with rate, while the others scale an
			// integer roll by 100.
			if(Random.Range(0f, 1f) <= rate )
				runAction(ActionType.kActionChangeLane);
		}
	}

	private void runAction(ActionType type)
	{
		switch(type)
		{
		case ActionType.kActionTruch:
			player.playerDraft.draftSuperSpeed();
			break;
		case ActionType.kActionRearHit:
			player.LostForHit(0f);
			break;
		case ActionType.kActionSpecial:
			break;
		case ActionType.kActionTurbo:
			// Only every third turbo action fires OnTurboActive. The counter lives on the gameplay
			// manager, so it is shared through that object.
			gameplayManager.TurboOtherCounter ++ ;
			if(gameplayManager.TurboOtherCounter >= 3)
			{
				gameplayManager.TurboOtherCounter = 0;
				player.SendMessage("OnTurboActive", true, SendMessageOptions.DontRequireReceiver);
			}
			break;
		case ActionType.kActionChangeLane:
			// At lane 0 the car always moves right. At lane 4 it always moves left. Elsewhere it
			// picks a side at random. Neither input is cleared here.
			float rd = Random.Range(0f, 1f);
			// 以下操作视觉效果不佳
			if((player.CurrentLane == 0 || rd < 0.5) && player.CurrentLane != 4)
			{
				player.InputOtherRight = true;
			}
			else
			{
				player.InputOtherLeft = true;
			}
			break;
		}

	}

	#endregion
	/// <summary>
	/// 评估结果数据
	/// </summary>

	public class vValue
	{
		/// <summary>
		/// Lane the option stands for. Leaves return their own line, and the caller overwrites it
		/// for the side options.
		/// </summary>
		public int lane;
		/// <summary>
		/// Sum of all lane, car, bonus and object terms plus random noise. Higher is preferred.
		/// </summary>
		public float valuation;

		public vValue()
		{
		}
	}


	void FixedUpdate()
	{
		if(!gameplayManager.Gameplaystarted)
			return;

		// Consumes the flag once per set, resetting readyChangeLane and skipping the rest of the
		// step.
		if(startDraftSuperSpeed)
		{
			startDraftSuperSpeed = false;
			readyChangeLane = -1;
			return;
		}
	}

}
