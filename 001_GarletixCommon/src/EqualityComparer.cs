/*
 * Adapts an EqualsComparer<T> delegate into an IEqualityComparer<T>, so LINQ methods such as
 * Distinct can compare items by a custom rule.
 */
using System.Collections.Generic;

namespace Garletix.Common
{
    /// <summary>
    /// 用EqualsComparer委托比较两个对象是否相等，用于Distinct等
    /// </summary>
    public class EqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly EqualsComparer<T> equals;

        public EqualityComparer(EqualsComparer<T> equals)
        {
            this.equals = equals;
        }

        public bool Equals(T x, T y)
        {
            // The result is whatever the delegate returns; null arguments are passed to it
            // unchanged.
            return equals(x, y);
        }

        /// <summary>
        /// 不知道比较的是哪些字段，所以哈希一律相同，由Equals判断
        /// </summary>
        public int GetHashCode(T obj)
        {
            // With every hash equal, hashed lookups must compare each item against all the kept
            // ones, so Distinct over n items can call equals about n²/2 times.
            return 0;
        }
    }
}
