using MathNet.Numerics;

namespace FASTTools
{
    public partial class Tools
    {
        public partial class SimpleLinearRegression
        {
            #region Public fields

            public double Intercept;
            public double Slope;
            readonly double[] _x;
            readonly double[] _y;

            #endregion

            /// <summary>
            /// Slope and intercept are computed once, here. Later changes to the arrays passed in
            /// do not refresh them, and the order matters because the intercept may depend on
            /// Slope.
            /// </summary>
            public SimpleLinearRegression(double[] X,
                double[] Y)
            {
                _x = X;
                _y = Y;

                slope();
                intercept();
            }

            /// <summary>
            /// sum of squared deviations
            /// </summary>
            /// <param name="values">the values to compute from</param>
            /// <returns>the sum of the squared deviations</returns>
            double sumOfSquares(double[] values)
            {
                double ss = 0;

                if ((values != null) && (values.Length != 0))
                {
                    for (int i = 0; i < values.Length; i++)
                        ss += values[i] * values[i];

                    double av = average(values);
                    // Uses sum(x^2) - n*mean^2, which equals sum((x-mean)^2). For example, {1,2,3}
                    // gives 14 - 3*4 = 2.
                    ss -= av * av * values.Length;
                }

                return ss;
            }
            void slope()
            {
                //if arrays null, return 0 
                //else if arrays are the same length, 
                //and the array length is not zero 
                //divide correlation by sumOfSquares 
                //and return slope 
                double slope = 0;
                if (_x != null && _y != null &&
                    _x.Length == _y.Length && _x.Length != 0)
                {
                    // If all X values are equal, sumOfSquares is 0, and the slope becomes infinity
                    // or NaN.
                    slope = correlation(_x, _y) / sumOfSquares(_x);
                }
                Slope = slope;
            }
        }
    }
}
