/*
 * Registers one instance of each of six visitor event types with the shared type-list base, added
 * in the order listed.
 */
using UnityEngine;

namespace Planetbase
{
    public class VisitorEventTypeList : TypeList<VisitorEventType, VisitorEventTypeList>
    {
        public VisitorEventTypeList()
        {
            add(new VisitorEventInjuredMiners());
            add(new VisitorEventWoundedSoldiers());
            add(new VisitorEventFugitives());
            add(new VisitorEventStrandedTravellers());
            add(new VisitorEventIrradiatedWorkers());
            add(new VisitorEventSpatialAccidentVictims());
        }
    }
}
