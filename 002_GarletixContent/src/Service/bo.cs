namespace Garletix.Content.Service
{
    /// <summary>
    /// 查询参数：值通过命名参数 @baseinfostatus 传入 SQL
    /// </summary>
    public class bo<T>
    {
        public bo(T baseinfostatus)
        {
            this.baseinfostatus = baseinfostatus;
        }

        /// <summary>
        /// 认证状态
        /// </summary>
        public T baseinfostatus { get; set; }
    }
}
