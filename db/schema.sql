-- Tables and columns that the site uses, in SQL Server's dialect. start.sh loads this file on the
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

-- 会员服务的起止时间 (UserVIPSettingCorrelationService)
CREATE TABLE [UserVIPSettingCorrelation] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [userId] uniqueidentifier NULL,
    [userVIPSettingId] uniqueidentifier NULL,
    [userVIPGroupSettingId] uniqueidentifier NULL,
    [startTime] datetime NOT NULL DEFAULT GETDATE(),
    [endTime] datetime NOT NULL DEFAULT GETDATE(),
    [serviceDays] decimal(18,2) NOT NULL DEFAULT 0,
    [createTime] datetime NOT NULL DEFAULT GETDATE(),
    [amount] decimal(18,2) NOT NULL DEFAULT 0,
    [orderTypes] int NOT NULL DEFAULT 0,
    [capatity] nvarchar(100) NULL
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
    [validateStatus] int NOT NULL DEFAULT 0, [isValidate] bit NOT NULL DEFAULT 0,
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

-- 省市区 (CityService: 各列表页按编号取城市名)
CREATE TABLE [City] (
    [id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [name] nvarchar(max) NULL,
    [level] int NOT NULL DEFAULT 0,
    [qr1] nvarchar(max) NULL,
    [qr2] nvarchar(max) NULL,
    [shorturl1] nvarchar(max) NULL,
    [shorturl2] nvarchar(max) NULL,
    [isOpenDriverQr] int NOT NULL DEFAULT 0,
    [isOpenWorkerQr] int NOT NULL DEFAULT 0,
    [byname] nvarchar(max) NULL
)
GO

-- 订单 (OrderService 与订单、区域长、抖音、广告渠道等页面；GeoLocation 不在模型中，区域长面板按它算距离)
CREATE TABLE [Order] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [orderNo] nvarchar(max) NULL,
    [friendIds] nvarchar(max) NULL,
    [totalDistance] decimal(18,2) NOT NULL DEFAULT 0,
    [businessDistance] decimal(18,2) NOT NULL DEFAULT 0,
    [totalAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [supplyNotePic] nvarchar(max) NULL,
    [supplyNote] nvarchar(max) NULL,
    [payAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [userDiscount] uniqueidentifier NULL,
    [discountAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [createTime] datetime NULL,
    [finishTime] datetime NULL,
    [isPay] int NOT NULL DEFAULT 0,
    [checkedCount] int NOT NULL DEFAULT 0,
    [vipCount] int NOT NULL DEFAULT 0,
    [carType] int NOT NULL DEFAULT 0,
    [paidCheck] int NOT NULL DEFAULT 0,
    [bookType] int NOT NULL DEFAULT 0,
    [bookTime] datetime NULL,
    [checkTime] datetime NULL,
    [areaName] nvarchar(max) NULL,
    [valcity] nvarchar(max) NULL,
    [countryName] nvarchar(max) NULL,
    [shipperId] uniqueidentifier NULL,
    [shipperName] nvarchar(max) NULL,
    [businessId] uniqueidentifier NULL,
    [businessName] nvarchar(max) NULL,
    [remark] nvarchar(max) NULL,
    [remark2] nvarchar(max) NULL,
    [startAddress] nvarchar(max) NULL,
    [endAddress] nvarchar(max) NULL,
    [shipperTel] nvarchar(max) NULL,
    [companyId] nvarchar(max) NULL,
    [specialworkerids] nvarchar(max) NULL,
    [orderUserType] int NOT NULL DEFAULT 0,
    [businessTel] nvarchar(max) NULL,
    [isInvoice] bit NOT NULL DEFAULT 0,
    [alterTimeStatus] int NOT NULL DEFAULT 0,
    [lng] decimal(18,2) NOT NULL DEFAULT 0,
    [lat] decimal(18,2) NOT NULL DEFAULT 0,
    [payTypePre] int NOT NULL DEFAULT 0,
    [transNoPre] nvarchar(max) NULL,
    [payTimePre] datetime NULL,
    [payType] int NOT NULL DEFAULT 0,
    [transNo] nvarchar(max) NULL,
    [payTime] datetime NULL,
    [cancelStatus] int NOT NULL DEFAULT 0,
    [priceDetails] nvarchar(max) NULL,
    [evaluateID] uniqueidentifier NULL,
    [StartAddressesLng] decimal(18,2) NOT NULL DEFAULT 0,
    [StartAddressesLat] decimal(18,2) NOT NULL DEFAULT 0,
    [EndAddressesLng] decimal(18,2) NOT NULL DEFAULT 0,
    [EndAddressesLat] decimal(18,2) NOT NULL DEFAULT 0,
    [TerminalType] int NOT NULL DEFAULT 0,
    [changeStatusNote] nvarchar(max) NULL,
    [SnapOrderTime] datetime NULL,
    [CancelRemarks] nvarchar(max) NULL,
    [snapDriverIds] nvarchar(max) NULL,
    [departureTime] datetime NULL,
    [businessArrivedTime] datetime NULL,
    [SpecialBusinessId] uniqueidentifier NULL,
    [OrderTypes] int NOT NULL DEFAULT 0,
    [IsUsedWorkerOrder] int NOT NULL DEFAULT 0,
    [SystemOrder] int NOT NULL DEFAULT 0,
    [survivalState] int NOT NULL DEFAULT 0,
    [survivalRemark] nvarchar(max) NULL,
    [needManual] int NOT NULL DEFAULT 0,
    [CanServicesPeopleCount] int NOT NULL DEFAULT 0,
    [manualPrice] decimal(18,2) NOT NULL DEFAULT 0,
    [status] int NOT NULL DEFAULT 0,
    [cancelCount] int NOT NULL DEFAULT 0,
    [freight] decimal(18,2) NOT NULL DEFAULT 0,
    [packageAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [carNo] nvarchar(max) NULL,
    [workAddress] nvarchar(max) NULL,
    [stopAddress] nvarchar(max) NULL,
    [workAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [serviceTime] datetime NULL,
    [ArrivedStopAdressTime] datetime NULL,
    [LeaveStopAdressTime] datetime NULL,
    [serviceCompletedTime] datetime NULL,
    [workLoadingTime] datetime NULL,
    [workLoadCompletedTime] datetime NULL,
    [workUnloadingTime] datetime NULL,
    [workUnloadCompletedTime] datetime NULL,
    [GroupId] uniqueidentifier NULL,
    [isCarGroupOrder] int NOT NULL DEFAULT 0,
    [IsArrivedStopAdress] bit NOT NULL DEFAULT 0,
    [CarGroup] int NOT NULL DEFAULT 0,
    [IsMarketOrder] bit NOT NULL DEFAULT 0,
    [CarCount] int NOT NULL DEFAULT 0,
    [OrderFeatureDic] nvarchar(max) NULL,
    [OrderFeatureDic2] nvarchar(max) NULL,
    [WorkerPic] nvarchar(max) NULL,
    [ClothesPic] nvarchar(max) NULL,
    [clothesCheckStatus] int NOT NULL DEFAULT 0,
    [PreAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [SnapLng] decimal(18,2) NOT NULL DEFAULT 0,
    [SnapLat] decimal(18,2) NOT NULL DEFAULT 0,
    [CheckStatus] int NOT NULL DEFAULT 0,
    [ParentId] uniqueidentifier NULL,
    [GrandpaId] uniqueidentifier NULL,
    [SumBonus] decimal(18,2) NOT NULL DEFAULT 0,
    [cancleTime] datetime NULL,
    [IsSetCancleTime] bit NOT NULL DEFAULT 0,
    [ReasonType] int NOT NULL DEFAULT 0,
    [StartAddressFloor] int NOT NULL DEFAULT 0,
    [EndAddressFloor] int NOT NULL DEFAULT 0,
    [MoveHomeType] int NOT NULL DEFAULT 0,
    [CallPolice] int NOT NULL DEFAULT 0,
    [PoliceTime] datetime NULL,
    [PoliceLng] decimal(18,2) NOT NULL DEFAULT 0,
    [PoliceLat] decimal(18,2) NOT NULL DEFAULT 0,
    [LockStatus] int NOT NULL DEFAULT 0,
    [channel] nvarchar(max) NULL,
    [channelType] nvarchar(max) NULL,
    [channelPos] nvarchar(max) NULL,
    [isNeedInvoice] int NOT NULL DEFAULT 0,
    [addMoveHomePrice] decimal(18,2) NOT NULL DEFAULT 0,
    [initOnePrice] decimal(18,2) NOT NULL DEFAULT 0,
    [checkOnePrice] decimal(18,2) NOT NULL DEFAULT 0,
    [calPrice] decimal(18,2) NOT NULL DEFAULT 0,
    [AccepptDealPrice] bit NOT NULL DEFAULT 0,
    [payTurn] int NOT NULL DEFAULT 0,
    [OffLine] int NOT NULL DEFAULT 0,
    [IsMatchOrder] int NOT NULL DEFAULT 0,
    [TelRecord] nvarchar(max) NULL,
    [RemarkTag] nvarchar(max) NULL,
    [FollowOrder] int NOT NULL DEFAULT 0,
    [FollowUser] nvarchar(max) NULL,
    [SysTel] int NOT NULL DEFAULT 0,
    [TelUserCount] int NOT NULL DEFAULT 0,
    [Ip] nvarchar(max) NULL,
    [InvalidOrder] int NOT NULL DEFAULT 0,
    [PartnerCount] int NOT NULL DEFAULT 0,
    [reviewStatus] int NOT NULL DEFAULT 0,
    [reviewStatusMsg] nvarchar(max) NULL,
    [unitCount] int NOT NULL DEFAULT 0,
    [unitName] nvarchar(max) NULL,
    [capatity] nvarchar(max) NULL,
    [isNeedDriver] int NOT NULL DEFAULT 0,
    [allowPhoto] int NOT NULL DEFAULT 0,
    [allowOtherCar] int NOT NULL DEFAULT 0,
    [AreaUserId] nvarchar(max) NULL,
    [MajorRemark] nvarchar(max) NULL,
    [IsAreaUserLock] bit NOT NULL DEFAULT 0,
    [SceneMobile] nvarchar(max) NULL,
    [IsPartnerOrder] bit NOT NULL DEFAULT 0,
    [clothesUploadTime] datetime NULL,
    [GeoLocation] geography NULL
)
GO

-- 司机 (UserBusinessService)
CREATE TABLE [UserBusiness] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [openid_apple] nvarchar(max) NULL,
    [name] nvarchar(max) NULL,
    [tel] nvarchar(max) NULL,
    [pwd] nvarchar(max) NULL,
    [withdrawPwd] nvarchar(max) NULL,
    [salt] nvarchar(max) NULL,
    [avatar] nvarchar(max) NULL,
    [areaName] nvarchar(max) NULL,
    [city] nvarchar(max) NULL,
    [workStatus] int NOT NULL DEFAULT 0,
    [acceptOrderType] int NOT NULL DEFAULT 0,
    [DrivingRegTime] nvarchar(max) NULL, [DrivingCarName] nvarchar(max) NULL, [BrandName] nvarchar(max) NULL, [DriverCardEndTime] nvarchar(max) NULL, [DriverCarLevel] nvarchar(max) NULL, [FaceImg] nvarchar(max) NULL,
    [sex] int NOT NULL DEFAULT 0,
    [status] int NOT NULL DEFAULT 0,
    [baseInfoStatus] int NOT NULL DEFAULT 0,
    [bondStatus] int NOT NULL DEFAULT 0,
    [trainStatus] int NOT NULL DEFAULT 0,
    [baseInfoStatusMsg] nvarchar(max) NULL,
    [bondStatusMsg] nvarchar(max) NULL,
    [trainStatusMsg] nvarchar(max) NULL,
    [statusMsg] nvarchar(max) NULL,
    [bondTradeNo] nvarchar(max) NULL,
    [bondPayType] int NOT NULL DEFAULT 0,
    [perPrice] real NOT NULL DEFAULT 0,
    [unitname] nvarchar(max) NULL,
    [carType] int NOT NULL DEFAULT 0,
    [carNo] nvarchar(max) NULL,
    [driveNo] nvarchar(max) NULL,
    [createTime] datetime NULL,
    [idCard] nvarchar(max) NULL,
    [imgIdCard1] nvarchar(max) NULL,
    [imgIdCard2] nvarchar(max) NULL,
    [imgJiashi] nvarchar(max) NULL,
    [imgXingshi] nvarchar(max) NULL,
    [imgCarNo] nvarchar(max) NULL,
    [imgBaoxian] nvarchar(max) NULL,
    [clothesStatus] int NOT NULL DEFAULT 0,
    [imgIdCardBack] nvarchar(max) NULL,
    [imgIdCardBackInHand] nvarchar(max) NULL,
    [mobileId] nvarchar(max) NULL,
    [totalBalance] decimal(18,2) NOT NULL DEFAULT 0,
    [onBalance] decimal(18,2) NOT NULL DEFAULT 0,
    [offBalance] decimal(18,2) NOT NULL DEFAULT 0,
    [totalAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [onAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [offAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [awardParentAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [getAwardAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [inviteDriverCount] int NOT NULL DEFAULT 0,
    [getAwardBalance] decimal(18,2) NOT NULL DEFAULT 0,
    [parentId] uniqueidentifier NULL,
    [DriverCardStatus] int NOT NULL DEFAULT 0,
    [DrivingCardStatus] int NOT NULL DEFAULT 0,
    [isCanManaul] int NOT NULL DEFAULT 0,
    [carNoCreateTime] datetime NULL,
    [updateTime] datetime NULL,
    [isBlock] bit NOT NULL DEFAULT 0,
    [validateStatus] int NOT NULL DEFAULT 0,
    [isValidate] bit NOT NULL DEFAULT 0,
    [carAttribute] int NOT NULL DEFAULT 0,
    [carFeatureDic] nvarchar(max) NULL,
    [capatity] nvarchar(max) NULL,
    [uniqCode] nvarchar(max) NULL,
    [thirdPartyIdWx] uniqueidentifier NULL,
    [thirdPartyIdZfb] uniqueidentifier NULL,
    [imgDegreeAngle] nvarchar(max) NULL,
    [imgRoadTransport] nvarchar(max) NULL,
    [auditFaildType] int NOT NULL DEFAULT 0,
    [ImgIdCardInHand] nvarchar(max) NULL,
    [ImgHealthCard] nvarchar(max) NULL,
    [trainStatusWorker] int NOT NULL DEFAULT 0,
    [trainStatusWorkerMsg] nvarchar(max) NULL,
    [userLevel] int NOT NULL DEFAULT 0,
    [isVIPUser] bit NOT NULL DEFAULT 0,
    [isCompany] int NOT NULL DEFAULT 0,
    [CompanyId] uniqueidentifier NULL,
    [HeartWorkTime] datetime NULL,
    [DriverQuality] int NOT NULL DEFAULT 0,
    [serviceStatus] int NOT NULL DEFAULT 0,
    [serviceStatusMsg] nvarchar(max) NULL,
    [serviceTradeNo] nvarchar(max) NULL,
    [servicePayType] int NOT NULL DEFAULT 0,
    [SettledStatus] int NOT NULL DEFAULT 0,
    [SettledStatusMsg] nvarchar(max) NULL,
    [SettledTradeNo] nvarchar(max) NULL,
    [SettledPayType] int NOT NULL DEFAULT 0,
    [SchoolTime] datetime NULL,
    [serviceScore] decimal(18,2) NOT NULL DEFAULT 0,
    [monthSalary] decimal(18,2) NOT NULL DEFAULT 0,
    [monthFiveStarRate] decimal(18,2) NOT NULL DEFAULT 0,
    [monthOrderCount] int NOT NULL DEFAULT 0,
    [totalOrderCount] int NOT NULL DEFAULT 0,
    [yearServiceScore] decimal(18,2) NOT NULL DEFAULT 0,
    [yearSalary] decimal(18,2) NOT NULL DEFAULT 0,
    [yearFiveStarRate] decimal(18,2) NOT NULL DEFAULT 0,
    [snapRate] decimal(18,2) NOT NULL DEFAULT 0,
    [alowOtherCar] int NOT NULL DEFAULT 0,
    [openid_wx] nvarchar(max) NULL,
    [OrderTypes] int NOT NULL DEFAULT 0,
    [FreeSnapCount] int NOT NULL DEFAULT 0,
    [FreeSnapCount2] int NOT NULL DEFAULT 0,
    [totalSnapCount] int NOT NULL DEFAULT 0,
    [completeRate] decimal(18,2) NOT NULL DEFAULT 0,
    [Ip] nvarchar(max) NULL,
    [monthcompleteRate] decimal(18,2) NOT NULL DEFAULT 0
)
GO


CREATE TABLE [OrderTransactionLog] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [transactionNo] nvarchar(max) NULL,
    [orderNo] nvarchar(max) NULL,
    [status] int NOT NULL DEFAULT 0,
    [flag] nvarchar(max) NULL,
    [cartypeIds] nvarchar(max) NULL,
    [insertTime] datetime NULL,
    [ordertypes] int NOT NULL DEFAULT 0,
    [sku] nvarchar(max) NULL,
    [payAmount] decimal(18,2) NULL,
    [isRefund] bit NOT NULL DEFAULT 0,
    [refundTime] datetime NULL,
    [outno] nvarchar(max) NULL
)
GO

CREATE TABLE [WorkerTypeDictionary] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [code] int NOT NULL DEFAULT 0,
    [name] nvarchar(max) NULL,
    [picture] nvarchar(max) NULL,
    [picture1] nvarchar(max) NULL,
    [picture2] nvarchar(max) NULL,
    [content] nvarchar(max) NULL,
    [insertTime] datetime NULL,
    [updateTime] datetime NULL,
    [serverDesc] nvarchar(max) NULL,
    [isCanServicesItem] int NOT NULL DEFAULT 0,
    [status] int NOT NULL DEFAULT 0,
    [CanServicesMinPeopleCount] int NOT NULL DEFAULT 0,
    [CanServicesMaxPeopleCount] int NOT NULL DEFAULT 0,
    [remorks] nvarchar(max) NULL,
    [remorks2] nvarchar(max) NULL,
    [CanServicesDefaultPeopleCount] int NOT NULL DEFAULT 0,
    [SLoganConfig] nvarchar(max) NULL
)
GO

CREATE TABLE [ScanOrder] (
    [Id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [no] nvarchar(max) NULL,
    [userId] uniqueidentifier NULL,
    [starAddress] nvarchar(max) NULL,
    [endAddress] nvarchar(max) NULL,
    [tel] nvarchar(max) NULL,
    [amount] decimal(18,2) NOT NULL DEFAULT 0,
    [createTime] datetime NULL,
    [payCount] int NOT NULL DEFAULT 0
)
GO

CREATE TABLE [AccountLog] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [orderNo] nvarchar(max) NULL,
    [userId] uniqueidentifier NULL,
    [type] int NOT NULL DEFAULT 0,
    [giveby] int NOT NULL DEFAULT 0,
    [amount] decimal(18,2) NOT NULL DEFAULT 0,
    [createTime] datetime NULL,
    [fromUser] nvarchar(max) NULL,
    [remark] nvarchar(max) NULL,
    [brokerage] decimal(18,2) NOT NULL DEFAULT 0,
    [parentId] uniqueidentifier NULL,
    [fromName] nvarchar(max) NULL,
    [parentName] nvarchar(max) NULL,
    [onAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [offAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [totalBalance] decimal(18,2) NOT NULL DEFAULT 0,
    [outTransNo] nvarchar(max) NULL,
    [userType] int NOT NULL DEFAULT 0
)
GO

-- 区域班长城市配置 (AreaMonitorService: cyvaria/AreaMonitor_Config.aspx)
CREATE TABLE [AreaMonitor_Config] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [City] nvarchar(max) NULL,
    [Deposit] decimal(18,2) NOT NULL DEFAULT 0,
    [OperationMobile] nvarchar(max) NULL,
    [OperationQrUrl] nvarchar(max) NULL,
    [DefaultRange] decimal(18,2) NOT NULL DEFAULT 0,
    [IsEnable] bit NOT NULL DEFAULT 0,
    [Pool] nvarchar(max) NULL
)
GO

-- 区域班长申请人与班长 (UserId = UserWorker.id; 区域中心点 AreaLng/AreaLat, 范围 DistributionRange 公里)
CREATE TABLE [AreaMonitor_User] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserId] nvarchar(max) NULL,
    [City] nvarchar(max) NULL,
    [Area] nvarchar(max) NULL,
    [AreaLat] decimal(18,6) NOT NULL DEFAULT 0,
    [AreaLng] decimal(18,6) NOT NULL DEFAULT 0,
    [Name] nvarchar(max) NULL,
    [Mobile] nvarchar(max) NULL,
    [Notice] nvarchar(max) NULL,
    [IsPayCost] bit NOT NULL DEFAULT 0,
    [FriendCount] int NOT NULL DEFAULT 0,
    [AreaOrderCount] int NOT NULL DEFAULT 0,
    [HomeAddress] nvarchar(max) NULL,
    [HomeLat] decimal(18,6) NOT NULL DEFAULT 0,
    [HomeLng] decimal(18,6) NOT NULL DEFAULT 0,
    [Status] int NOT NULL DEFAULT 0,
    [DistributionRange] decimal(18,2) NOT NULL DEFAULT 0,
    [CreateDate] datetime NULL,
    [CreateTime] datetime NULL,
    [PassTime] datetime NULL,
    [IsEnable] bit NOT NULL DEFAULT 0,
    [Remark] nvarchar(max) NULL,
    [Balance] decimal(18,2) NOT NULL DEFAULT 0,
    [DisableWithdraw] bit NOT NULL DEFAULT 0
)
GO

-- 分到区域班长的订单 (Status 2 = 已派单)
CREATE TABLE [AreaMonitor_Orders] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OrderNo] nvarchar(max) NULL,
    [AreaUserId] nvarchar(max) NULL,
    [Status] int NOT NULL DEFAULT 0,
    [CreateTime] datetime NULL
)
GO

-- 区域班长的团队成员 (Status 2 = 已加入)
CREATE TABLE [AreaMonitor_User_Member] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserId] nvarchar(max) NULL,
    [MonitorUserId] nvarchar(max) NULL,
    [Status] int NOT NULL DEFAULT 0,
    [CreateDate] datetime NULL,
    [CreateTime] datetime NULL
)
GO

-- 扫码下单记录 (没有模型: AreaMonitorService.StaticList 按推广码的主人 UserId 统计)
CREATE TABLE [QrOrderLog] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserId] nvarchar(max) NULL,
    [OrderNo] nvarchar(max) NULL,
    [CreateTime] datetime NULL
)
GO

-- 评价 (区域班长面板的评分与好评率)
CREATE TABLE [Comment] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [orderNo] nvarchar(max) NULL,
    [shipperId] uniqueidentifier NULL,
    [driverId] uniqueidentifier NULL,
    [createTime] datetime NULL,
    [content] nvarchar(max) NULL,
    [pics] nvarchar(max) NULL,
    [labels] nvarchar(max) NULL,
    [star] decimal(18,2) NOT NULL DEFAULT 0,
    [enabled] bit NOT NULL DEFAULT 0,
    [operateUser] nvarchar(max) NULL,
    [reason] nvarchar(max) NULL,
    [evaluateSouce] decimal(18,2) NOT NULL DEFAULT 0,
    [CanReceiveGoodsCommentRedPacket] bit NOT NULL DEFAULT 0,
    [dealTime] datetime NULL
)
GO

