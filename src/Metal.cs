/*
 * Defines a resource type with a blue stats color, large size, trade value 15 and the industrial
 * merchant category.
 */
using UnityEngine;

namespace Planetbase
{
public class Metal : ResourceType
{
    public Metal()
    {
        mStatsColor = new Color32(0, 164, 244, 255); // Steel Blue-ish
        mModel = loadModel();
        mIcon = loadIcon();
        mSize = LargeResourceSize;
        mValue = 15;
        mMerchantCategory = MerchantCategory.Industrial;
    }
}
}
