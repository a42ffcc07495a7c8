/*
 * One output of a producing component: a unit of a resource type (with its subtype), or a bot of
 * a specialization when the resource type is null.
 */
using UnityEngine;

namespace Planetbase
{
	public class ProductionItem
	{
		private ResourceType mResourceType;
		private ResourceSubtype mSubtype;
		private Specialization mBotType;

		public ProductionItem(ResourceType resourceType, ResourceSubtype subtype = ResourceSubtype.Generic)
		{
			mResourceType = resourceType;
			mSubtype = subtype;
		}

		public ProductionItem(Specialization botType)
		{
			mBotType = botType;
		}

		public ResourceType getResourceType()
		{
			return mResourceType;
		}

		public ResourceSubtype getSubtype()
		{
			return mSubtype;
		}

		public Specialization getBotType()
		{
			return mBotType;
		}

		public Texture2D getIcon()
		{
			return mResourceType != null ? mResourceType.getIcon() : mBotType.getIcon();
		}
	}
}
