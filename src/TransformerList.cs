/*
 * Holds the transformers found for a character, each with its distance and its predicted needed
 * resources. The list is kept nearest-first so the AI rule checks the closest one first.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class TransformerList
	{	// Public member variables
		public List<TransformerEntry> mTransformers = new List<TransformerEntry>();

		#region Public methods
		public int getCount()
		{
			return mTransformers.Count;
		}
		public TransformerEntry getTransformer(int i)
		{
			return mTransformers[i];
		}
		/// <summary>
		/// Inserts before the first entry that is farther away, keeping the list in ascending
		/// distance; an entry with an equal distance goes after the existing ones. Adding straight
		/// to the public list skips this ordering.
		/// </summary>
		public void add(TransformerEntry entry)
		{
			for(int i = 0; i < mTransformers.Count; i++)
			{
				if(entry.getDistance() < mTransformers[i].getDistance())
				{
					mTransformers.Insert(i, entry);
					return;
				}
			}
			mTransformers.Add(entry);
		}
		#endregion
	}

	public class TransformerEntry
	{	// Private member variables
		private ConstructionComponent mTransformer;
		private float mDistance;
		private List<ResourceType> mPredictedNeededResources;
		#region Public methods
		public TransformerEntry(ConstructionComponent transformer, float distance, List<ResourceType> predictedNeededResources)
		{
			mTransformer = transformer;
			mDistance = distance;
			// The caller's list is stored as the same reference.
			mPredictedNeededResources = predictedNeededResources;
		}
		public float getDistance()
		{
			return mDistance;
		}
		public ConstructionComponent getTransformer()
		{
			return mTransformer;
		}
		public List<ResourceType> getPredictedNeededResources()
		{
			return mPredictedNeededResources;
		}
		#endregion
	}
}
