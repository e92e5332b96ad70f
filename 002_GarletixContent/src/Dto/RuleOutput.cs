namespace Garletix.Content.Dto
{
    /// <summary>
    /// Rule texts for the app. IsOpenFace is an int flag that switches face verification on or off.
    /// </summary>
    public class RuleOutput
    {
        /// <summary>
        /// 保密协议
        /// </summary>
        public string SecretRule { get; set; }
        /// <summary>
        /// 关于我们
        /// </summary>
        public string AbountUs { get; set; }
        /// <summary>
        /// 用户协议
        /// </summary>
        public string UserRule { get; set; }
        /// <summary>
        /// 是否开启人脸识别
        /// </summary>
        public int IsOpenFace { get; set; }
    }
}