-- 两点间的距离，公里 (AreaMonitorService: 订单落在哪个区域班长的范围内、区域是否冲突)
CREATE FUNCTION [dbo].[GetDistance] (@lng1 float, @lat1 float, @lng2 float, @lat2 float)
RETURNS float
AS
BEGIN
    RETURN 6378.137 * 2 * ASIN(SQRT(POWER(SIN(RADIANS(@lat1 - @lat2) / 2), 2)
        + COS(RADIANS(@lat1)) * COS(RADIANS(@lat2)) * POWER(SIN(RADIANS(@lng1 - @lng2) / 2), 2)))
END
GO

-- car-type package groups, ad-channel users, chat (cyvaria/carpackage, gdt, im)
CREATE TABLE [CarTypeDictionary] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [code] int NOT NULL DEFAULT 0,
    [name] nvarchar(max) NULL,
    [length] decimal(18,2) NOT NULL DEFAULT 0,
    [width] decimal(18,2) NOT NULL DEFAULT 0,
    [height] decimal(18,2) NOT NULL DEFAULT 0,
    [capacity] decimal(18,2) NOT NULL DEFAULT 0,
    [picture] nvarchar(max) NULL,
    [picture1] nvarchar(max) NULL,
    [content] nvarchar(max) NULL,
    [insertTime] datetime NULL,
    [updateTime] datetime NULL,
    [serverDesc] nvarchar(max) NULL,
    [isCanServicesItem] int NOT NULL DEFAULT 0,
    [status] int NOT NULL DEFAULT 0,
    [sortId] int NOT NULL DEFAULT 0,
    [CanServicesMinPeopleCount] int NOT NULL DEFAULT 0,
    [CanServicesMaxPeopleCount] int NOT NULL DEFAULT 0,
    [IsHot] int NOT NULL DEFAULT 0,
    [remorks] nvarchar(max) NULL,
    [cardName] nvarchar(max) NULL,
    [remorks2] nvarchar(max) NULL,
    [CanServicesDefaultPeopleCount] int NOT NULL DEFAULT 0,
    [specialCarGroup] nvarchar(max) NULL,
    [specialCarTitle] nvarchar(max) NULL,
    [specialCarDesc] nvarchar(max) NULL,
    [specialCarTitle2] nvarchar(max) NULL,
    [specialCarDesc2] nvarchar(max) NULL,
    [IsNeedCarNo] bit NOT NULL DEFAULT 0,
    [specialCarTitle3] nvarchar(max) NULL,
    [specialCarDesc3] nvarchar(max) NULL,
    [IsShowLength] bit NOT NULL DEFAULT 0,
    [capacityDesc] nvarchar(max) NULL,
    [sizeDesc] nvarchar(max) NULL,
    [heightDesc] nvarchar(max) NULL,
    [lengthDesc] nvarchar(max) NULL,
    [minPushValue] decimal(18,2) NOT NULL DEFAULT 0,
    [maxPushValue] decimal(18,2) NOT NULL DEFAULT 0,
    [moveHomeLenth] nvarchar(max) NULL
)
GO

