// Stand-in for the card maker's native recognition library (AlgorithmInstance): plain C# with the calls the
// game makes. Letters are read from the card marks that CardMarks paints (row 0 of the camera picture).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class AlgorithmInstance
{
    private sealed class Slot
    {
        public double[] DstToSrc;   // homography h0..h7 (h8 = 1), or null when the points are degenerate
        public int Width, Height;
    }

    private static readonly Dictionary<int, Slot> slots = new Dictionary<int, Slot>();
    private static int flip;

    public static void SetFilpImage(int flipMode)
    {
        flip = flipMode;
    }

    /// Stores a slot: four source points and the four destination points they map to (x, y each), and the
    /// destination image size.
    public static void SetAffineCorrection(int slot, ref float src, ref float dst, int dstWidth, int dstHeight)
    {
        var from = new double[8];
        var to = new double[8];
        for (int i = 0; i < 8; i++)
        {
            from[i] = Unsafe.Add(ref dst, i);
            to[i] = Unsafe.Add(ref src, i);
        }
        var s = new Slot { DstToSrc = SolveHomography(from, to), Width = dstWidth, Height = dstHeight };
        lock (slots) slots[slot] = s;
    }

    /// Fills the slot's dstWidth×dstHeight destination: each pixel maps through the slot's perspective transform
    /// to the nearest source pixel; points outside the source get the colour (r, g, b, a).
    public static void AffineCorrectionImage(ref Color32 src, int srcWidth, int srcHeight, int slot,
                                             ref Color32 dst, int r, int g, int b, int a)
    {
        Slot s;
        lock (slots)
        {
            if (!slots.TryGetValue(slot, out s)) return;
        }
        var outside = new Color32((byte)r, (byte)g, (byte)b, (byte)a);
        double[] h = s.DstToSrc;
        for (int y = 0; y < s.Height; y++)
        {
            for (int x = 0; x < s.Width; x++)
            {
                Color32 c = outside;
                if (h != null)
                {
                    double w = h[6] * x + h[7] * y + 1.0;
                    if (Math.Abs(w) > 1e-12)
                    {
                        int sx = (int)Math.Floor((h[0] * x + h[1] * y + h[2]) / w + 0.5);
                        int sy = (int)Math.Floor((h[3] * x + h[4] * y + h[5]) / w + 0.5);
                        if (sx >= 0 && sx < srcWidth && sy >= 0 && sy < srcHeight)
                            c = Unsafe.Add(ref src, sy * srcWidth + sx);
                    }
                }
                Unsafe.Add(ref dst, y * s.Width + x) = c;
            }
        }
    }

    /// In place: pixels whose luminance gradient (Sobel) reaches highThreshold get the first colour, the rest
    /// the second. mode and lowThreshold are accepted and not used.
    public static void DetectEdges(ref Color32 data, int width, int height, int mode, int lowThreshold, int highThreshold,
                                   int r1, int g1, int b1, int a1, int r2, int g2, int b2, int a2)
    {
        if (width <= 0 || height <= 0) return;
        var lum = new double[width * height];
        for (int i = 0; i < lum.Length; i++)
        {
            Color32 p = Unsafe.Add(ref data, i);
            lum[i] = 0.299 * p.r + 0.587 * p.g + 0.114 * p.b;
        }
        var edge = new Color32((byte)r1, (byte)g1, (byte)b1, (byte)a1);
        var rest = new Color32((byte)r2, (byte)g2, (byte)b2, (byte)a2);
        for (int y = 0; y < height; y++)
        {
            int ym = Math.Max(y - 1, 0), yp = Math.Min(y + 1, height - 1);
            for (int x = 0; x < width; x++)
            {
                int xm = Math.Max(x - 1, 0), xp = Math.Min(x + 1, width - 1);
                double gx = (lum[ym * width + xp] + 2 * lum[y * width + xp] + lum[yp * width + xp])
                          - (lum[ym * width + xm] + 2 * lum[y * width + xm] + lum[yp * width + xm]);
                double gy = (lum[yp * width + xm] + 2 * lum[yp * width + x] + lum[yp * width + xp])
                          - (lum[ym * width + xm] + 2 * lum[ym * width + x] + lum[ym * width + xp]);
                Unsafe.Add(ref data, y * width + x) = Math.Sqrt(gx * gx + gy * gy) >= highThreshold ? edge : rest;
            }
        }
    }

    /// Reads the card marks in row 0 (see CardMarks): writes each card's letter code (1–26) and colour code
    /// (1 red, 2 blue) from x = 0 on, then a 0 letter code after the last one when there is room.
    public static void DetectLetters(ref Color32 data, int width, int height, ref byte letters, ref byte colors, int capacity)
    {
        int n = 0;
        while (n < width && n < capacity)
        {
            Color32 p = Unsafe.Add(ref data, n);
            if (p.b != CardMarks.MarkBlue || p.a != 255) break;
            Unsafe.Add(ref letters, n) = p.r;
            Unsafe.Add(ref colors, n) = p.g;
            n++;
        }
        if (n < capacity) Unsafe.Add(ref letters, n) = 0;
    }

    /// Copies width×height pixels of the input into the output.
    public static void test(ref Color32 dst, ref Color32 src, int width, int height)
    {
        for (int i = 0; i < width * height; i++) Unsafe.Add(ref dst, i) = Unsafe.Add(ref src, i);
    }

    // The homography taking the four points 'from' onto the four points 'to' (x, y pairs), as h0..h7 with
    // h8 = 1; null when the system is singular.
    private static double[] SolveHomography(double[] from, double[] to)
    {
        var m = new double[8, 9];
        for (int i = 0; i < 4; i++)
        {
            double x = from[2 * i], y = from[2 * i + 1], u = to[2 * i], v = to[2 * i + 1];
            int r = 2 * i;
            m[r, 0] = x; m[r, 1] = y; m[r, 2] = 1; m[r, 6] = -x * u; m[r, 7] = -y * u; m[r, 8] = u;
            m[r + 1, 3] = x; m[r + 1, 4] = y; m[r + 1, 5] = 1; m[r + 1, 6] = -x * v; m[r + 1, 7] = -y * v; m[r + 1, 8] = v;
        }
        for (int col = 0; col < 8; col++)
        {
            int pivot = col;
            for (int row = col + 1; row < 8; row++)
                if (Math.Abs(m[row, col]) > Math.Abs(m[pivot, col])) pivot = row;
            if (Math.Abs(m[pivot, col]) < 1e-12) return null;
            for (int k = 0; k < 9; k++) { double t = m[col, k]; m[col, k] = m[pivot, k]; m[pivot, k] = t; }
            for (int row = 0; row < 8; row++)
            {
                if (row == col) continue;
                double f = m[row, col] / m[col, col];
                if (f == 0) continue;
                for (int k = col; k < 9; k++) m[row, k] -= f * m[col, k];
            }
        }
        var h = new double[8];
        for (int i = 0; i < 8; i++) h[i] = m[i, 8] / m[i, i];
        return h;
    }
}
