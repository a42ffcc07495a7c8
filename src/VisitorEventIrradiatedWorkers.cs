/*
 * Visitor event: Irradiated workers ask to land for treatment.
 */
namespace Planetbase
{
	public class VisitorEventIrradiatedWorkers : VisitorEventType
	{
	}
}