CREATE TABLE [Package] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [name] nvarchar(max) NULL,
    [desc2b] nvarchar(max) NULL,
    [desc2c] nvarchar(max) NULL,
    [areas] nvarchar(max) NULL,
    [price] decimal(18,2) NOT NULL DEFAULT 0,
    [sortid] int NOT NULL DEFAULT 0,
    [ControlType] int NOT NULL DEFAULT 0,
    [TargetPeople] int NOT NULL DEFAULT 0,
    [OrderEstimateShow] int NOT NULL DEFAULT 0,
    [groupName] nvarchar(max) NULL,
    [groupName2] nvarchar(max) NULL,
    [groupNameDesc] nvarchar(max) NULL,
    [groupDesc1] nvarchar(max) NULL,
    [groupDesc2] nvarchar(max) NULL,
    [moveHomeType] int NOT NULL DEFAULT 0,
    [UnitName] nvarchar(max) NULL,
    [ImgGroup1] nvarchar(max) NULL,
    [ImgGroup2] nvarchar(max) NULL,
    [ImgPackage] nvarchar(max) NULL
)
GO

CREATE TABLE [CarPackageGroupConfig] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CarTypeId] nvarchar(max) NULL,
    [PackageGroupName] nvarchar(max) NULL
)
GO

CREATE TABLE [UserShipper] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [name] nvarchar(max) NULL,
    [tel] nvarchar(max) NULL,
    [pwd] nvarchar(max) NULL,
    [withdrawPwd] nvarchar(max) NULL,
    [salt] nvarchar(max) NULL,
    [avatar] nvarchar(max) NULL,
    [areaName] nvarchar(max) NULL,
    [city] nvarchar(max) NULL,
    [sex] int NOT NULL DEFAULT 0,
    [status] int NOT NULL DEFAULT 0,
    [createTime] datetime NULL,
    [shareCount] int NOT NULL DEFAULT 0,
    [mobileId] nvarchar(max) NULL,
    [isLock] bit NOT NULL DEFAULT 0,
    [lockMsg] nvarchar(max) NULL,
    [totalBalance] decimal(18,2) NOT NULL DEFAULT 0,
    [onBalance] decimal(18,2) NOT NULL DEFAULT 0,
    [updateTime] datetime NULL,
    [userLevel] int NOT NULL DEFAULT 0,
    [openid_wx] uniqueidentifier NULL,
    [openid_zfb] uniqueidentifier NULL,
    [openid_apple] nvarchar(max) NULL,
    [payPwd] nvarchar(max) NULL,
    [SpecialBusinessId] uniqueidentifier NULL,
    [SpecialWorkerId] uniqueidentifier NULL,
    [HeartWorkTime] datetime NULL,
    [miniOpenid] nvarchar(max) NULL,
    [channel] nvarchar(max) NULL,
    [channelType] nvarchar(max) NULL,
    [channelPos] nvarchar(max) NULL,
    [SourceID] nvarchar(max) NULL,
    [orderCount] int NOT NULL DEFAULT 0,
    [Ip] nvarchar(max) NULL
)
GO

