/*
 * Wraps a resource type as a tradeable product. Immaterial types are added to or removed from a
 * pooled amount, while physical types spawn one object per unit near the given position. Icon,
 * name, value and merchant category all come from the resource type. Serialization stores the
 * type's class name and restores it by lookup in the resource type list. The parameterless
 * constructor leaves the type unset until deserialize fills it in.
 */
using System.Xml;

using UnityEngine;

namespace Planetbase
{
    public class ProductResource : Product
    {
        private ResourceType mResourceType;

        public ProductResource(ResourceType resourceType)
        {
            mResourceType = resourceType;
        }

        public ProductResource()
        {
        }

        public override void instantiate(Vector3 position, int amount)
        {
            // Immaterial resources are credited in one call for the whole amount, with no objects
            // created.
            if (mResourceType.isInmaterial())
            {
                Resource.addInmaterialResource(new ResourceAmount(mResourceType, amount));
            }
            else
            {
                // Each physical unit is placed separately, offset from the position by a MathUtil
                // random flat vector that is rounded and scaled by 1.2. Each unit is dropped
                // outside in the Idle state.
                for (int i = 0; i < amount; ++i)
                {
                    Resource resource = Resource.create(mResourceType,
                                                        position + (MathUtil.Rounded(MathUtil.randFlatVector(2.0f)) * 1.2f),
                                                        Location.Exterior);
                    resource.drop(Resource.State.Idle);
                }
            }
        }

        /// <summary>
        /// Only immaterial types are removed here. For physical types the method does nothing and
        /// returns false.
        /// </summary>
        public override bool deinstantiateInmaterial(int amount)
        {
            if (mResourceType.isInmaterial())
            {
                Resource.removeInmaterialResource(new ResourceAmount(mResourceType, amount));

                return true;
            }

            return false;
        }

        public override Texture2D getIcon()
        {
            return mResourceType.getIcon();
        }

        public override string getName()
        {
            return mResourceType.getName();
        }

        public override int getValue()
        {
            return mResourceType.getValue();
        }

        public override MerchantCategory getMerchantCategory()
        {
            return mResourceType.getMerchantCategory();
        }

        public override void serialize(XmlNode parent, string name)
        {
            XmlNode node = Serialization.createNode(parent, name, GetType().Name);

            // The class name written here is the key deserialize uses to find the type again, and
            // it is also what getId returns.
            Serialization.serializeString(node, "resource-type", mResourceType.GetType().Name);
        }

        public override void deserialize(XmlNode node)
        {
            mResourceType = TypeList<ResourceType, ResourceTypeList>.find(Serialization.deserializeString(node["resource-type"]));
        }

        public override bool markForTrading(int traderId)
        {
            return Resource.markForTrading(mResourceType, traderId);
        }

        public override void unmarkForTrading(int traderId)
        {
            // Unlike markForTrading, this call passes the trader id first.
            Resource.unmarkForTrading(traderId, mResourceType);
        }

        public ResourceType getResourceType()
        {
            return mResourceType;
        }

        public override string getId()
        {
            return mResourceType.GetType().Name;
        }

        public override int getCargoSpace()
        {
            // Immaterial resources take no cargo space; each physical unit takes one.
            return mResourceType.isInmaterial() ? 0 : 1;
        }
    }
}
