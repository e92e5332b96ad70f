namespace Garletix.Common
{
    /// <summary>
    /// 自定义比较委托
    /// </summary>
    public delegate bool EqualsComparer<T>(T x, T y);
}
