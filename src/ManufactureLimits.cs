/*
 * Keeps player-set caps on how many bots and how much of each manufactured resource the colony may
 * produce, and saves and loads them with the game. The constructor builds one mutable limit per
 * resource type that carries the manufactured flag, and serialize and deserialize walk the same
 * flagged types, so all three must agree on which types get a limit. getResourceLimit and
 * getBotLimit hand out the stored RefInt objects themselves, so a change made through them changes
 * the cap that isUnderLimit checks against current stock.
 */
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	// Player-set caps on how many bots and manufactured resources get produced.
	//
	public class ManufactureLimits : Singleton<ManufactureLimits>
	{
		private const int ManufacturedResourceFlag = 64;

		/// <summary>
		/// Starts at int.MaxValue, so bots are uncapped until a saved game or the caller sets a
		/// value.
		/// </summary>
		private RefInt mBotLimit;
		private Dictionary<ResourceType, RefInt> mResourceLimits = new Dictionary<ResourceType, RefInt>();

		public ManufactureLimits()
		{
			mBotLimit = new RefInt( 0 );
			mBotLimit.set( int.MaxValue );

			foreach ( ResourceType resourceType in TypeList<ResourceType, ResourceTypeList>.get() )
			{
				if ( resourceType.hasFlag( ManufacturedResourceFlag ) )
				{
					// Each flagged type starts at int.MaxValue, meaning no cap; deserialize relies
					// on every flagged type having an entry here.
					mResourceLimits.Add( resourceType, new RefInt( int.MaxValue ) );
				}
			}
		}

		public void serialize( XmlNode parent, string name )
		{
			XmlNode node = Serialization.createNode( parent, name, null );

			if ( node != null )
			{
				Serialization.serializeInt( node, "bot-limit", mBotLimit.get() );

				foreach ( ResourceType resourceType in TypeList<ResourceType, ResourceTypeList>.get() )
				{
					if ( resourceType.hasFlag( ManufacturedResourceFlag ) )
					{
						string typeName = resourceType.GetType().Name;
						// The key comes from the runtime class name, so renaming a resource class
						// changes its save key.
						Serialization.serializeInt( node, typeName + "-limit", mResourceLimits[resourceType].get() );
					}
				}
			}
		}

		public void deserialize( XmlNode node )
		{
			if ( node != null )
			{
				mBotLimit.set( Serialization.deserializeInt( node["bot-limit"] ) );

				foreach ( ResourceType resourceType in TypeList<ResourceType, ResourceTypeList>.get() )
				{
					if ( resourceType.hasFlag( ManufacturedResourceFlag ) )
					{
						string typeName = resourceType.GetType().Name;
						// Reads the same "<class name>-limit" key that serialize writes.
						mResourceLimits[resourceType].set( Serialization.deserializeInt( node[typeName + "-limit"] ) );
					}
				}
			}
		}

		public RefInt getResourceLimit( ResourceType resourceType )
		{
			RefInt limit;

			if ( mResourceLimits.TryGetValue( resourceType, out limit ) )
			{
				// Returns the stored instance, so setting it changes the live cap.
				return limit;
			}

			// Null for any type without the manufactured flag.
			return null;
		}

		public RefInt getBotLimit()
		{
			return mBotLimit;
		}

		// Whether the component may still produce its first production item.
		public bool isUnderLimit( ConstructionComponent component )
		{
			ComponentType componentType = component.getComponentType();

			if ( componentType.getProduction() != null && componentType.getProduction().Count > 0 )
			{
				ProductionItem productionItem = componentType.getProduction()[0];
				ResourceType resourceType = productionItem.getResourceType();
				RefInt limit;

				if ( resourceType != null && mResourceLimits.TryGetValue( resourceType, out limit ) )
				{
					// Production stops once stock reaches the cap: with a limit of 10 and 10 in
					// stock, 10 < 10 is false.
					return Resource.getTotalAmounts().getAmount( resourceType ) < limit.get();
				}

				if ( productionItem.getBotType() != null )
				{
					return Character.getCountOfType<Bot>() < mBotLimit.get();
				}
			}

			// Components with no production, or whose first item has no cap, are never limited.
			return true;
		}
	}
}
