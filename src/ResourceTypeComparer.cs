/*
 * Orders resource types by ascending type index: a negative result puts x before y.
 */
using System.Collections.Generic;

namespace Planetbase
{
    public class ResourceTypeComparer : IComparer<ResourceType>
    {
        public int Compare(ResourceType x, ResourceType y)
        {
            return x.getTypeIndex() - y.getTypeIndex();
        }
    }
}
