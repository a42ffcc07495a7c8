/*
 * Defines a resource type with a green stats color, trade value 10, large size and the industrial
 * merchant category.
 */
using UnityEngine;

namespace Planetbase
{
public class Bioplastic : ResourceType
{
    public Bioplastic()
    {
        mStatsColor = new Color32(185, 253, 5, 255); // Fluorescent-ish Green
        mModel = loadModel();
        mIcon = loadIcon();
        mValue = 10;
        mSize = LargeResourceSize;
        mMerchantCategory = MerchantCategory.Industrial;
    }
}
}
