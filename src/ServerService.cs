/*
 * Truncates a float toward zero at the given decimal digits: 3.149f with 2 gives 3.14.
 */
using System;

namespace IxdaRex
{
    public static class ServerService
    {
        public static float ReduceMethod(this float value, int digits)
        {
            double num = Math.Pow(10.0, digits);
            return (float)(Math.Truncate(num * value) / num);
        }
    }
}
