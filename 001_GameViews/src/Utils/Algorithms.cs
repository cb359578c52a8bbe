using System;
using System.Collections.Generic;

public static partial class Utils
{
    public static class Algorithms
    {
        /// <summary>
        /// A* search over a graph that is discovered as it is searched (LazyGraph).
        /// </summary>
        public class AStar<T>
        {
            /// <summary>
            /// The graph as functions: the neighbours of an element, the real cost of a step
            /// between neighbours, and an estimate of the cost to the goal that never overestimates.
            /// </summary>
            public class LazyGraph
            {
                public Func<T, T, float> getLowestCostEstimateForMovementBetweenElementsFunc;
                public Func<T, T, float> getActualCostForMovementBetweenElementsFunc;
                public Func<T, IEnumerable<T>> getElementsConnectedToElementFunc;
            }

            readonly LazyGraph _graph;

            public AStar(LazyGraph graph)
            {
                _graph = graph;
            }

            /// <summary>
            /// The cheapest path from start to goal, both included, or null if there is none.
            /// </summary>
            public List<T> Calculate(T start, T goal)
            {
                var comparer = EqualityComparer<T>.Default;
                var costSoFar = new Dictionary<T, float>(comparer) { { start, 0.0f } };
                var cameFrom = new Dictionary<T, T>(comparer);
                var closed = new HashSet<T>(comparer);
                var open = new PriorityQueue<T, float>();
                open.Enqueue(start, _graph.getLowestCostEstimateForMovementBetweenElementsFunc(start, goal));

                while (open.Count > 0)
                {
                    T current = open.Dequeue();
                    if (!closed.Add(current))
                        continue;

                    if (comparer.Equals(current, goal))
                    {
                        var path = new List<T> { current };
                        while (cameFrom.TryGetValue(current, out current))
                            path.Add(current);
                        path.Reverse();
                        return path;
                    }

                    foreach (T next in _graph.getElementsConnectedToElementFunc(current))
                    {
                        if (closed.Contains(next))
                            continue;
                        float cost = costSoFar[current] + _graph.getActualCostForMovementBetweenElementsFunc(current, next);
                        float known;
                        if (costSoFar.TryGetValue(next, out known) && known <= cost)
                            continue;
                        costSoFar[next] = cost;
                        cameFrom[next] = current;
                        open.Enqueue(next, cost + _graph.getLowestCostEstimateForMovementBetweenElementsFunc(next, goal));
                    }
                }
                return null;
            }
        }
    }
}
