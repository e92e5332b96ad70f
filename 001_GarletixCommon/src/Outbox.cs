namespace Garletix.Common
{
    /// <summary>
    /// 发件箱：短信、推送等外部通道在此不可达，要发出的消息经 stubs 的发件箱追加到
    /// appSettings 的 OutboxFolder（默认 App_Data/outbox）下按通道命名的文件，供人查看
    /// </summary>
    internal static class Outbox
    {
        public static void Append(string channel, string to, string content)
        {
            Garletix.Stubs.Outbox.Append(channel, to + "\t" + content);
        }
    }
}
