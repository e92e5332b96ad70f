/*
 * Holds compile-time string constants for an AliPay mini program, an application id and two key
 * values, with no methods or mutable state.
 */
using System.Web;

namespace Garletix.Common.AliPay.MiniProgram
{
    public  class AliPayMiniProgramConfig
    {
        /// <summary>
        /// Const values are copied into each calling assembly at compile time, so changing any of
        /// these requires rebuilding the callers too.
        /// </summary>
        public const string APP_ID = "YOUR_APP_ID";
        public const string PrivateKey = "YOUR_PRIVATE_KEY";
        public const string PublicKey = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAqHZRZsMhThVhqsBwKo5WgIc+diXwC3yrqDmoNLkYPyiRODQwmNBbKYLBor4aIJ10Fg7gMGeDUeEt8KLlfF6aYFDfUscByxvL7UoWplIlzJ039f4TOSNmbo4WZzZbEssCdA9PAz7K47rHdffaUbtu8V7V/v9N576LDZOKvkOSp4LFp4fU5TzswEOP9+jL3otjFpYuhlt/rPmg4iP4wK1UFY43lwktGZ010gYktt0oX6nNYWefqQh5kxneLu/sPTtpEPBarmA5VLDES8Vg7lKpMNl6WYg5KBzL2js4A+Fe3Iq2g4F7moIszMlHZNopYrocsOwl0kuhniQvWUU4aLe89QIDAQAB";
    }
}
