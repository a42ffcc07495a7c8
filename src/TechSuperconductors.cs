/*
 * The superconductors technology, offered by merchants among electronics.
 */
namespace Planetbase
{
	public class TechSuperconductors : Tech
	{
		public TechSuperconductors()
		{
			mValue = 400;
			mMerchantCategory = MerchantCategory.Electronics;
		}
	}
}
