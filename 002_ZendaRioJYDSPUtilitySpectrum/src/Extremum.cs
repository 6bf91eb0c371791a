/*
 * Pairs an extreme value with its array index. A (value, index) tuple converts into it, it
 * converts back to the bare value, and it deconstructs into both, so a caller can use the result
 * as a number or as a pair.
 */
using System;

namespace ZendaRio.JY.DSP.Utility.Spectrum
{
    /// <summary>
    /// 数组最大（最小）值及其索引；可解构为(值, 索引)，也可直接当作值使用
    /// </summary>
    public struct Extremum<T> where T : struct, IComparable<T>
    {
        /// <summary>最值</summary>
        public T Value;

        /// <summary>最值的索引</summary>
        public int Index;

        public void Deconstruct(out T value, out int index)
        {
            value = Value;
            index = Index;
        }

        public static implicit operator T(Extremum<T> extremum) => extremum.Value;

        public static implicit operator Extremum<T>((T value, int index) pair) => new Extremum<T> { Value = pair.value, Index = pair.index };

        public override string ToString() => Value.ToString();
    }
}
