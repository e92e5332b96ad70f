// 以下命名空间只被 using 引用，其中没有被调用的成员；每个命名空间放一个公开类型，使其存在。
namespace Garletix.Repository.SnowFlakeSizeConfig { public static class SnowFlakeSizeConfigNamespace { } }
namespace Garletix.Repository.Kit { public static class KitNamespace { } }
namespace Garletix.Repository.Ext.Caching { public static class CachingNamespace { } }
namespace Garletix.Repository.Config { public static class ConfigNamespace { } }
namespace Garletix.Repository.Attributes { public static class AttributesNamespace { } }
namespace Garletix.Repository.Convert { public static class ConvertNamespace { } }
