// Stands in for Exocortex.DSP (Complex, Fourier.FFT): an in-place radix-2 FFT.
using System;

namespace Exocortex.DSP
{
    public enum FourierDirection
    {
        Forward
    }

    public struct Complex
    {
        public double Re;
        public double Im;

        public Complex(double re, double im)
        {
            Re = re;
            Im = im;
        }

        public static explicit operator Complex(double value)
        {
            return new Complex(value, 0d);
        }
    }

    public static class Fourier
    {
        /// <summary>
        /// Transforms the first length values of data in place (forward, exp(-i...), unscaled);
        /// length must be a power of two.
        /// </summary>
        public static void FFT(Complex[] data, int length, FourierDirection direction)
        {
            // Bit-reversal permutation.
            for (int i = 1, j = 0; i < length; i++)
            {
                int bit = length >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                    j ^= bit;
                j |= bit;
                if (i < j)
                {
                    Complex swap = data[i];
                    data[i] = data[j];
                    data[j] = swap;
                }
            }

            for (int size = 2; size <= length; size <<= 1)
            {
                // The sign is fixed and the direction argument is never read, so every call does a
                // forward transform; Exocortex.DSP also has FourierDirection.Backward, which
                // transforms with the opposite sign.
                double angle = -2d * Math.PI / size;
                double stepRe = Math.Cos(angle);
                double stepIm = Math.Sin(angle);
                for (int start = 0; start < length; start += size)
                {
                    double wRe = 1d;
                    double wIm = 0d;
                    for (int k = 0; k < size / 2; k++)
                    {
                        Complex a = data[start + k];
                        Complex b = data[start + k + size / 2];
                        double tRe = b.Re * wRe - b.Im * wIm;
                        double tIm = b.Re * wIm + b.Im * wRe;
                        data[start + k] = new Complex(a.Re + tRe, a.Im + tIm);
                        data[start + k + size / 2] = new Complex(a.Re - tRe, a.Im - tIm);
                        double nextRe = wRe * stepRe - wIm * stepIm;
                        wIm = wRe * stepIm + wIm * stepRe;
                        wRe = nextRe;
                    }
                }
            }
        }
    }
}
