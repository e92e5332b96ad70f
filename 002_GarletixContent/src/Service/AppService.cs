/*
 * Static access point to the content services, used for example through the using static import in
 * ManagerUtils.
 */
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public class AppService
    {
        /// <summary>
        /// Each getter is expression-bodied, so every access constructs a fresh service instance.
        /// Two reads of the same property never return the same object, and nothing is cached
        /// between calls.
        /// </summary>
        public static ManagerService ManagerService => new ManagerService();
        public static NavigationService NavigationService => new NavigationService();
        public static ManagerLogService ManagerLogService => new ManagerLogService();
        public static ManagerRoleService ManagerRoleService => new ManagerRoleService();
        public static RoleValuesService RoleValuesService => new RoleValuesService();
        public static ConfigService ConfigService => new ConfigService();
        public static UserBusinessService UserBusinessService => new UserBusinessService();
        public static UserWorkerService UserWorkerService => new UserWorkerService();
        public static UserShipperService UserShipperService => new UserShipperService();
        public static LoginTokenService LoginTokenService => new LoginTokenService();
        public static SmsService SmsService => new SmsService();
        public static SettingService SettingService => new SettingService();
        public static CarService CarService => new CarService();

        public static AreaService AreaService => new AreaService();
        public static PictureService PictureService => new PictureService();

        public static ErrorLogService ErrorLogService => new ErrorLogService();
    }
}
