/*
 * Holds global settings: the list of database column types treated as very large strings for
 * code-first mapping, and two assignable delegates that produce custom snowflake IDs, one of them
 * for clock errors.
 */
using System;

namespace Garletix.Content.Service
{
    public class StaticConfig
    {
        /// <summary>
        /// 全局CodeFirst超大字符串类型包括sqlserver,mysql,postgresql,oracle
        /// </summary>
        public const string CodeFirst_BigString = "varcharmax,longtext,text,clob";

        /// <summary>
        /// 自定义雪花ID值(60位的日期值)
        /// </summary>
        public static Func<long> CustomSnowFlakeFunc;

        /// <summary>
        /// 自定义雪花ID值(系统时间异常的时候返回)
        /// 雪花/MongoID是基于UNIX时间戳以及自增数字生成的，如果系统时间被回拨或向后调大，可能会生成重复的ID。
        /// </summary>
        public static Func<long> CustomSnowFlakeTimeErrorFunc;
    }
}
