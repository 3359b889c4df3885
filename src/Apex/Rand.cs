/*
 * A linear congruential generator that keeps its whole state in one static seed. Scenes reset seed
 * before drawing, so the same sequence of values repeats on every frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Apex
{
    public static class Rand
    {
        public static int seed = 123567;
        static int JMAGIC = 0x10dcd, KMAGIC = 1;

        public static int rand()
        {
            // int multiplication wraps, so seed stays a signed 32-bit value. rand's arithmetic
            // shift then returns -16384..16383.
            seed = (int)((seed*JMAGIC + KMAGIC) & 0xffffffff);
            return (seed >> 17);
        }

        public static float ranf()
        {
            seed = (int)((seed*JMAGIC + KMAGIC) & 0xffffffff);
            // Scales the signed seed to roughly -0.5..0.5. ranv subtracts pairs of these, so each
            // of its components lies in about -1..1.
            return seed*2.329391e-10f;
        }

        public static Vector3 ranv()
        {
            Vector3 vec = new Vector3();
            vec.X = ranf()-ranf();
            vec.Y = ranf()-ranf();
            vec.Z = ranf()-ranf();
            return vec;
        }


    }
}
