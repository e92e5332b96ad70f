/*
 * Stores one business-cooperation request per user, validating required fields first, and on first
 * submission notifies through WxService and a city-routed WeWork robot message. Callers get back
 * the request's Guid, a 32-character hex string, which GetBusinessCooperationQr takes; Info finds
 * the newest request by mobile.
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
    public class BusinessCooperationService
    {
        /// <summary>
        /// Fixed image URL handed out by GetBusinessCooperationQr for every guid.
        /// </summary>
        private string qrCodeUrl = "https://files.movehelp.example/imgs/20240525143831.jpg";
        /// <summary>
        /// 添加
        /// </summary>
        public string AddBusinessCooperation(AddBusinessCooperationRequest model, string userId)
        {
            // City, name and mobile are checked in that order before any database access; the
            // first blank or whitespace-only one throws BybExecptionExt.
            if (string.IsNullOrWhiteSpace(model.City)) { throw new BybExecptionExt($"城市为必填项"); }
            if (string.IsNullOrWhiteSpace(model.Name)) { throw new BybExecptionExt($"姓名为必填项"); }
            if (string.IsNullOrWhiteSpace(model.Mobile)) { throw new BybExecptionExt($"手机号为必填项"); }
            // Duplicates are judged by user id alone, not mobile, and a repeat call returns the
            // existing Guid so the caller sees the same key every time.
            var businessCooperation = DbHelper.CurrentDb.FirstOrDefault<BusinessCooperation>("select top 1 * from BusinessCooperation where UserId=@UserId", new { UserId = userId });
            if (businessCooperation != null)
            {
                return businessCooperation.Guid;
            }
            var bu = new BusinessCooperation()
            {
                Guid = Guid.NewGuid().ToString("N"),
                CreateDate = DateTime.Today,
                CreateTime = DateTime.Now,
                City = model.City,
                Content = model.Content,
                HandlerResult = string.Empty,
                IsHandler = false,
                Mobile = model.Mobile,
                Name = model.Name,
                Type = model.Type,
                UserId = userId,
            };
            DbHelper.CurrentDb.Insert(bu);
            // Notices run only for a new row and after the insert, so a throwing notice leaves the
            // row stored.
            new WxService().PushBusinessCooperationMsg(bu.UserId, bu.Name, bu.Type, bu.Guid);
            string contentstr = $"<font color=\"comment\">推送类型：</font><font>商业合作</font>\n" +
            $"<font color=\"comment\">手机号：</font><font>" + bu.Mobile + "</font>\n" +
            $"<font color=\"comment\">时间：</font>\n<font color=\"warning\">{bu.CreateTime.ToString("yyyy-MM-dd HH:mm:ss")}</font>\n" +
            $"[查看详情](" + $"https://mg.movehelp.example/pushhtml/BusinessCooperation.html?mobile={bu.Mobile}" + ")";
            WeWorkHelper.SendMoveHourceRoobotMsg(bu.City, contentstr);
            return bu.Guid;
        }

        //获取个人二维码
        public string GetBusinessCooperationQr(string guid)
        {
            var bc = DbHelper.CurrentDb.FirstOrDefault<BusinessCooperation>("select top 1 * from BusinessCooperation where Guid=@Guid", new { Guid = guid });
            return qrCodeUrl;
        }

        /// <summary>
        /// 是否添加过
        /// </summary>
        public BusinessCooperation Info(string mobile)
        {
            return DbHelper.CurrentDb.FirstOrDefault<BusinessCooperation>("select * from BusinessCooperation where Mobile=@Mobile order by Id desc", new { Mobile = mobile });
        }
    }
}
