/*
 * Sends scheduled push messages whose send time has passed and marks each as sent. For push types
 * 1 and 3, it gathers device ids by city from shippers, drivers and workers according to getType.
 * It saves the message through MessageService and logs it, then pushes to the device ids in groups
 * produced by JpushFilter. Every due row is set to status 1 after it is handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Garletix.Content.Service;
using Garletix.Repository;
using Garletix.Common;
using WxPayAPI;

namespace Garletix.Content.Service
{
	/// <summary>
	/// 计划推送服务
	/// </summary>
	public class TimingMessageService: ServiceBase<Model.TimingMessage>
	{
		/// <summary>
		/// 添加数据
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public void Add(Model.TimingMessage model)
		{
			Insert(model);
		}

		/// <summary>
		/// 发送定时消息
		/// </summary>
		public void SendTimingMessage()
		{
			// Only unsent rows (status 0) whose sendTime is not after the database clock are
			// loaded.
			var sql = $" SELECT * FROM TimingMessage where sendTime<=getdate() and status=0 ";
			List <Model.TimingMessage> list = Query<Model.TimingMessage>(sql).ToList();
			foreach(var item in list)
            {
				// The send time is checked again against the application clock, and a row that
				// fails this check is left at status 0 for a later run.
				if (item.sendTime<=DateTime.Now)
				{
					bool pushResult = false;
					// Only sendType 1 or 3 triggers a push. Other send types are just marked sent
					// below.
					if (item.sendType == 1||item.sendType==3)
					{
						bool onlineonly = true;
						long timeToLive = 120;
						// In development, onlineonly is turned off so that offline devices are
						// also targeted.
						if(ConfigService.IsDev==true)
                        {
							onlineonly = false;
						}
						string[] aliascode = null;
						List<string> client = new List<string>();
                        if (item.getType == 1 || item.getType == 3)
                        {
							List<Model.UserShipper> list1 = new List<Model.UserShipper>();
							if (!string.IsNullOrEmpty(item.areaName))
							{
								list1 = new UserShipperService().GetUserListByCity(item.areaName);
								// Device ids that are empty, the text "null", or null are dropped
								// and duplicates removed within this group. aliascode is
								// overwritten for each group, while client keeps adding, so an id
								// found in two groups appears twice.
								aliascode = list1.Where(p => p.mobileId != "" && p.mobileId != "null").Select(p => p.mobileId).Distinct().ToArray().Where(s => s != null).ToArray();
								client.AddRange(aliascode);
							}
						}
						if (item.getType == 2 || item.getType == 3)
						{
							List<Model.UserBusiness> list2 = new List<Model.UserBusiness>();
							if (!string.IsNullOrEmpty(item.areaName))
							{
								// Drivers are filtered by the message's carCode as well as the
								// city, with "-1" passed as the third argument.
								list2 = new UserBusinessService().GetUserListByCity(item.areaName,item.carCode,"-1");
								aliascode = list2.Where(p => p.mobileId != "" && p.mobileId != "null").Select(p => p.mobileId).Distinct().ToArray().Where(s => s != null).ToArray();
								client.AddRange(aliascode);
							}
						}
						if (item.getType == 4 || item.getType == 3)
						{
							List<Model.UserWorker> list3 = new List<Model.UserWorker>();
							if (!string.IsNullOrEmpty(item.areaName))
							{
								list3 = new UserWorkerService().GetUserListByCity(item.areaName,item.carCode);
								aliascode = list3.Where(p => p.mobileId != "" && p.mobileId != "null").Select(p => p.mobileId).Distinct().ToArray().Where(s => s != null).ToArray();
								client.AddRange(aliascode);
							}
						}
						// With no recipient ids, nothing is saved or pushed, but the row is still
						// marked sent.
						if (client.Any())
                        {
							new MessageService().Save(item);
							// Exceptions while building the debug log are swallowed so that
							// logging cannot stop the push.
							try
							{
								StringBuilder strMsg = new StringBuilder();
								strMsg.Append("推送后台系统消息：\r\n");
								strMsg.AppendFormat("推送内容:{0}\r\n", item.content);
                        {
									// A getType of 3 is logged as all three ends, and
									// recipients of all three ends are collected for it above.
									strMsg.AppendFormat("推送端:{0}\r\n", item.getType==1? "c端" : item.getType == 4? "工人端" : item.getType == 2 ? "司机端" : "三端");
								}
								strMsg.AppendFormat("推送数量:{0}\r\n", client.Count());
								strMsg.AppendFormat("client:{0}\r\n", string.Join(",", client));
								Log.Debug("TimingMessage", strMsg.ToString());
							}
							catch
							{ 
							}
							// JpushFilter turns the full id list into batches, and each batch is
							// pushed separately.
							var alids= new JpushFilter().GetPushItemList(client.ToArray());
							foreach (var j in alids)
							{
								switch (item.getType)
								{
									case 1:
										pushResult = Jpush.PushMessageToAll(item.content, "1", null, timeToLive, onlineonly, j);
										break;
									case 2:
										pushResult = Jpush.PushMessageToAll(item.content, "2", null, timeToLive, onlineonly, j);
										break;
									case 4:
										pushResult = Jpush.PushMessageToAll(item.content, "3", null, timeToLive, onlineonly, j);
										break;
									// For getType 3 the same content is pushed to targets "2", "1"
									// and "3" in turn. pushResult keeps only the last call's
									// result.
									case 3:
										pushResult = Jpush.PushMessageToAll(item.content, "2", null, timeToLive, onlineonly, j);
										pushResult = Jpush.PushMessageToAll(item.content, "1", null, timeToLive, onlineonly, j);
										pushResult = Jpush.PushMessageToAll(item.content, "3", null, timeToLive, onlineonly, j);
										break;
								}
								// Only successful pushes are logged.
								if (pushResult)
								{
									StringBuilder strMsg = new StringBuilder();
									strMsg.Append("推送后台系统消息：\r\n");
									strMsg.AppendFormat("推送内容:{0}\r\n", item.content);
									strMsg.AppendFormat("是否推送成功{0}\r\n", pushResult);
									Log.Debug("TimingMessage", strMsg.ToString());
								}
							}
						}
					}
					// Status is set to 1 whether or not a push succeeded, so the row is not picked
					// up again.
					Execute(" update TimingMessage set status=1 where id=@0 ",item.id);
				}
            }
		}
	}
} 
