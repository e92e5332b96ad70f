using System;
using System.Net;


namespace Garletix.Common.TianjinUtils
{
    /// <summary>
    /// Chooses whether a response is returned as a string or as a byte array.
    /// </summary>
    public enum ResultType
    {
        //返回字符串
        String,

        //返回字符型数组
        Byte
    }

    /// <summary>
    /// Chooses whether cookies are returned as a string or as a CookieCollection.
    /// </summary>
    public enum ResultCookieType
    {
        //返回字符串
        String,

        //CookieCollection格式的Cookie集合
        CookieCollection
    }

    /// <summary>
    /// Post提交数据方式
    /// </summary>
    public enum PostDataType
    {
        //字符串，如(a%3Dxxx%26b%3Dxxx类型)  
        String,

        //Byte类型数据
        Byte,

        //需要上传的文件路径
        FilePath
    }
}
