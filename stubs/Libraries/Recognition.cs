// Stand-in for Recognition (the star / not-star image classifier library): a fully connected
// feed-forward network with logistic (sigmoid) units, and greyscale normalised images as its input.
//
// Network file format (plain text, read by CNNFileManager.GetNetwork): whitespace-separated numbers,
// '#' starts a comment running to the end of the line.
//   L                          number of layers, input layer included
//   N1 N2 ... NL               neurons per layer (N1 = inputs, NL = outputs)
//   then for each layer l = 2..L, for each of its Nl neurons: its bias followed by N(l-1) weights,
//   one per neuron of the previous layer.
// Output of a neuron = 1 / (1 + exp(-(bias + sum(weight_i * input_i)))).
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Recognition.NeuralNet
{
    public class Network
    {
        // _weights[layer][neuron] = { bias, w1, ..., wn } for every layer after the input layer.
        readonly double[][][] _weights;

        /// <summary>An empty network: Calculate returns its inputs.</summary>
        public Network() : this(new double[0][][]) { }
        public Network(double[][][] weights) { _weights = weights; }

        /// <summary>Feeds the inputs forward through every layer and returns the output layer.</summary>
        public double[] Calculate(double[] inputs)
        {
            double[] a = inputs;
            foreach (double[][] layer in _weights)
            {
                double[] prev = a;
                a = layer.Select(n => 1 / (1 + Math.Exp(-(n[0] + prev.Select((x, i) => x * n[i + 1]).Sum())))).ToArray();
            }
            return a;
        }
    }

    public static class CNNFileManager
    {
        /// <summary>Reads a network file in the format described at the top of this file.</summary>
        public static Network GetNetwork(string path)
        {
            double[] t = File.ReadAllLines(path).SelectMany(l => l.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            int layers = (int)t[0], p = 1 + layers;
            var w = new double[layers - 1][][];
            for (int l = 1; l < layers; l++)
            {
                w[l - 1] = new double[(int)t[1 + l]][];
                for (int n = 0; n < w[l - 1].Length; n++, p += (int)t[l] + 1)
                    w[l - 1][n] = t.Skip(p).Take((int)t[l] + 1).ToArray();
            }
            if (p != t.Length) throw new InvalidDataException("Network file holds " + t.Length + " numbers, its layer sizes need " + p);
            return new Network(w);
        }
    }
}

namespace Recognition.Image
{
    public class NormalizedImage
    {
        double[,] _pixels;

        /// <summary>The bitmap's brightness, 0 (black) to 1 (white), per pixel.</summary>
        public NormalizedImage(Bitmap bitmap)
        {
            _pixels = new double[bitmap.Height, bitmap.Width];
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = 0; x < bitmap.Width; x++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    _pixels[y, x] = (c.R + c.G + c.B) / (3 * 255.0);
                }
        }

        /// <summary>Centres the image on a black canvas of Width x Height (cropping what does not fit).</summary>
        public void PadCanvas(int width, int height)
        {
            var res = new double[height, width];
            int dy = (height - _pixels.GetLength(0)) / 2, dx = (width - _pixels.GetLength(1)) / 2;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    if (y - dy >= 0 && y - dy < _pixels.GetLength(0) && x - dx >= 0 && x - dx < _pixels.GetLength(1))
                        res[y, x] = _pixels[y - dy, x - dx];
            _pixels = res;
        }

        /// <summary>The pixels row by row, top row first.</summary>
        public double[] RawData => _pixels.Cast<double>().ToArray();
    }
}
