using UnityEngine;
using DALTETEC.Core;

public class OnTheRunSpawnManager : MonoBehaviour
{
	public IntrusiveList<BonusBehaviour> __bonuses = new IntrusiveList<BonusBehaviour>();	// the bonuses on the road
}
