// 命名空间 Garletix.DTcms.Web.UI 只被 using 引用（user/worker_list），其中没有被调用的成员；放一个公开类型，使其存在。
namespace Garletix.DTcms.Web.UI { public static class DTcmsWebUINamespace { } }
