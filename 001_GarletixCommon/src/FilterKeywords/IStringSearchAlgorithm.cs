/*
 * Defines a keyword search over text: a settable keyword list, then queries for all matches, the
 * first match, or whether any matches.
 */
using System.Collections.Generic;

namespace Garletix.Common.FilterKeywords
{
    /// <summary>
    /// 关键词过滤接口
    /// </summary>
    interface IStringSearchAlgorithm
    {
        string[] Keywords { get; set; }

        List<StringSearchResult> FindAll(string text);

        StringSearchResult FindFirst(string text);

        bool ContainsAny(string text);
    }
}
