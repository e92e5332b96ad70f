/*
 * Request log record with client IP, URL, request data and headers, response data, user name and
 * duration in seconds, plus separate CreateDate and CreateTime stamps.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    public class LogModel
    {
        public Int64 Id { get; set; }
        public String ClientIp { get; set; }
        public String RequestUrl { get; set; }
        public String RequestData { get; set; }
        public String RequestHeaders { get; set; }
        public String ResponseData { get; set; }
        public String UserName { get; set; }
        public decimal DurationSecond { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime CreateTime { get; set; }


    }
}
