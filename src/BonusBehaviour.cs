/*
 * Holds a road object's bonus type and links it into the spawn manager's bonus list through next.
 */
using UnityEngine;
using DALTETEC.Core;

public class BonusBehaviour : MonoBehaviour, IIntrusiveListNode<BonusBehaviour>
{
	public OnTheRunObjectsPool.ObjectType bonusType;
	public BonusBehaviour next;		// the next bonus on the road

	/// <summary>
	/// IntrusiveList.Add sets this to the previous head.
	/// </summary>
	BonusBehaviour IIntrusiveListNode<BonusBehaviour>.Next
	{
		get
		{
			return next;
		}
		set
		{
			next = value;
		}
	}
}
