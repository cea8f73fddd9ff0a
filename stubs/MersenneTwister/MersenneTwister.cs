// Stand-in for the MersenneTwister random number class (MT19937) that the game seeds per battle turn.
using System;

public class MersenneTwister : Random
{
    const int N = 624;
    const int M = 397;
    const uint MatrixA = 0x9908b0dfU;
    const uint UpperMask = 0x80000000U;
    const uint LowerMask = 0x7fffffffU;

    readonly uint[] m_mt = new uint[N];
    int m_mti;

    public MersenneTwister(int seed)
    {
        m_mt[0] = (uint)seed;
        for (m_mti = 1; m_mti < N; m_mti++)
            m_mt[m_mti] = 1812433253U * (m_mt[m_mti - 1] ^ (m_mt[m_mti - 1] >> 30)) + (uint)m_mti;
    }

    /// <summary>The next 32 random bits.</summary>
    public uint NextUInt32()
    {
        uint y;
        if (m_mti >= N)
        {
            int kk;
            for (kk = 0; kk < N - M; kk++)
            {
                y = (m_mt[kk] & UpperMask) | (m_mt[kk + 1] & LowerMask);
                m_mt[kk] = m_mt[kk + M] ^ (y >> 1) ^ ((y & 1U) * MatrixA);
            }
            for (; kk < N - 1; kk++)
            {
                y = (m_mt[kk] & UpperMask) | (m_mt[kk + 1] & LowerMask);
                m_mt[kk] = m_mt[kk + (M - N)] ^ (y >> 1) ^ ((y & 1U) * MatrixA);
            }
            y = (m_mt[N - 1] & UpperMask) | (m_mt[0] & LowerMask);
            m_mt[N - 1] = m_mt[M - 1] ^ (y >> 1) ^ ((y & 1U) * MatrixA);
            m_mti = 0;
        }
        y = m_mt[m_mti++];
        y ^= y >> 11;
        y ^= (y << 7) & 0x9d2c5680U;
        y ^= (y << 15) & 0xefc60000U;
        y ^= y >> 18;
        return y;
    }

    /// <summary>Every value System.Random gives (Next, NextDouble, ...) comes from here.</summary>
    protected override double Sample()
    {
        return NextUInt32() * (1.0 / 4294967296.0);
    }
}
