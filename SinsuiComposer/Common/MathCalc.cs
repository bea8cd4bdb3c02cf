namespace SinsuiComposer.Common
{
    class MathCalc
    {
        /// <summary>
        /// 最小公倍数取得
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static int getLcm(int a, int b)
        {
            // a * b is computed before dividing, so large inputs can overflow int; e.g. getLcm(4,
            // 6) = 24 / 2 = 12. Both zero gives a gcd of 0 and a division by zero.
            return a * b / getGcd(a, b);
        }

        /// <summary>
        /// 最大公約数を求める
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static int getGcd(int a, int b)
        {
            // Swapping puts the larger value first; e.g. (12, 18) runs 18,12 then 12,6 then 6,0
            // and returns 6.
            if (a < b)
            {
                return getGcd(b, a);
            }
            while (b != 0)
            {
                var r = a % b;
                a = b;
                b = r;
            }
            return a;
        }
    }
}
