public static class VehicleUtils
{
	public const float ToMetersPerSecs = 1f / 3.6f;		// km/h to m/s
}
