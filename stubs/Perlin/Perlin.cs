// Stands in for the Perlin noise script (global static class Perlin): improved Perlin noise in one to three
// dimensions (fade 6t^5-15t^4+10t^3, hashed gradients, permutation of 0..255 shuffled once with a fixed seed)
// and fractal Brownian motion summing octaves at doubled frequency and halved amplitude.
using System;

public static class Perlin
{
    /// <summary>
    /// The table here is a seeded shuffle, while the script this stands in for hard-codes its
    /// table, so the same input need not give the same noise value as there.
    /// </summary>
    static readonly int[] perm = MakePermutation();

    static int[] MakePermutation()
    {
        int[] p = new int[512];
        for (int i = 0; i < 256; i++) p[i] = i;
        Random r = new Random(1);
        for (int i = 255; i > 0; i--) { int j = r.Next(i + 1); int t = p[i]; p[i] = p[j]; p[j] = t; }
        for (int i = 0; i < 256; i++) p[256 + i] = p[i];
        return p;
    }

    public static float Noise(float x)
    {
        int X = (int)Math.Floor(x) & 0xff;
        x -= (float)Math.Floor(x);
        return Lerp(Fade(x), Grad(perm[X], x), Grad(perm[X + 1], x - 1));
    }

    public static float Noise(float x, float y)
    {
        int X = (int)Math.Floor(x) & 0xff, Y = (int)Math.Floor(y) & 0xff;
        x -= (float)Math.Floor(x);
        y -= (float)Math.Floor(y);
        float u = Fade(x), v = Fade(y);
        int A = perm[X] + Y, B = perm[X + 1] + Y;
        return Lerp(v, Lerp(u, Grad(perm[A], x, y), Grad(perm[B], x - 1, y)),
                       Lerp(u, Grad(perm[A + 1], x, y - 1), Grad(perm[B + 1], x - 1, y - 1)));
    }

    public static float Noise(float x, float y, float z)
    {
        int X = (int)Math.Floor(x) & 0xff, Y = (int)Math.Floor(y) & 0xff, Z = (int)Math.Floor(z) & 0xff;
        x -= (float)Math.Floor(x);
        y -= (float)Math.Floor(y);
        z -= (float)Math.Floor(z);
        float u = Fade(x), v = Fade(y), w = Fade(z);
        int A = perm[X] + Y, AA = perm[A] + Z, AB = perm[A + 1] + Z;
        int B = perm[X + 1] + Y, BA = perm[B] + Z, BB = perm[B + 1] + Z;
        return Lerp(w, Lerp(v, Lerp(u, Grad(perm[AA], x, y, z), Grad(perm[BA], x - 1, y, z)),
                               Lerp(u, Grad(perm[AB], x, y - 1, z), Grad(perm[BB], x - 1, y - 1, z))),
                       Lerp(v, Lerp(u, Grad(perm[AA + 1], x, y, z - 1), Grad(perm[BA + 1], x - 1, y, z - 1)),
                               Lerp(u, Grad(perm[AB + 1], x, y - 1, z - 1), Grad(perm[BB + 1], x - 1, y - 1, z - 1))));
    }

    public static float Fbm(float x, int octave)
    {
        float f = 0, w = 0.5f;
        for (int i = 0; i < octave; i++) { f += w * Noise(x); x *= 2; w *= 0.5f; }
        return f;
    }

    public static float Fbm(float x, float y, int octave)
    {
        float f = 0, w = 0.5f;
        for (int i = 0; i < octave; i++) { f += w * Noise(x, y); x *= 2; y *= 2; w *= 0.5f; }
        return f;
    }

    public static float Fbm(float x, float y, float z, int octave)
    {
        float f = 0, w = 0.5f;
        for (int i = 0; i < octave; i++) { f += w * Noise(x, y, z); x *= 2; y *= 2; z *= 2; w *= 0.5f; }
        return f;
    }

    static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }
    static float Lerp(float t, float a, float b) { return a + t * (b - a); }
    static float Grad(int hash, float x) { return (hash & 1) == 0 ? x : -x; }
    static float Grad(int hash, float x, float y) { return ((hash & 1) == 0 ? x : -x) + ((hash & 2) == 0 ? y : -y); }

    // One of the 12 cube-edge directions picked by the low four bits of the hash.
    static float Grad(int hash, float x, float y, float z)
    {
        int h = hash & 15;
        float u = h < 8 ? x : y, v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
        return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
    }
}
