/*
 * A power and water grid: the built constructions joined by links. It sums what its members
 * generate and consume, picks the storage module that takes a surplus or covers a deficit (the
 * collector), and tells every member whether it has power and water. Balances asked for during a
 * frame are worked out in updateAll.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class Grid
	{
		private static List<Grid> mGrids = new List<Grid>();

		private List<Construction> mConstructions = new List<Construction>();
		private Construction[] mCollectors = new Construction[2];
		private float[] mBalances = new float[2];
		private int[] mConsumptions = new int[2];
		private int[] mGenerations = new int[2];
		private bool mBalanceRequested;

		public Grid()
		{
			mGrids.Add(this);
		}

		public void calculate(Construction start)
		{
			mConstructions = flood(start, null);
			for (int i = 0; i < mConstructions.Count; i++)
			{
				mConstructions[i].setGrid(this);
			}
			calculateBalance();
		}

		/// A surplus goes to the first storage with room, a deficit is drawn from the first storage
		/// holding some; the members are supplied while the generation covers the consumption or a
		/// storage covers the rest.
		public void calculateBalance()
		{
			for (int r = 0; r < 2; r++)
			{
				GridResource resource = (GridResource)r;
				mGenerations[r] = 0;
				mConsumptions[r] = 0;
				mCollectors[r] = null;
				for (int i = 0; i < mConstructions.Count; i++)
				{
					int generation = resource == GridResource.Power ? mConstructions[i].getPowerGeneration() : mConstructions[i].getWaterGeneration();
					if (generation > 0)
					{
						mGenerations[r] += generation;
					}
					else
					{
						mConsumptions[r] -= generation;
					}
				}
				mBalances[r] = mGenerations[r] - mConsumptions[r];

				for (int i = 0; i < mConstructions.Count && mCollectors[r] == null; i++)
				{
					Construction construction = mConstructions[i];
					int capacity = resource == GridResource.Power ? construction.getPowerStorageCapacity() : construction.getWaterStorageCapacity();
					int stored = resource == GridResource.Power ? construction.getStoredPower() : construction.getStoredWater();
					if (capacity > 0 && (mBalances[r] > 0 ? stored < capacity : stored > 0))
					{
						mCollectors[r] = construction;
					}
				}

				bool supplied = mBalances[r] >= 0 || mCollectors[r] != null;
				for (int i = 0; i < mConstructions.Count; i++)
				{
					if (resource == GridResource.Power)
					{
						mConstructions[i].setPower(supplied);
					}
					else
					{
						mConstructions[i].setHasWater(supplied);
					}
				}
			}
		}

		public void requestCalculateBalance()
		{
			mBalanceRequested = true;
		}

		public Construction getCollector(GridResource resource)
		{
			return mCollectors[(int)resource];
		}

		public float getBalance(GridResource resource)
		{
			return mBalances[(int)resource];
		}

		public int getConsumption(GridResource resource)
		{
			return mConsumptions[(int)resource];
		}

		public int getGeneration(GridResource resource)
		{
			return mGenerations[(int)resource];
		}

		public string getDescription()
		{
			return mConstructions.Count + " constructions, power " + mGenerations[0] + "/" + mConsumptions[0] + ", water " + mGenerations[1] + "/" + mConsumptions[1];
		}

		public static void clear()
		{
			mGrids.Clear();
		}

		/// Whether the rest of the grid falls apart without the construction (a module's links, left
		/// hanging on one side, split nothing).
		public static bool isSplitterConstruction(Construction construction)
		{
			Grid grid = construction.getGrid();
			if (grid == null)
			{
				return false;
			}
			List<Construction> remaining = grid.mConstructions.FindAll(c => c != construction);
			return remaining.Count > 0 && flood(remaining[0], construction).Count < remaining.Count;
		}

		// The built constructions reached from start through built links, leaving out the excluded one
		private static List<Construction> flood(Construction start, Construction excluded)
		{
			List<Construction> reached = new List<Construction>();
			reached.Add(start);
			for (int i = 0; i < reached.Count; i++)
			{
				foreach (Construction link in reached[i].getLinks())
				{
					if (link.isBuilt() && link != excluded && !reached.Contains(link))
					{
						reached.Add(link);
					}
				}
			}
			return reached;
		}

		public static void updateAll(float timeStep)
		{
			for (int i = 0; i < mGrids.Count; i++)
			{
				if (mGrids[i].mBalanceRequested)
				{
					mGrids[i].mBalanceRequested = false;
					mGrids[i].calculateBalance();
				}
			}
		}
	}
}
