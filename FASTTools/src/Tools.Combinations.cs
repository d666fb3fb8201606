/*
 * Enumerates every k-element combination of an array's values in lexicographic position order by
 * depth-first recursion, with one recursion level per position in the combination.
 * ComputeCombinations resets the per-run state held in fields and starts GetRecursive, which fills
 * a shared scratch row and copies each finished row into the result list.
 */
using System.Collections.Generic;

namespace FASTTools
{
    public partial class Tools
    {
        /// <summary>
        /// Enumerates all k-element combinations of an array
        /// </summary>
        public class Combinations
        {
            private int[] _narray;
            private int[] _element;
            private int _k;
            private int[] _pushFw;
            private List<int[]> _results;

            public List<int[]> ComputeCombinations(int[] narray, int k)
            {
                int count = narray.Length;
                // A k below 1 or above the array length gives null, not an empty list.
                if (count < k || k < 1)
                    return null;

                _narray = narray;
                _k = k;
                _results = new List<int[]>();
                _element = new int[k];
                // _pushFw[c] is how far position c starts past index c. For n=4, k=2, position 1
                // yields (0,1),(0,2),(0,3), then both offsets become 1, so it restarts at index 2
                // for (1,2),(1,3).
                _pushFw = new int[k];
                GetRecursive(0, count - _k + 1);
                return _results;
            }

            private void GetRecursive(int col, int maxSteps)
            {
                for (int index = col + _pushFw[col]; index < maxSteps; index++)
                {
                    _element[col] = _narray[index];
                    if (col < _k - 1)
                    {
                        GetRecursive(col + 1, maxSteps + 1);
                    }
                    else if (col == _k - 1)
                    {
                        int[] combination = new int[_k];
                        // _element is reused for every row, so each stored combination needs its
                        // own copy.
                        _element.CopyTo(combination, 0);
                        _results.Add(combination);
                    }
                }

                if (col > 0)
                {
                    _pushFw[col - 1]++;
                    for (int j = col; j < _k; j++)
                        _pushFw[j] = _pushFw[col - 1];
                }
            }
        }
    }
}
