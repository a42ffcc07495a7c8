/*
 * The kinds of visitor ship: one bringing patients who need healing, one bringing travellers.
 * Count, after the kinds, stands for "not a visitor ship".
 */
namespace Planetbase
{
	public enum VisitorShipType
	{
		Patients,
		Travellers,
		Count
	}
}