CREATE TABLE [GdtUser] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserId] nvarchar(max) NULL,
    [CreateTime] datetime NULL,
    [IsNewUser] bit NOT NULL DEFAULT 0
)
GO

CREATE TABLE [Im_Config] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IsEnable] bit NOT NULL DEFAULT 0,
    [EnableCitys] bit NOT NULL DEFAULT 0,
    [OpenCitys] nvarchar(max) NULL,
    [IsRateLimit] bit NOT NULL DEFAULT 0,
    [AllMessageCount] int NOT NULL DEFAULT 0,
    [TimeWindow] int NOT NULL DEFAULT 0,
    [TimeMaxMessageCount] int NOT NULL DEFAULT 0
)
GO

CREATE TABLE [Im_QuickReply] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OrderStatus] int NOT NULL DEFAULT 0,
    [UserType] int NOT NULL DEFAULT 0,
    [Content] nvarchar(max) NULL,
    [Sort] int NOT NULL DEFAULT 0,
    [IsEnable] bit NOT NULL DEFAULT 0,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [Im_Group] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OrderNo] nvarchar(max) NULL,
    [GroupId] nvarchar(max) NULL,
    [UserIds] nvarchar(max) NULL,
    [CreateTime] datetime NULL,
    [IsOver] bit NOT NULL DEFAULT 0
)
GO

