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

-- 工人 (UserWorkerService)
CREATE TABLE [UserWorker] (
    [buyVipCount] int NOT NULL DEFAULT 0,
    [expireDays] int NOT NULL DEFAULT 0,
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [name] nvarchar(200) NULL,
    [tel] nvarchar(200) NULL,
    [pwd] nvarchar(200) NULL,
    [withdrawPwd] nvarchar(200) NULL,
    [salt] nvarchar(200) NULL,
    [avatar] nvarchar(200) NULL,
    [floatStatus] int NOT NULL DEFAULT 0,
    [areaName] nvarchar(200) NULL,
    [city] nvarchar(200) NULL,
    [workStatus] int NOT NULL DEFAULT 0,
    [trainScore] decimal(18,2) NOT NULL DEFAULT 0,
    [acceptOrderType] int NOT NULL DEFAULT 0,
    [sex] int NOT NULL DEFAULT 0,
    [status] int NOT NULL DEFAULT 0,
    [baseInfoStatus] int NOT NULL DEFAULT 0,
    [clothesStatus] int NOT NULL DEFAULT 0,
    [bondStatus] int NOT NULL DEFAULT 0,
    [firstSnap] int NOT NULL DEFAULT 0,
    [trainStatus] int NOT NULL DEFAULT 0,
    [baseInfoStatusMsg] nvarchar(200) NULL,
    [bondStatusMsg] nvarchar(200) NULL,
    [trainStatusMsg] nvarchar(200) NULL,
    [statusMsg] nvarchar(200) NULL,
    [bondTradeNo] nvarchar(200) NULL,
    [bondPayType] int NOT NULL DEFAULT 0,
    [createTime] datetime NOT NULL DEFAULT GETDATE(),
    [idCard] nvarchar(200) NULL,
    [imgIdCard1] nvarchar(200) NULL,
    [imgIdCard2] nvarchar(200) NULL,
    [imgIdCardBack] nvarchar(200) NULL,
    [imgIdCardBackInHand] nvarchar(200) NULL,
    [imgBaoxian] nvarchar(200) NULL,
    [mobileId] nvarchar(200) NULL,
    [totalBalance] decimal(18,2) NOT NULL DEFAULT 0,
    [onBalance] decimal(18,2) NOT NULL DEFAULT 0,
    [offBalance] decimal(18,2) NOT NULL DEFAULT 0,
    [totalAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [onAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [offAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [updateTime] datetime NULL,
    [isBlock] bit NOT NULL DEFAULT 0,
    [uniqCode] nvarchar(200) NULL,
    [thirdPartyIdWx] uniqueidentifier NULL,
    [thirdPartyIdZfb] uniqueidentifier NULL,
    [auditFaildType] int NOT NULL DEFAULT 0,
    [hasAnswerWj] int NOT NULL DEFAULT 0,
    [ImgIdCardInHand] nvarchar(200) NULL,
    [ImgHealthCard] nvarchar(200) NULL,
    [trainStatusWorker] int NOT NULL DEFAULT 0,
    [trainStatusWorkerMsg] nvarchar(200) NULL,
    [userLevel] int NOT NULL DEFAULT 0,
    [isVIPUser] bit NOT NULL DEFAULT 0,
    [isCompany] int NOT NULL DEFAULT 0,
    [isForever] int NOT NULL DEFAULT 0,
    [isCanWithdraw] int NOT NULL DEFAULT 0,
    [canSnap] int NOT NULL DEFAULT 0,
    [isSafe] int NOT NULL DEFAULT 0,
    [CompanyId] uniqueidentifier NULL,
    [HeartWorkTime] datetime NULL,
    [workerType] int NOT NULL DEFAULT 0,
    [FreeSnapCount] int NOT NULL DEFAULT 0,
    [SuggestCount] int NOT NULL DEFAULT 0,
    [ViolationCount] int NOT NULL DEFAULT 0,
    [TsCount] int NOT NULL DEFAULT 0,
    [SettledStatus] int NOT NULL DEFAULT 0,
    [WorkerQuality] int NOT NULL DEFAULT 0,
    [SettledStatusMsg] nvarchar(200) NULL,
    [SettledTradeNo] nvarchar(200) NULL,
    [SettledPayType] int NOT NULL DEFAULT 0,
    [schoolTime] datetime NULL,
    [serviceScore] decimal(18,2) NOT NULL DEFAULT 0,
    [monthSalary] decimal(18,2) NOT NULL DEFAULT 0,
    [monthFiveStarRate] decimal(18,2) NOT NULL DEFAULT 0,
    [monthOrderCount] int NOT NULL DEFAULT 0,
    [totalOrderCount] int NOT NULL DEFAULT 0,
    [yearServiceScore] decimal(18,2) NOT NULL DEFAULT 0,
    [yearSalary] decimal(18,2) NOT NULL DEFAULT 0,
    [yearFiveStarRate] decimal(18,2) NOT NULL DEFAULT 0,
    [snapRate] decimal(18,2) NOT NULL DEFAULT 0,
    [birthDay] datetime NULL,
    [openid_wx] nvarchar(200) NULL,
    [totalSnapCount] int NOT NULL DEFAULT 0,
    [completeRate] decimal(18,2) NOT NULL DEFAULT 0,
    [Ip] nvarchar(200) NULL,
    [monthcompleteRate] decimal(18,2) NOT NULL DEFAULT 0,
    [FaceImg] nvarchar(200) NULL,
    [DepositStatus] int NULL,
    [DepositBalance] decimal(18,2) NULL,
    [DepositStatusMsg] nvarchar(200) NULL
)
GO
