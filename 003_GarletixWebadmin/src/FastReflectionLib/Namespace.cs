// 命名空间 FastReflectionLib 只被 using 引用（index、login、center），其中没有被调用的成员；放一个公开类型，使其存在。
namespace FastReflectionLib { public static class FastReflectionLibNamespace { } }
