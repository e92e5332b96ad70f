/*
 * Saves a large-relocation request at most once per user or mobile number, then announces each new
 * one through WxService and a WeWork robot message chosen by city. Info reads back the newest
 * request stored for a mobile number.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Garletix.Common;
using Garletix.Common.Cyvaria;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class BigMoveLogService
    {
        /// <summary>
        /// 添加
        /// </summary>
        public bool Add(AddBigMoveLogRequest model, string userId)
        {
            // A row matching either the user id or the mobile counts as already submitted, so the
            // method returns true with nothing inserted and nothing sent.
            var bigMoveLog = DbHelper.CurrentDb.FirstOrDefault<BigMoveLog>("select * from BigMoveLog where UserId=@UserId or Mobile=@Mobile", new { UserId = userId, Mobile = model.Mobile });
            if (bigMoveLog != null )
            {
                return true;
            }
            var bigmove = new BigMoveLog()
            {
                City = model.City,
                CreateDate = DateTime.Today,
                CreateTime = DateTime.Now,
                Company = model.Company,
                Content = model.Content,
                Mobile = model.Mobile,
                Name = model.Name,
                Remark = string.Empty,
                UserId = userId
            };
            // The row is inserted before any notice goes out; if a notice call throws, the row
            // stays stored and the exception reaches the caller.
            DbHelper.CurrentDb.Insert(bigmove);
            new WxService().PushBigMoveLogMsg(bigmove.Name, "大型搬迁", userId);
            string contentstr = $"<font color=\"comment\">推送类型：</font><font>大型搬迁</font>\n" +
             $"<font color=\"comment\">手机号：</font><font>" + bigmove.Mobile + "</font>\n" +
             $"<font color=\"comment\">时间：</font>\n<font color=\"warning\">{bigmove.CreateTime.ToString("yyyy-MM-dd HH:mm:ss")}</font>\n" +
             $"[查看详情](" + $"https://mg.movehelp.example/pushhtml/BigMoveLog.html?mobile={bigmove.Mobile}" + ")";
            WeWorkHelper.SendMoveHourceRoobotMsg(bigmove.City, contentstr);
            return true;
        }

        /// <summary>
        /// 是否添加过
        /// </summary>
        public BigMoveLog Info(string mobile)
        {
            // Newest row first by Id; null when the mobile has none.
            return DbHelper.CurrentDb.FirstOrDefault<BigMoveLog>("select * from BigMoveLog where Mobile=@Mobile order by Id desc", new { Mobile = mobile });

        }
    }
}
