/*
 * The colony as a whole: its name and place on the planet, how long it has been running, and the
 * figures drawn from all its members (colonists, food, disaster warnings).
 */
using System.Xml;

namespace Planetbase
{
	public class Colony : Singleton<Colony>
	{
		private string mName = string.Empty;
		private int mLatitude;
		private int mLongitude;
		private double mGameTime;

		public void update(float timeStep, float unscaledTimeStep)
		{
			mGameTime += timeStep;
		}

		public string getName()
		{
			return mName;
		}

		public void setName(string name)
		{
			mName = name;
		}

		public bool isValidName()
		{
			return mName.Trim().Length > 0;
		}

		public void setLatitude(int latitude)
		{
			mLatitude = latitude;
		}

		public void setLongitude(int longitude)
		{
			mLongitude = longitude;
		}

		// Game seconds since the colony ship landed.
		public double getGameTime()
		{
			return mGameTime;
		}

		public int getColonistCount()
		{
			return Character.getCountOfType<Colonist>();
		}

		// Fewer meals in stock than colonists
		public bool isLowOnFood()
		{
			return Resource.getTotalAmounts().getAmount(ResourceTypeList.MealInstance) < getColonistCount();
		}

		// The chance that telescopes see a disaster coming.
		public float getDisasterInterceptionChance()
		{
			return Module.calculateDisasterInterceptionChance();
		}

		public void serialize(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name);
			Serialization.serializeString(node, "name", mName);
			Serialization.serializeInt(node, "latitude", mLatitude);
			Serialization.serializeInt(node, "longitude", mLongitude);
			Serialization.serializeDouble(node, "game-time", mGameTime);
		}

		public void deserialize(XmlNode node)
		{
			mName = Serialization.deserializeString(node["name"]);
			mLatitude = Serialization.deserializeInt(node["latitude"]);
			mLongitude = Serialization.deserializeInt(node["longitude"]);
			mGameTime = double.Parse(Serialization.deserializeString(node["game-time"]), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
