/*
 * Converts metres to miles in float arithmetic; 3218.688 metres gives 2.
 */
namespace GarvaTra.Core.Helpers
{
	public static class Calculations
	{
		public static double MetersToMiles(float meters)
		{
			return meters/1609.344f;
		}
	}
}