CREATE TABLE [Im_Reports] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OrderNo] nvarchar(max) NULL,
    [ReasonId] int NOT NULL DEFAULT 0,
    [UserId] nvarchar(max) NULL,
    [UserType] int NOT NULL DEFAULT 0,
    [Content] nvarchar(max) NULL,
    [Imgs] nvarchar(max) NULL,
    [CreateTime] datetime NULL,
    [Reply] nvarchar(max) NULL,
    [IsReply] bit NOT NULL DEFAULT 0
)
GO

CREATE TABLE [Im_ReportReasons] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Content] nvarchar(max) NULL,
    [Sort] int NOT NULL DEFAULT 0,
    [IsEnable] bit NOT NULL DEFAULT 0,
    [CreateTime] datetime NULL
)
GO

-- leads, feedback and review lists (ajax/*.ashx)
CREATE TABLE [BigMoveLog] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserId] nvarchar(max) NULL,
    [City] nvarchar(max) NULL,
    [Company] nvarchar(max) NULL,
    [Name] nvarchar(max) NULL,
    [Mobile] nvarchar(max) NULL,
    [Content] nvarchar(max) NULL,
    [Remark] nvarchar(max) NULL,
    [CreateDate] datetime NULL,
    [CreateTime] datetime NULL,
    [IsHandle] bit NOT NULL DEFAULT 0,
    [HandlerResult] nvarchar(max) NULL
)
GO

CREATE TABLE [BusinessCooperation] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Guid] nvarchar(max) NULL,
    [UserId] nvarchar(max) NULL,
    [Name] nvarchar(max) NULL,
    [Mobile] nvarchar(max) NULL,
    [City] nvarchar(max) NULL,
    [Type] nvarchar(max) NULL,
    [Content] nvarchar(max) NULL,
    [IsHandler] bit NOT NULL DEFAULT 0,
    [HandlerResult] nvarchar(max) NULL,
    [CreateDate] datetime NULL,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [UserDialog] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserId] nvarchar(max) NULL,
    [UserType] int NOT NULL DEFAULT 0,
    [UserMobile] nvarchar(max) NULL,
    [Title] nvarchar(max) NULL,
    [Content] nvarchar(max) NULL,
    [IsHandle] bit NOT NULL DEFAULT 0,
    [HandleResult] nvarchar(max) NULL,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [Order_Violation_Log] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [VId] nvarchar(max) NULL,
    [OrderNo] nvarchar(max) NULL,
    [CId] nvarchar(max) NULL,
    [OId] nvarchar(max) NULL,
    [ViolationMessage] nvarchar(max) NULL,
    [MediaHtml] nvarchar(max) NULL,
    [CRead] bit NOT NULL DEFAULT 0,
    [ORead] bit NOT NULL DEFAULT 0,
    [IsHandle] bit NOT NULL DEFAULT 0,
    [HandleResult] nvarchar(max) NULL,
    [HandleTime] datetime NULL,
    [Operator] nvarchar(max) NULL,
    [IsContinue] bit NOT NULL DEFAULT 0,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [WorkerBlockRecord] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [userid] uniqueidentifier NULL,
    [reason] nvarchar(max) NULL,
    [interval] int NOT NULL DEFAULT 0,
    [createTime] datetime NULL,
    [finishedTime] datetime NULL,
    [remarks] nvarchar(max) NULL,
    [managerUser] nvarchar(max) NULL
)
GO

CREATE TABLE [OrderRefuseLog] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OrderNo] nvarchar(max) NULL,
    [UserId] nvarchar(max) NULL,
    [UserType] int NOT NULL DEFAULT 0,
    [RefuseId] int NOT NULL DEFAULT 0,
    [RefuseContent] nvarchar(max) NULL,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [OrderRefuseReason] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Content] nvarchar(max) NULL
)
GO

CREATE TABLE [WxMessage] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FromUserName] nvarchar(max) NULL,
    [Message] nvarchar(max) NULL,
    [Reply] nvarchar(max) NULL,
    [CreateDate] datetime NULL,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [Picture] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [path] nvarchar(max) NULL,
    [createTime] datetime NULL,
    [fileMd5] nvarchar(max) NULL,
    [userid] nvarchar(max) NULL,
    [videostatus] int NOT NULL DEFAULT 0
)
GO

-- no model: the columns that WorkClothesService.ChangeCheckStatus updates
CREATE TABLE [OrderClothesCheckLog] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [orderNo] nvarchar(max) NULL,
    [ReviewCheckStatus] int NOT NULL DEFAULT 0,
    [ReviewUser] nvarchar(max) NULL
)
GO
-- 司机提现 (WithdrawService, other/withdraw_list.aspx)
CREATE TABLE [Withdraw] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [userId] uniqueidentifier NULL,
    [amount] decimal(18,2) NOT NULL DEFAULT 0,
    [bankName] nvarchar(max) NULL,
    [bankNo] nvarchar(max) NULL,
    [bankUser] nvarchar(max) NULL,
    [createTime] datetime NULL,
    [dealTime] datetime NULL,
    [applyStatus] int NOT NULL DEFAULT 0,
    [dealStatus] int NOT NULL DEFAULT 0,
    [remark] nvarchar(max) NULL,
    [totalBalance] decimal(18,2) NOT NULL DEFAULT 0,
    [onAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [offAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [outTransNo] nvarchar(max) NULL
)
GO

-- 发票 (InvoiceService, other/followuser_list.aspx)
CREATE TABLE [Invoice] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [title] nvarchar(max) NULL,
    [type] int NOT NULL DEFAULT 0,
    [usertype] int NOT NULL DEFAULT 0,
    [remark] nvarchar(max) NULL,
    [amount] decimal(18,2) NOT NULL DEFAULT 0,
    [createTime] datetime NULL,
    [userId] uniqueidentifier NULL,
    [userName] nvarchar(max) NULL,
    [userTel] nvarchar(max) NULL,
    [userAddress] nvarchar(max) NULL,
    [status] int NOT NULL DEFAULT 0,
    [dealTime] datetime NULL,
    [orderNo] nvarchar(max) NULL,
    [taxCode] nvarchar(max) NULL,
    [category] int NOT NULL DEFAULT 0,
    [content] nvarchar(max) NULL,
    [email] nvarchar(max) NULL,
    [operatorUser] nvarchar(max) NULL,
    [companyUser] nvarchar(max) NULL,
    [companyBank] nvarchar(max) NULL,
    [companyTel] nvarchar(max) NULL,
    [companyAddress] nvarchar(max) NULL,
    [invoicePic] nvarchar(max) NULL
)
GO

-- 司机提现视图: the drivers' withdrawals with the driver's name and telephone (WithdrawService.Search, GetWithdrawByType)
CREATE VIEW [V_Withdraw] AS
SELECT t1.id, t1.userId, t1.amount, t1.bankName, t1.bankNo, t1.bankUser, t1.createTime, t1.dealTime, t1.applyStatus, t1.dealStatus, t1.remark, t1.totalBalance, t1.onAmount, t1.offAmount, t2.name, t2.tel
FROM [Withdraw] AS t1 INNER JOIN [UserBusiness] AS t2 ON t1.userId = t2.id
GO

CREATE TABLE [OrderDictionary] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [uniqId] uniqueidentifier NULL,
    [value] nvarchar(max) NULL,
    [type] int NOT NULL DEFAULT 0,
    [sortId] int NOT NULL DEFAULT 0,
    [areas] nvarchar(max) NULL,
    [flag] nvarchar(max) NULL,
    [status] int NOT NULL DEFAULT 0,
    [createTime] datetime NULL,
    [star] int NOT NULL DEFAULT 0,
    [correspSouce] decimal(18,2) NOT NULL DEFAULT 0,
    [userType] int NOT NULL DEFAULT 0,
    [reasonType] int NOT NULL DEFAULT 0
)
GO

CREATE TABLE [PhotoRecord] (
    [Id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [BusinessId] uniqueidentifier NULL,
    [PictureId] uniqueidentifier NULL,
    [TypeList] nvarchar(max) NULL,
    [validatePic] nvarchar(max) NULL,
    [backOrderPic] nvarchar(max) NULL,
    [productPic] nvarchar(max) NULL,
    [friendPic] nvarchar(max) NULL,
    [OrderNo] nvarchar(max) NULL,
    [AreaId] nvarchar(max) NULL,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [OrderStopAddressInfo] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [lng] decimal(18,2) NOT NULL DEFAULT 0,
    [lat] decimal(18,2) NOT NULL DEFAULT 0,
    [insertTime] datetime NULL,
    [orderNo] nvarchar(max) NULL,
    [type] int NOT NULL DEFAULT 0
)
GO

CREATE TABLE [OrderEstimate] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [orderNo] nvarchar(max) NULL,
    [totalDistance] decimal(18,2) NOT NULL DEFAULT 0,
    [totalAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [createTime] datetime NULL,
    [remarks] nvarchar(max) NULL,
    [remarks2] nvarchar(max) NULL,
    [freight] decimal(18,2) NOT NULL DEFAULT 0,
    [manualPrice] decimal(18,2) NOT NULL DEFAULT 0,
    [priceDetails] nvarchar(max) NULL,
    [CanServicesPeopleCount] int NOT NULL DEFAULT 0
)
GO

CREATE TABLE [EnterSnapRecord] (
    [Id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [UserType] int NOT NULL DEFAULT 0,
    [ReceiveName] nvarchar(max) NULL,
    [OrderNo] nvarchar(max) NULL,
    [ReceiveTel] nvarchar(max) NULL,
    [BaseInfoStatus] int NOT NULL DEFAULT 0,
    [IsVipUser] bit NOT NULL DEFAULT 0,
    [Remark] nvarchar(max) NULL,
    [City] nvarchar(max) NULL,
    [slng] decimal(18,2) NOT NULL DEFAULT 0,
    [slat] decimal(18,2) NOT NULL DEFAULT 0,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [OrderBargainPrice] (
    [Id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [OrderNo] nvarchar(max) NULL,
    [DriverId] uniqueidentifier NULL,
    [WorkAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [InitPrice] decimal(18,2) NOT NULL DEFAULT 0,
    [PriceTime] datetime NULL,
    [Flag] nvarchar(max) NULL,
    [ServiceType] int NOT NULL DEFAULT 0,
    [Status] int NOT NULL DEFAULT 0,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [OrderSupplementImgs] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OrderNo] nvarchar(max) NULL,
    [Imgs] nvarchar(max) NULL
)
GO

CREATE TABLE [OrderItem] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [title] nvarchar(max) NULL,
    [name] nvarchar(max) NULL,
    [type] int NOT NULL DEFAULT 0,
    [lng] decimal(18,2) NOT NULL DEFAULT 0,
    [lat] decimal(18,2) NOT NULL DEFAULT 0,
    [orderNo] nvarchar(max) NULL,
    [SortId] int NOT NULL DEFAULT 0,
    [detailAddr] nvarchar(max) NULL,
    [contactPerson] nvarchar(max) NULL,
    [contactTel] nvarchar(max) NULL,
    [floorNum] int NOT NULL DEFAULT 0
)
GO

CREATE TABLE [OrderLocation] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [orderNo] nvarchar(max) NULL,
    [userid] uniqueidentifier NULL,
    [lng] decimal(18,2) NOT NULL DEFAULT 0,
    [lat] decimal(18,2) NOT NULL DEFAULT 0,
    [course] decimal(18,2) NOT NULL DEFAULT 0,
    [speed] decimal(18,2) NOT NULL DEFAULT 0,
    [insertTime] datetime NULL
)
GO

CREATE TABLE [VirtualMobileBindLog] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OrderNo] nvarchar(max) NULL,
    [BindId] nvarchar(max) NULL,
    [BindPhone] nvarchar(max) NULL,
    [Caller] nvarchar(max) NULL,
    [Called] nvarchar(max) NULL,
    [CallerType] nvarchar(max) NULL,
    [IsEffective] bit NOT NULL DEFAULT 0,
    [StatusMessage] nvarchar(max) NULL,
    [ExpireTime] datetime NULL,
    [CreateDate] datetime NULL,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [VirtualMobileCallLog] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BindId] nvarchar(max) NULL,
    [BindPhone] nvarchar(max) NULL,
    [Caller] nvarchar(max) NULL,
    [Called] nvarchar(max) NULL,
    [CallerType] nvarchar(max) NULL,
    [CallId] nvarchar(max) NULL,
    [CallIng] bit NOT NULL DEFAULT 0,
    [CallTime] datetime NULL,
    [StartTime] datetime NULL,
    [FinishTime] datetime NULL,
    [Duration] int NOT NULL DEFAULT 0,
    [StatusMessage] nvarchar(max) NULL,
    [FinishState] nvarchar(max) NULL,
    [RecordUrl] nvarchar(max) NULL,
    [DownloadUrl] nvarchar(max) NULL,
    [IsQualityInspection] bit NOT NULL DEFAULT 0,
    [MediaContent] nvarchar(max) NULL,
    [MediaHtml] nvarchar(max) NULL,
    [ProhibitKwds] nvarchar(max) NULL,
    [CreateDate] datetime NULL,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [WorkerPoint] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [userId] uniqueidentifier NULL,
    [lng] decimal(18,2) NOT NULL DEFAULT 0,
    [lat] decimal(18,2) NOT NULL DEFAULT 0,
    [updateTime] datetime NULL,
    [status] int NOT NULL DEFAULT 0,
    [workerType] int NOT NULL DEFAULT 0,
    [city] nvarchar(max) NULL
)
GO

CREATE TABLE [DriverPoint] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [userId] uniqueidentifier NULL,
    [lng] decimal(18,2) NOT NULL DEFAULT 0,
    [lat] decimal(18,2) NOT NULL DEFAULT 0,
    [updateTime] datetime NULL,
    [status] int NOT NULL DEFAULT 0,
    [carType] int NOT NULL DEFAULT 0,
    [city] nvarchar(max) NULL,
    [remarks] nvarchar(max) NULL
)
GO

CREATE TABLE [DriverBusinessDistrict] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserId] nvarchar(max) NULL,
    [BdId] int NOT NULL DEFAULT 0,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [BusinessDistrict] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CityName] nvarchar(max) NULL,
    [AreaName] nvarchar(max) NULL,
    [BizName] nvarchar(max) NULL,
    [Lng] decimal(18,2) NOT NULL DEFAULT 0,
    [Lat] decimal(18,2) NOT NULL DEFAULT 0
)
GO
-- workers, members and deposits
CREATE TABLE [SystemBlackList] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Mobile] nvarchar(max) NULL,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [LoginToken] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [token] nvarchar(max) NULL,
    [uuid] nvarchar(max) NULL,
    [createTime] datetime NULL,
    [timeOut] datetime NULL,
    [userType] int NULL
)
GO

CREATE TABLE [UserLeavel] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [leavelCode] nvarchar(max) NULL,
    [leavelName] nvarchar(max) NULL,
    [areaId] nvarchar(max) NULL,
    [remorks] nvarchar(max) NULL
)
GO

CREATE TABLE [UserLeavelCorrelation] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [useId] uniqueidentifier NULL,
    [userLeavelId] uniqueidentifier NULL,
    [remorks] nvarchar(max) NULL
)
GO

CREATE TABLE [WorkerLeavel] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [leavelCode] nvarchar(max) NULL,
    [leavelName] nvarchar(max) NULL,
    [areaId] nvarchar(max) NULL,
    [remorks] nvarchar(max) NULL
)
GO

CREATE TABLE [WorkerLeavelCorrelation] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [useId] uniqueidentifier NULL,
    [userLeavelId] uniqueidentifier NULL,
    [remorks] nvarchar(max) NULL
)
GO

CREATE TABLE [V_WorkerLeavelInfoStandard] (
    [UserLeavel_id] uniqueidentifier NOT NULL, -- a view in SQL Server: one row per level setting, so a level id repeats
    [leavelCode] nvarchar(max) NULL,
    [leavelName] nvarchar(max) NULL,
    [areaId] nvarchar(max) NULL,
    [UserLeavel_remorks] nvarchar(max) NULL,
    [UserLeavelSetting_id] uniqueidentifier NULL,
    [settingItem] nvarchar(max) NULL,
    [settingItemValue] nvarchar(max) NULL,
    [status] int NOT NULL DEFAULT 0,
    [UserLeavelSetting_remorks] nvarchar(max) NULL,
    [UserLeavelSettingCorrelaton_id] uniqueidentifier NULL,
    [userLeavelSettingId] uniqueidentifier NULL,
    [UserLeavelSettingCorrelaton_userLeavelId] uniqueidentifier NULL
)
GO

CREATE TABLE [VisualMapWorkerPoint] (
    [lnglat] nvarchar(max) NULL
)
GO

CREATE TABLE [VisualMapDriverPoint] (
    [lnglat] nvarchar(max) NULL
)
GO

CREATE TABLE [UserDepositTransaction] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserId] nvarchar(max) NULL,
    [UserType] int NOT NULL DEFAULT 0,
    [TransactionNo] nvarchar(max) NULL,
    [TransactionType] int NOT NULL DEFAULT 0,
    [Amount] decimal(18,2) NOT NULL DEFAULT 0,
    [BeforeBalance] decimal(18,2) NOT NULL DEFAULT 0,
    [AfterBalance] decimal(18,2) NOT NULL DEFAULT 0,
    [PayMethod] int NOT NULL DEFAULT 0,
    [PayStatus] int NOT NULL DEFAULT 0,
    [PayNo] nvarchar(max) NULL,
    [Operator] nvarchar(max) NULL,
    [Remark] nvarchar(max) NULL,
    [CreateTime] datetime NULL
)
GO

CREATE TABLE [SnapOrderTbl] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [orderNo] nvarchar(max) NULL,
    [usertype] int NOT NULL DEFAULT 0,
    [businessId] uniqueidentifier NULL,
    [distance] decimal(18,2) NOT NULL DEFAULT 0,
    [notSnapDays] decimal(18,2) NOT NULL DEFAULT 0,
    [cpOrderNum] int NOT NULL DEFAULT 0,
    [cancelOrderNum] int NOT NULL DEFAULT 0,
    [driverQuality] int NOT NULL DEFAULT 0,
    [score] decimal(18,2) NOT NULL DEFAULT 0,
    [remark] nvarchar(max) NULL,
    [createTime] datetime NULL,
    [snapLng] decimal(18,2) NOT NULL DEFAULT 0,
    [snapLat] decimal(18,2) NOT NULL DEFAULT 0,
    [huoyueScore] decimal(18,2) NOT NULL DEFAULT 0,
    [distanceScore] decimal(18,2) NOT NULL DEFAULT 0,
    [finishScore] decimal(18,2) NOT NULL DEFAULT 0,
    [fiveStarScore] decimal(18,2) NOT NULL DEFAULT 0,
    [clothesScore] decimal(18,2) NOT NULL DEFAULT 0,
    [friendScore] decimal(18,2) NOT NULL DEFAULT 0,
    [safeScore] decimal(18,2) NOT NULL DEFAULT 0,
    [studyScore] decimal(18,2) NOT NULL DEFAULT 0,
    [vipScore] decimal(18,2) NOT NULL DEFAULT 0,
    [yhScore] decimal(18,2) NOT NULL DEFAULT 0,
    [recommendScore] decimal(18,2) NOT NULL DEFAULT 0
)
GO

CREATE TABLE [WorkerVIPGroupSetting] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [name] nvarchar(max) NULL,
    [uniqCodeId] uniqueidentifier NULL,
    [status] int NOT NULL DEFAULT 0,
    [remorks] nvarchar(max) NULL,
    [createTime] datetime NULL,
    [amount] decimal(18,2) NOT NULL DEFAULT 0,
    [discountAmount] decimal(18,2) NOT NULL DEFAULT 0,
    [serviceDay] int NOT NULL DEFAULT 0,
    [recommendType] int NOT NULL DEFAULT 0,
    [introPic] nvarchar(max) NULL,
    [packageDetail] nvarchar(max) NULL,
    [isShowPackageDetail] int NOT NULL DEFAULT 0,
    [addOrderRemark] nvarchar(max) NULL,
    [userGroup] int NOT NULL DEFAULT 0
)
GO

CREATE TABLE [WorkerVIPSettingCorrelation] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [userId] uniqueidentifier NULL,
    [userVIPGroupSettingId] uniqueidentifier NULL,
    [startTime] datetime NOT NULL DEFAULT GETDATE(),
    [endTime] datetime NOT NULL DEFAULT GETDATE(),
    [serviceDays] decimal(18,2) NOT NULL DEFAULT 0,
    [createTime] datetime NULL,
    [amount] decimal(18,2) NOT NULL DEFAULT 0
)
GO

CREATE TABLE [UserWorkerJobCheck] (
    [id] uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    [userid] uniqueidentifier NULL,
    [workerTypeId] uniqueidentifier NULL,
    [status] int NOT NULL DEFAULT 0,
    [statusMsg] nvarchar(max) NULL,
    [createTime] datetime NULL,
    [imgCard1] nvarchar(max) NULL,
    [imgCard2] nvarchar(max) NULL,
    [imgCard3] nvarchar(max) NULL,
    [imgCard4] nvarchar(max) NULL,
    [updateTime] datetime NULL
)
GO

