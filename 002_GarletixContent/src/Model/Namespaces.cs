// 以下命名空间只被 using 引用，其中没有被调用的成员；每个命名空间放一个公开类型，使其存在。
namespace Garletix.Content.Model.Common { public static class CommonNamespace { } }
namespace Garletix.Content.Model.Promotion { public static class PromotionNamespace { } }
namespace Garletix.Content.Model.Product { public static class ProductNamespace { } }
namespace Garletix.Content.Model.QueryModel { public static class QueryModelNamespace { } }
namespace Garletix.Content.Filter { public static class FilterNamespace { } }
namespace Garletix.Content.Principal { public static class PrincipalNamespace { } }
