/*
 * A WELL512 pseudo-random generator shared by every protected value through static state. WELLINIT
 * only picks a random starting position in the fixed table. Each WELLRNG512 call mixes three table
 * entries, rewrites two of them and returns the new entry.
 */
using System;

namespace CytaVan
{
    //////////////////////////////////////////////////////////////////////////////
    //
    // WELL512 알고리즘
    // 
    //////////////////////////////////////////////////////////////////////////////
    public class WellRng
    {
        const int WELLRNG512_TB_NUM = 16;

        // 파라미터...
        static uint _index = 0;
        /// <summary>
        /// One table shared by all callers, so the stream advances across every instance.
        /// </summary>
        static uint[] _state = new uint[] {414664567u, 2282248934u, 4279200368u, 1711684554u, 2405801727u, 4167216745u,
												1634467795u, 376229701u, 3608007406u, 1308918612u, 956543938u, 2808555105u,
												1231636301u, 1047427035u, 2932959818u, 3654703836u };

        // 랜덤 초기화...
        public static void WELLINIT()
        {
            Random rnd = new Random();
            // Reseeds only the position. Each protected value's Initialize calls this again.
            _index = (uint)rnd.Next(0, WELLRNG512_TB_NUM);
        }

        // 랜덤값 생성...
        public static uint WELLRNG512()
        {
            uint a, b, c, d;

            a = _state[_index];
            b = _state[(_index + 13) & 15];
            c = a ^ b ^ (a << 16) ^ (b << 15);
            b = _state[(_index + 9) & 15];
            b ^= (b >> 11);
            a =_state[_index] = c ^ b;
            d = a ^ ((a << 5) & 0xda442d20);
            // Adding 15 and masking with 15 steps the index back by one modulo 16. For example,
            // index 0 becomes 15.
            _index = (_index + 15) & 15;
            a = _state[_index];
            _state[_index] = a ^ c ^ d ^ (a << 2) ^ (c << 18) ^ (b << 28);

            return _state[_index];
        }
    }
}
