/*
 * Wraps a technology as a tradeable product. Instantiating it ignores both position and amount and
 * acquires the tech once through TechManager. Icon, name, value and category come from the tech.
 * The tech is saved by class name under "tech" and restored through the tech list.
 */
using System.Xml;

using UnityEngine;

namespace Planetbase
{
    public class ProductTech : Product
    {
        private Tech mTech;

        public ProductTech(Tech tech)
        {
            mTech = tech;
        }

        public ProductTech()
        {
        }

        public override void instantiate(Vector3 position, int amount)
        {
            // @note Singleton.
            TechManager.getInstance().acquire(mTech);
        }

        public override Texture2D getIcon()
        {
            return mTech.getIcon();
        }

        public override string getName()
        {
            return mTech.getName();
        }

        public override int getValue()
        {
            return mTech.getValue();
        }

        public override MerchantCategory getMerchantCategory()
        {
            return mTech.getMerchantCategory();
        }

        public override void serialize(XmlNode parent, string name)
        {
            XmlNode node = Serialization.createNode(parent, name, GetType().Name);

            Serialization.serializeString(node, "tech", mTech.GetType().Name);
        }

        public override void deserialize(XmlNode node)
        {
            // The key read here must match the "tech" key written by serialize.
            mTech = TypeList<Tech, TechList>.find(Serialization.deserializeString(node["tech"]));
        }

        public override string getId()
        {
            return mTech.GetType().Name;
        }
    }
}
