/*
 * A tutorial task: place a module of a type, at a size, on a spot. It waits once the module is placed
 * there and is done once it is built, counting only when every earlier task is done or waiting. The
 * game snaps the placement of that type to the spot, which is laid out at the start as a module's
 * foundations are (flat, cleared and marked), whatever the terrain.
 */
using UnityEngine;

namespace Planetbase
{
	public class TutorialTaskPlaceModule : TutorialTask
	{
		private ModuleType mModuleType;
		private int mSizeIndex;
		private Vector3 mPosition;

		public TutorialTaskPlaceModule(ModuleType moduleType, int sizeIndex, Vector3 position)
		{
			mModuleType = moduleType;
			mSizeIndex = sizeIndex;
			mPosition = position;

			float radius = Module.ValidSizes[sizeIndex] * 0.5f;
			TerrainGenerator.getInstance().addFoundations(position, radius * 2.0f, radius * Module.FlattenSize, 0.0f);
		}

		public override string getString()
		{
			return StringList.get("tutorial_place_module", mModuleType.getName());
		}

		public override bool update(bool allEarlierDoneOrWaiting)
		{
			Module module = Module.findClosest(mPosition);
			bool placed = allEarlierDoneOrWaiting && module != null && module.getModuleType() == mModuleType &&
				module.getState() >= BuildableState.Placed && (module.getPosition() - mPosition).sqrMagnitude < 1.0f;
			bool wasWaiting = mWaiting;

			mDone = placed && module.isBuilt();
			mWaiting = placed && !mDone;

			return mDone || mWaiting != wasWaiting;
		}

		public bool isModuleTypePreset(ModuleType moduleType, out int sizeIndex, out Vector3 position)
		{
			sizeIndex = mSizeIndex;
			position = mPosition;

			return moduleType == mModuleType;
		}
	}
}
