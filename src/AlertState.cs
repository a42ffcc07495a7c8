/*
 * The colony's security alert level. NoAlert is 0, the state a new SecurityManager starts in;
 * under a yellow alert medics and guards stand by and nobody goes outside, under a red alert
 * everyone fights.
 */
namespace Planetbase
{
	public enum AlertState
	{
		NoAlert,
		YellowAlert,
		RedAlert
	}
}
