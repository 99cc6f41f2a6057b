/*
 * Declares a two-level quality setting: Mobile is zero and Standard is one.
 */
namespace AmplifyColor
{
	public enum Quality
	{
		Mobile = 0,
		Standard
	}
}
