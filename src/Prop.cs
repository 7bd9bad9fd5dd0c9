public class Prop
{
	public enum PropType
	{
		// The same number as the bonus, since the AI compares the two.
		TURBO = (int)OnTheRunObjectsPool.ObjectType.BonusTurbo,
	}
}
