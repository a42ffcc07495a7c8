/*
 * Hands out increasing integer ids from two separate counters, one general and one for bots, and
 * saves and restores both counters with a game.
 */
using System.Xml;

namespace Planetbase
{
public class IdGenerator : Singleton<IdGenerator>
{
    public const int InvalidId = -1;

    private int mNextId;
    private int mNextBotId;

    /// <summary>
    /// Returns the current value, then advances; a fresh counter yields 0, 1, 2 in turn.
    /// </summary>
    public int generate()
    {
        return mNextId++;
    }

    public int generateBot()
    {
        return mNextBotId++;
    }

    public void serialize(XmlNode rootNode, string name)
    {
        XmlNode node = Serialization.createNode(rootNode, name);
        Serialization.serializeInt(node, "next-id", mNextId);
        Serialization.serializeInt(node, "next-bot-id", mNextBotId);
    }

    /// <summary>
    /// Reads the same keys serialize writes.
    /// </summary>
    public void deserialize(XmlNode node)
    {
        mNextId = Serialization.deserializeInt(node["next-id"]);
        mNextBotId = Serialization.deserializeInt(node["next-bot-id"]);
    }
}
}
