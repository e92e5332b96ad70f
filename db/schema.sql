-- Tables and columns that the jobs use, in SQL Server's dialect. start.sh loads this file on the
-- first start through the SQL Server stand-in (stubs/SqlServer), which rewrites it for MariaDB.

-- 设置 (SettingService: key/value rows, cached against the 'update-time' row)
CREATE TABLE [Setting] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [key] nvarchar(100) NOT NULL,
    [value] nvarchar(max) NULL,
    [remark] nvarchar(200) NULL
)
GO

-- 管理员 (ManagerService, ManagerUtils, login.aspx, ManagePage)
CREATE TABLE [manager] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [role_id] int NOT NULL DEFAULT 0,
    [user_name] nvarchar(100) NOT NULL,
    [password] nvarchar(100) NOT NULL,
    [salt] nvarchar(20) NOT NULL,
    [real_name] nvarchar(50) NULL,
    [areaname] nvarchar(50) NULL,
    [channel] nvarchar(50) NULL,
    [is_lock] int NOT NULL DEFAULT 0,
    [add_time] datetime NOT NULL DEFAULT GETDATE()
)
GO

-- 角色权限 (ManagerRoleService.Exists, ManagePage.ChkUserRole)
CREATE TABLE [RoleValue] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [role_id] int NOT NULL,
    [nav_name] nvarchar(100) NOT NULL,
    [action_type] nvarchar(100) NOT NULL
)
GO

-- 管理员操作日志 (ManagerLogService)
CREATE TABLE [ManagerLog] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [user_id] int NOT NULL,
    [user_name] nvarchar(100) NULL,
    [action_type] nvarchar(100) NULL,
    [remark] nvarchar(max) NULL,
    [user_ip] nvarchar(50) NULL,
    [add_time] datetime NOT NULL DEFAULT GETDATE(),
    [content_key] nvarchar(100) NULL,
    [contnet_category] int NOT NULL DEFAULT 0
)
GO

-- 司机会员购买记录 (UserVIPSnapBuyLogService)
CREATE TABLE [UserVIPSnapBuyLog] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [amount] decimal(18,2) NOT NULL DEFAULT 0,
    [orderTradeNo] nvarchar(100) NULL,
    [userVIPSettingCorrelationId] uniqueidentifier NULL,
    [serviceDays] int NOT NULL DEFAULT 0,
    [userId] uniqueidentifier NULL,
    [status] int NOT NULL DEFAULT 0,
    [city] nvarchar(50) NULL,
    [remorks] nvarchar(500) NULL,
    [createTime] datetime NOT NULL DEFAULT GETDATE(),
    [payType] int NOT NULL DEFAULT 0,
    [orderTypes] int NOT NULL DEFAULT 0
)
GO
