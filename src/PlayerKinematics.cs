using UnityEngine;

public class PlayerKinematics : MonoBehaviour
{
	public const float TurboTime = 3f;		// seconds that a turbo or a slipstream runs

	public float targetSpeed;		// m/s; the car starts at it
	public float turboSpeed;		// m/s while a turbo or a slipstream runs
	public float acceleration;		// m/s², to regain speed after a hit
	public PlayerDraft playerDraft;

	protected float speed;
	protected int currentLane;
	protected bool inputOtherLeft;
	protected bool inputOtherRight;
	protected bool turboOn;
	protected bool slipstreamOn;
	protected float turboRatio;
	protected string aiData;

	public int CurrentLane
	{
		get
		{
			return currentLane;
		}
	}

	public bool InputOtherLeft
	{
		get
		{
			return inputOtherLeft;
		}
		set
		{
			inputOtherLeft = value;
		}
	}

	public bool InputOtherRight
	{
		get
		{
			return inputOtherRight;
		}
		set
		{
			inputOtherRight = value;
		}
	}

	public bool TurboOn
	{
		get
		{
			return turboOn;
		}
	}

	public bool SlipstreamOn
	{
		get
		{
			return slipstreamOn;
		}
		set
		{
			slipstreamOn = value;
		}
	}

	public float TurboRatio		// 1 as a turbo or a slipstream starts, 0 as it ends
	{
		get
		{
			return turboRatio;
		}
		set
		{
			turboRatio = value;
		}
	}

	public float Distance		// how far down the road the car is
	{
		get
		{
			return transform.position.z;
		}
	}

	public string AIData		// the last lane scores of the car's AI
	{
		get
		{
			return aiData;
		}
		set
		{
			aiData = value;
		}
	}

	void Start()
	{
		playerDraft = GetComponent<PlayerDraft>();
		currentLane = OnTheRunGameplay.LaneOf(transform.position.x);
		speed = targetSpeed;
	}

	void OnTurboActive(bool active)
	{
		if (active)
		{
			turboOn = true;
			turboRatio = 1f;
		}
	}

	public void LostForHit(float speed)
	{
		this.speed = speed;
	}

	void FixedUpdate()
	{
		if (!OnTheRunGameplay.Instance.Gameplaystarted)
			return;

		if (inputOtherLeft && currentLane > 0)
		{
			currentLane--;
		}
		else if (inputOtherRight && currentLane < 4)
		{
			currentLane++;
		}
		inputOtherLeft = inputOtherRight = false;

		if (turboOn || slipstreamOn)
		{
			turboRatio -= Time.fixedDeltaTime / TurboTime;
			if (turboRatio <= 0f)
			{
				turboRatio = 0f;
				turboOn = slipstreamOn = false;
			}
		}

		speed = turboOn || slipstreamOn ? turboSpeed : Mathf.Min(targetSpeed, speed + acceleration * Time.fixedDeltaTime);
		Vector3 position = transform.position;
		transform.position = new Vector3(OnTheRunGameplay.LaneX(currentLane), position.y, position.z + speed * Time.fixedDeltaTime);
	}
}
