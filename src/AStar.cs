/*
 * Finds a route between two positions on a navigation graph with weighted A*, spread over several
 * calls so a long search is split across them. calculatePath resets the shared open and closed
 * sets, snaps both ends to graph nodes and runs the first slice. While isBusy is true, the caller
 * keeps calling update until the path leaves the Processing status. Each call raises the
 * cumulative iteration cap and the heuristic weight. All search state lives in fields, so one
 * instance runs one search at a time.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Planetbase
{
    public class AStar
    {
        /// <summary>
        /// These are cumulative caps, not per-call budgets. The first update stops once the total
        /// passes 100 and the second once it passes 500, so calls do about 100, 400, 400, 200, 200
        /// and 200 iterations. The last entry is also the hard limit, so the sixth call always
        /// finishes and mUpdateIndex stays inside both arrays.
        /// </summary>
        public static readonly int[] UpdateIterations = new int[] { 100, 500, 900, 1100, 1300, 1500 };
        /// <summary>
        /// This is the weight on the straight-line estimate for each call. Above 1 it
        /// overestimates, so nodes near the goal are favoured and the route may be longer than the
        /// shortest one.
        /// </summary>
        public static readonly float[] HeuristicWeights = new float[] { 1.0f, 1.0f, 3.0f, 6.0f, 8.0f, 10.0f };
        public static readonly int AStarMaxIterations = UpdateIterations[UpdateIterations.Length - 1];

        private int mFlags;
        private Character mCharacter;
        private NavigationPath mPath;
        private AStarNode mStartNode;
        private AStarNode mEndNode;

        private PerformanceTimer mAStarTimer = new PerformanceTimer("A*");

        private Dictionary<NavigationNode, AStarNode> mOpenNodes = new Dictionary<NavigationNode, AStarNode>();
        private Dictionary<NavigationNode, AStarNode> mClosedNodes = new Dictionary<NavigationNode, AStarNode>();

        private int mUpdateIndex;
        private int mIterationCount;

        private bool mBusy;

        public NavigationPath calculatePath(NavigationGraph graph,
                                            Character character,
                                            UnityEngine.Vector3 startPosition,
                                            UnityEngine.Vector3 endPosition,
                                            int flags)
        {
            // A second request while a search is running gets null, and the running search's state
            // is left untouched.
            if (mBusy)
            {
                return null;
            }

            mCharacter = character;

            mOpenNodes.Clear();
            mClosedNodes.Clear();

            mFlags = flags;

            mStartNode = new AStarNode(graph.findNearestNode(startPosition, flags));
            mEndNode = new AStarNode(graph.findNearestNode(endPosition, flags));

            mStartNode.setFScore(heuristic(mStartNode, mEndNode, HeuristicWeights[0]));

            mUpdateIndex = 0;
            mIterationCount = 0;

            mPath = new NavigationPath();

            if (mStartNode.getNavigationNode() == null ||
                mEndNode.getNavigationNode() == null)
            {
                mPath.setStatus(NavigationPath.Status.Blocked);

                mBusy = false;
            }
            else
            {
                mPath.setStatus(NavigationPath.Status.Processing);

                mOpenNodes.Add(mStartNode.getNavigationNode(), mStartNode);

                mBusy = true;
            }

            // The first slice runs at once, so a short search comes back already Ready or Blocked.
            update();

            return mPath;
        }

        public bool isBusy()
        {
            return mBusy;
        }

        public void update()
        {
            mAStarTimer.start();

            float heuristicWeight = HeuristicWeights[mUpdateIndex];

            int maxIterations = UpdateIterations[mUpdateIndex];
            mUpdateIndex++;

            AStarNode currentNode = null;

            // Every open node is rescored with this call's weight, so all f scores compared below
            // use the same weight.
            foreach (AStarNode openNode in mOpenNodes.Values)
            {
                openNode.setFScore(openNode.getGScore() + heuristic(openNode, mEndNode, heuristicWeight));
            }

            while (mOpenNodes.Count > 0 &&
                   mIterationCount < AStarMaxIterations)
            {
                mIterationCount++;

                // The iteration that crosses the cap is counted but not processed. The next call
                // resumes from the same open set.
                if (mIterationCount > maxIterations)
                {
                    mAStarTimer.check("A* " + mIterationCount + " iterations");

                    return;
                }

                float minFScore = float.MaxValue;

                foreach (AStarNode openNode in mOpenNodes.Values)
                {
                    float fScore = openNode.getFScore();

                    if (fScore < minFScore)
                    {
                        currentNode = openNode;
                        minFScore = fScore;
                    }
                }

                // The goal test runs when the end node is picked, not when it is first reached, so
                // it ends with the best g score found. It also stays in the open set as
                // currentNode.
                if (currentNode.getNavigationNode() == mEndNode.getNavigationNode())
                {
                    break;
                }

                mOpenNodes.Remove(currentNode.getNavigationNode());
                mClosedNodes.Add(currentNode.getNavigationNode(), currentNode);

                NavigationNode[] links = currentNode.getNavigationNode().getLinks();

                if (links != null)
                {
                    foreach (NavigationNode linkedNode in links)
                    {
                        // Inactive nodes are skipped unless bit 1 of the flags is set.
                        if (linkedNode.isActive() ||
                            (mFlags & 1) != 0)
                        {
                            if (!mClosedNodes.ContainsKey(linkedNode))
                            {
                                // Edge cost is Euclidean distance. From g 4 over a 3-unit link, g
                                // becomes 7; with weight 3 and 10 units left to the end node, f
                                // becomes 7 + 30 = 37.
                                float linkGScore = currentNode.getGScore() + (linkedNode.getPosition() - currentNode.getPosition()).magnitude;

                                AStarNode linkedAStarNode;

                                if (mOpenNodes.TryGetValue(linkedNode, out linkedAStarNode))
                                {
                                    if (linkGScore < linkedAStarNode.getGScore())
                                    {
                                        linkedAStarNode.setPreviousNode(currentNode);
                                        linkedAStarNode.setGScore(linkGScore);
                                        linkedAStarNode.setFScore(linkGScore + heuristic(linkedAStarNode, mEndNode, heuristicWeight));
                                    }
                                }
                                else
                                {
                                    linkedAStarNode = new AStarNode(linkedNode);
                                    linkedAStarNode.setPreviousNode(currentNode);
                                    linkedAStarNode.setGScore(linkGScore);
                                    linkedAStarNode.setFScore(linkGScore + heuristic(linkedAStarNode, mEndNode, heuristicWeight));

                                    mOpenNodes.Add(linkedNode, linkedAStarNode);
                                }
                            }
                        }
                    }
                }
            }

            // A non-empty open set means the loop ended on the goal or on the hard cap. At the cap
            // the status is Failed, but the partial route to the last picked node is still built.
            if (mOpenNodes.Count > 0)
            {
                mPath.setStatus(mIterationCount < AStarMaxIterations ? NavigationPath.Status.Ready : NavigationPath.Status.Failed);

                // The loop walks previous links back to the start and prepends each node, so the
                // path runs from start to end.
                for (AStarNode node = currentNode; node != null; node = node.getPreviousNode())
                {
                    mPath.addNodeFront(node.getNavigationNode());
                }
            }
            else
            {
                mPath.setStatus(NavigationPath.Status.Blocked);
            }

            mAStarTimer.check("A* " + mIterationCount + " iterations");

            mBusy = false;
        }

        public static float heuristic(AStarNode nodeA, AStarNode nodeB, float weight)
        {
            return weight * (nodeA.getPosition() - nodeB.getPosition()).magnitude;
        }
    }
}
