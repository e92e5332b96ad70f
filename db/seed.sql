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

-- the first admin account (user admin): added with the sign-in issue
