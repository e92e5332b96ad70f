-- First data, in SQL Server's dialect, loaded after db/schema.sql through the SQL Server stand-in.

-- the settings that manager/sys_set.aspx reads (SettingService.GetValues)
INSERT INTO [Setting] ([key], [value], [remark]) VALUES
    ('web:tel', '', NULL),
    ('web:email', '', NULL),
    ('web:bank', '', NULL),
    ('web:bank1', '', NULL),
    ('web:bankno', '', NULL),
    ('web:account', '', NULL),
    ('web:percen', '0', NULL),
    ('web:open', '1', NULL),
    ('update-time', '2024-01-01 00:00:00', '最后更新时间')
GO

-- the first admin account: user admin, password admin888. password = DESEncrypt.Encrypt("admin888", salt)
-- of 001_GarletixCommon (what ManagerService.GetModel(user, pwd, true) compares)
INSERT INTO [manager] ([role_id], [user_name], [password], [salt], [real_name], [areaname], [channel], [is_lock]) VALUES
    (1, 'admin', '094B625E33C9D333A48820485A740A31', 'ZYP1BJVF', '管理员', '', '', 0)
GO

-- its role's rights that the pages check (ManagePage.ChkAdminLevel / ChkInsideUserRole)
INSERT INTO [RoleValue] ([role_id], [nav_name], [action_type]) VALUES
    (1, 'withdraw_list', 'View'),
    (1, 'followuser_list', 'View'),
    (1, 'order_list', 'Edit')
GO

-- the chat settings row that cyvaria/im/Config.aspx reads and updates (chat off until turned on)
INSERT INTO [Im_Config] ([IsEnable], [EnableCitys], [OpenCitys], [IsRateLimit], [AllMessageCount], [TimeWindow], [TimeMaxMessageCount]) VALUES
    (0, 0, '', 0, 0, 0, 0)
GO
