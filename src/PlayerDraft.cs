using UnityEngine;

public class PlayerDraft : MonoBehaviour
{
	protected Collider lastHitCollider;		// the engine's physics fills it in a full scene; here it stays null

	public Collider LastHitCollider
	{
		get
		{
			return lastHitCollider;
		}
	}

	/// <summary>
	/// Starts a slipstream on the car; its AI drops its pending lane change.
	/// </summary>
	public void draftSuperSpeed()
	{
		PlayerKinematics kinematics = GetComponent<PlayerKinematics>();
		kinematics.SlipstreamOn = true;
		kinematics.TurboRatio = 1f;

		PlayerOtherAI ai = GetComponent<PlayerOtherAI>();
		if (ai)
		{
			ai.StartDraftSuperSpeed = true;
		}
	}
}
