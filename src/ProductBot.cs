/*
 * Wraps a bot specialization as a tradeable product. Instantiating it creates one outside
 * character per unit at the same position. Icon, name and value come from the specialization,
 * while the merchant category is always Electronics and each bot takes one cargo slot. The
 * specialization is saved by class name under "bot-type" and found again through the
 * specialization list.
 */
using System.Xml;

using UnityEngine;

namespace Planetbase
{
    public class ProductBot : Product
    {
        private Specialization mBotSpecialization;

        public ProductBot(Specialization specialization)
        {
            mBotSpecialization = specialization;
        }

        public ProductBot()
        {
        }

        public override void instantiate(Vector3 position, int amount)
        {
            // Every bot is created at the exact same position; unlike resources, no spreading
            // offset is applied.
            for (int i = 0; i < amount; ++i)
            {
                Character.create(mBotSpecialization, position, Location.Exterior);
            }
        }

        public override Texture2D getIcon()
        {
            return mBotSpecialization.getIcon();
        }

        public override string getName()
        {
            return mBotSpecialization.getName();
        }

        public override int getValue()
        {
            return mBotSpecialization.getValue();
        }

        public override MerchantCategory getMerchantCategory()
        {
            return MerchantCategory.Electronics;
        }

        public override void serialize(XmlNode parent, string name)
        {
            XmlNode node = Serialization.createNode(parent, name, GetType().Name);

            Serialization.serializeString(node, "bot-type", mBotSpecialization.GetType().Name);
        }

        public override void deserialize(XmlNode node)
        {
            // The key read here must match the "bot-type" key written by serialize.
            mBotSpecialization = TypeList<Specialization, SpecializationList>.find(Serialization.deserializeString(node["bot-type"]));
        }

        public override string getId()
        {
            return mBotSpecialization.GetType().Name;
        }

        public override int getCargoSpace()
        {
            return 1;
        }
    }
}
