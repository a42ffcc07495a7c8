/*
 * The kind of link between two modules: a walkable corridor or path, or a power cable.
 */
namespace Planetbase
{
	public enum ConnectionType
	{
		Regular,
		Cable
	}
}
