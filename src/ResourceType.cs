/*
 * Base of the resource kinds: data set by each kind's constructor (model, icon, size, trade value
 * and category, flags, and what consuming a unit restores). Model and icon are found by the kind's
 * class name; the display name is the string keyed by it. Flag 64 marks a manufactured kind, which
 * a production cap applies to; 16 a kind that may be eaten where it lies.
 */
using UnityEngine;

namespace Planetbase
{
	public abstract class ResourceType
	{
		protected static readonly Vector3 LargeResourceSize = new Vector3(1.0f, 0.5f, 1.0f);
		protected static readonly Vector3 SmallResourceSize = new Vector3(0.5f, 0.25f, 0.5f);

		protected Color mStatsColor;
		protected GameObject mModel;
		protected Texture2D mIcon;
		protected Vector3 mSize;
		protected int mValue;
		protected MerchantCategory mMerchantCategory;
		protected int mFlags;
		protected bool mInmaterial = false;
		protected CharacterIndicator mStatusRecovery = CharacterIndicator.Count;
		protected float mStatusRecoveryAmount;
		protected float mConsumptionTime;

		protected GameObject loadModel()
		{
			return ResourceUtil.loadPrefab("Prefabs/Resources/Prefab" + GetType().Name);
		}

		protected Texture2D loadIcon()
		{
			return ResourceList.loadTexture("Textures/Icons/Resources/" + GetType().Name);
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		public string getName()
		{
			return StringList.get(GetType().Name);
		}

		public int getValue()
		{
			return mValue;
		}

		public MerchantCategory getMerchantCategory()
		{
			return mMerchantCategory;
		}

		public Vector3 getSize()
		{
			return mSize;
		}

		public bool hasFlag(int flag)
		{
			return (mFlags & flag) != 0;
		}

		public bool isInmaterial()
		{
			return mInmaterial;
		}

		public int getTypeIndex()
		{
			return TypeList<ResourceType, ResourceTypeList>.get().IndexOf(this);
		}

		// The status a unit restores when consumed; Count for none
		public CharacterIndicator getStatusRecovery()
		{
			return mStatusRecovery;
		}

		public float getStatusRecoveryAmount()
		{
			return mStatusRecoveryAmount;
		}

		public float getConsumptionTime()
		{
			return mConsumptionTime;
		}

		public GameObject getModel()
		{
			return mModel;
		}

		public static bool isMealSubtype(ResourceSubtype subtype)
		{
			return subtype == ResourceSubtype.Salad || subtype == ResourceSubtype.Pasta || subtype == ResourceSubtype.Burger;
		}
	}
}
