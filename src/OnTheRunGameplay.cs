using UnityEngine;

public class OnTheRunGameplay : MonoBehaviour
{
	protected static OnTheRunGameplay instance;

	public int wrongDirectionLanes;		// the lanes below this count carry traffic the other way

	protected PlayerKinematics playerKinematics;
	protected bool gameplaystarted;
	protected int turboCounter;
	protected int turboOtherCounter;

	public static OnTheRunGameplay Instance
	{
		get
		{
			return instance;
		}
	}

	public PlayerKinematics PlayerKinematics
	{
		get
		{
			return playerKinematics;
		}
	}

	public bool Gameplaystarted
	{
		get
		{
			return gameplaystarted;
		}
		set
		{
			gameplaystarted = value;
		}
	}

	public int TurboCounter		// the player's collected turbos
	{
		get
		{
			return turboCounter;
		}
		set
		{
			turboCounter = value;
		}
	}

	public int TurboOtherCounter	// the opponents' turbo triggers
	{
		get
		{
			return turboOtherCounter;
		}
		set
		{
			turboOtherCounter = value;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		playerKinematics = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerKinematics>();
	}

	public bool IsInWrongDirection(int lane)
	{
		return lane < wrongDirectionLanes;
	}

	/// <summary>
	/// The lane, 0 to 4 from left to right, of a world x, by the rule of PlayerOtherAI.Valuation.
	/// </summary>
	public static int LaneOf(float x)
	{
		return (int)(x / 2.5f) + 2;
	}

	public static float LaneX(int lane)
	{
		return (lane - 2) * 3f;
	}
}
