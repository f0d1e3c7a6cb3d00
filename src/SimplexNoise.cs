/// <summary>
/// Seeded simplex noise in two and three dimensions, values in about [-1, 1]. The same seed gives
/// the same field, so a saved seed rebuilds the same terrain.
/// </summary>
public class SimplexNoise
{
    /// <summary>
    /// Twelve gradient directions of three components each; Corner reads gradient gi from indices
    /// gi*3 to gi*3+2.
    /// </summary>
    static readonly int[] Grad3 =
    {
        1, 1, 0, -1, 1, 0, 1, -1, 0, -1, -1, 0,
        1, 0, 1, -1, 0, 1, 1, 0, -1, -1, 0, -1,
        0, 1, 1, 0, -1, 1, 0, 1, -1, 0, -1, -1,
    };

    const double F2 = 0.36602540378443865; // (sqrt(3) - 1) / 2
    const double G2 = 0.21132486540518713; // (3 - sqrt(3)) / 6
    /// <summary>
    /// Skew and unskew factors for three dimensions, as F2 and G2 are for two.
    /// </summary>
    const double F3 = 1.0 / 3.0;
    const double G3 = 1.0 / 6.0;

    /// <summary>
    /// The 256-entry shuffle written twice, so index sums up to 511, such as ii + 1 + perm[...],
    /// need no wrapping.
    /// </summary>
    readonly int[] perm = new int[512];

    public SimplexNoise(long seed)
    {
        int[] p = new int[256];
        for (int i = 0; i < 256; i++)
        {
            p[i] = i;
        }
        // The XOR of the seed's high and low 32 bits, truncated to int, seeds the shuffle; seeds
        // that fold to the same int give the same field.
        System.Random random = new System.Random((int)(seed ^ (seed >> 32)));
        // Fisher–Yates shuffle of 0 to 255.
        for (int i = 255; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int t = p[i];
            p[i] = p[j];
            p[j] = t;
        }
        for (int i = 0; i < 512; i++)
        {
            perm[i] = p[i & 255];
        }
    }

    static int FastFloor(double x)
    {
        // The cast truncates toward zero, so negative non-integers step down one: -1.5 casts to -1
        // and returns -2, while 2.5 returns 2.
        int xi = (int)x;
        return x < xi ? xi - 1 : xi;
    }

    static double Corner(double t, int gi, double x, double y, double z)
    {
        // A corner at or beyond its radius adds nothing; inside it, the weight is t to the fourth
        // power times the dot product of the gradient with the offset.
        if (t < 0)
        {
            return 0;
        }
        t *= t;
        return t * t * (Grad3[gi * 3] * x + Grad3[gi * 3 + 1] * y + Grad3[gi * 3 + 2] * z);
    }

    public double Noise(double xin, double yin)
    {
        // Skewing finds the cell: for (1, 0), s is about 0.366, so i = 1, j = 0, t is about 0.211,
        // and x0 and y0 both come out at about 0.211.
        double s = (xin + yin) * F2;
        int i = FastFloor(xin + s);
        int j = FastFloor(yin + s);
        double t = (i + j) * G2;
        double x0 = xin - (i - t);
        double y0 = yin - (j - t);
        // Picks the triangle: x0 > y0 steps along x first, otherwise along y; the example's equal
        // offsets step along y.
        int i1 = x0 > y0 ? 1 : 0;
        int j1 = 1 - i1;
        double x1 = x0 - i1 + G2;
        double y1 = y0 - j1 + G2;
        double x2 = x0 - 1 + 2 * G2;
        double y2 = y0 - 1 + 2 * G2;
        int ii = i & 255;
        int jj = j & 255;
        // The % 12 picks one of the twelve gradients; z is 0, so the gradient's third component
        // drops out.
        double n0 = Corner(0.5 - x0 * x0 - y0 * y0, perm[ii + perm[jj]] % 12, x0, y0, 0);
        double n1 = Corner(0.5 - x1 * x1 - y1 * y1, perm[ii + i1 + perm[jj + j1]] % 12, x1, y1, 0);
        double n2 = Corner(0.5 - x2 * x2 - y2 * y2, perm[ii + 1 + perm[jj + 1]] % 12, x2, y2, 0);
        // Scales the sum of the three corners toward [-1, 1].
        return 70 * (n0 + n1 + n2);
    }

    public double Noise(double xin, double yin, double zin)
    {
        double s = (xin + yin + zin) * F3;
        int i = FastFloor(xin + s);
        int j = FastFloor(yin + s);
        int k = FastFloor(zin + s);
        double t = (i + j + k) * G3;
        double x0 = xin - (i - t);
        double y0 = yin - (j - t);
        double z0 = zin - (k - t);
        int i1, j1, k1, i2, j2, k2;
        // The order of x0, y0 and z0 picks one of six tetrahedra; (i1, j1, k1) is the second
        // corner and (i2, j2, k2) the third.
        if (x0 >= y0)
        {
            if (y0 >= z0) { i1 = 1; j1 = 0; k1 = 0; i2 = 1; j2 = 1; k2 = 0; }
            else if (x0 >= z0) { i1 = 1; j1 = 0; k1 = 0; i2 = 1; j2 = 0; k2 = 1; }
            else { i1 = 0; j1 = 0; k1 = 1; i2 = 1; j2 = 0; k2 = 1; }
        }
        else
        {
            if (y0 < z0) { i1 = 0; j1 = 0; k1 = 1; i2 = 0; j2 = 1; k2 = 1; }
            else if (x0 < z0) { i1 = 0; j1 = 1; k1 = 0; i2 = 0; j2 = 1; k2 = 1; }
            else { i1 = 0; j1 = 1; k1 = 0; i2 = 1; j2 = 1; k2 = 0; }
        }
        double x1 = x0 - i1 + G3, y1 = y0 - j1 + G3, z1 = z0 - k1 + G3;
        double x2 = x0 - i2 + 2 * G3, y2 = y0 - j2 + 2 * G3, z2 = z0 - k2 + 2 * G3;
        double x3 = x0 - 1 + 3 * G3, y3 = y0 - 1 + 3 * G3, z3 = z0 - 1 + 3 * G3;
        int ii = i & 255, jj = j & 255, kk = k & 255;
        double n0 = Corner(0.6 - x0 * x0 - y0 * y0 - z0 * z0, perm[ii + perm[jj + perm[kk]]] % 12, x0, y0, z0);
        double n1 = Corner(0.6 - x1 * x1 - y1 * y1 - z1 * z1, perm[ii + i1 + perm[jj + j1 + perm[kk + k1]]] % 12, x1, y1, z1);
        double n2 = Corner(0.6 - x2 * x2 - y2 * y2 - z2 * z2, perm[ii + i2 + perm[jj + j2 + perm[kk + k2]]] % 12, x2, y2, z2);
        double n3 = Corner(0.6 - x3 * x3 - y3 * y3 - z3 * z3, perm[ii + 1 + perm[jj + 1 + perm[kk + 1]]] % 12, x3, y3, z3);
        // Plays the part of the 70 in 2D, for four corners.
        return 32 * (n0 + n1 + n2 + n3);
    }
}
