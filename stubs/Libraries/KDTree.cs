// Stand-in for KDTreeDLL (k-d tree library): a k-d tree on float[] keys with Euclidean distance.
using System;
using System.Collections.Generic;

namespace KDTreeDLL
{
    public class KeyDuplicateException : Exception { public KeyDuplicateException() : base("Key already in tree") { } }

    public class KDTree
    {
        class Node { public float[] Key; public object Value; public int Dim; public Node Left, Right; }
        readonly int _k;
        Node _root;

        public KDTree(int k) { _k = k; }

        /// <summary>Adds Value under Key; throws KeyDuplicateException when Key is already stored.</summary>
        public void insert(float[] key, object value)
        {
            if (key.Length != _k) throw new ArgumentException("Key size differs from tree dimension");
            var node = new Node { Key = (float[])key.Clone(), Value = value };
            if (_root == null) { _root = node; return; }
            for (Node n = _root; ; )
            {
                int d = n.Dim;
                bool same = true;
                for (int i = 0; i < _k; i++) same &= n.Key[i] == key[i];
                if (same) throw new KeyDuplicateException();
                node.Dim = (d + 1) % _k;
                if (key[d] < n.Key[d]) { if (n.Left == null) { n.Left = node; return; } n = n.Left; }
                else { if (n.Right == null) { n.Right = node; return; } n = n.Right; }
            }
        }

        /// <summary>Value of the stored key nearest to Key.</summary>
        public object nearest(float[] key) => nearest(key, 1)[0];

        /// <summary>Values of the n stored keys nearest to Key, nearest first (fewer if the tree holds fewer).</summary>
        public object[] nearest(float[] key, int n)
        {
            var best = new List<KeyValuePair<double, object>>();
            var stack = new Stack<KeyValuePair<Node, double>>();
            if (_root != null) stack.Push(new KeyValuePair<Node, double>(_root, 0));
            while (stack.Count > 0)
            {
                var top = stack.Pop();
                Node node = top.Key;
                if (best.Count == n && top.Value >= best[n - 1].Key) continue;
                double dist = 0;
                for (int i = 0; i < _k; i++) dist += (node.Key[i] - (double)key[i]) * (node.Key[i] - (double)key[i]);
                int at = best.FindIndex(b => b.Key > dist);
                best.Insert(at < 0 ? best.Count : at, new KeyValuePair<double, object>(dist, node.Value));
                if (best.Count > n) best.RemoveAt(n);
                int d = node.Dim;
                double diff = key[d] - (double)node.Key[d];
                Node near = diff < 0 ? node.Left : node.Right, far = diff < 0 ? node.Right : node.Left;
                if (far != null) stack.Push(new KeyValuePair<Node, double>(far, Math.Max(top.Value, diff * diff)));
                if (near != null) stack.Push(new KeyValuePair<Node, double>(near, top.Value));
            }
            return best.ConvertAll(b => b.Value).ToArray();
        }

        /// <summary>Values of the stored keys with Lower[i] &lt;= key[i] &lt;= Upper[i] in every dimension.</summary>
        public object[] range(float[] lower, float[] upper)
        {
            var res = new List<object>();
            var stack = new Stack<Node>();
            if (_root != null) stack.Push(_root);
            while (stack.Count > 0)
            {
                Node node = stack.Pop();
                bool inside = true;
                for (int i = 0; i < _k; i++) inside &= node.Key[i] >= lower[i] && node.Key[i] <= upper[i];
                if (inside) res.Add(node.Value);
                int d = node.Dim;
                if (node.Left != null && lower[d] < node.Key[d]) stack.Push(node.Left);
                if (node.Right != null && upper[d] >= node.Key[d]) stack.Push(node.Right);
            }
            return res.ToArray();
        }
    }
}
