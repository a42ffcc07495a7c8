/*
 * A power and water grid: the built constructions joined by links. It sums what its members
 * generate and consume, picks the storage module that takes a surplus or covers a deficit (the
 * collector), and tells every member whether it has power and water. Balances asked for during a
 * frame are worked out in updateAll.
 */
using System;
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
			throw new NotImplementedException("building");
		}

		public void calculateBalance()
		{
			throw new NotImplementedException("building");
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

		public static bool isSplitterConstruction(Construction construction)
		{
			throw new NotImplementedException("building");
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
