/*
 * Immutable pair of a keyword and the position where a search found it in the text; both values
 * are set by the constructor and can only be read afterwards.
 */
namespace Garletix.Common.FilterKeywords
{
    /// <summary>
    /// 关键词查找结果：关键词在文本中的位置和关键词本身
    /// </summary>
    public struct StringSearchResult
    {
        /// <summary>
        /// 在文本中的起始位置
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// 找到的关键词
        /// </summary>
        public string Keyword { get; }

        public StringSearchResult(int index, string keyword)
        {
            Index = index;
            Keyword = keyword;
        }
    }
}
