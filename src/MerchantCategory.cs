/*
 * The category a trade good is offered under by merchants.
 */
namespace Planetbase
{
	public enum MerchantCategory
	{
		Industrial,
		Electronics
	}
}
