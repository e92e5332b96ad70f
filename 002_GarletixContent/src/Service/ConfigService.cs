/*
 * Exposes values from the application's appSettings as static properties, most of them read on
 * first access and kept in a static field for the life of the process. The payment-related groups
 * (driver, shipper, shipper H5, shipper mini program, its _Bjb variant, worker) each expose an app
 * id, secret and merchant id by the same pattern, alongside certificate paths and hosts. Caching
 * keys off null, so a key absent from configuration is looked up again on every access; for the
 * ToString-based getters that lookup then throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace Garletix.Content.Service
{
    public class ConfigService
    {
        /// <summary>
        /// Cached parsed lists; null until the matching getter first runs.
        /// </summary>
        static List<string> _IP_Black_List = null;
        static List<string> _Package_Black_List = null;
        /// <summary>
        /// Splits the setting on ';' or ',' and caches the result; a missing key throws
        /// NullReferenceException at Split. The same List instance is returned on every call, so a
        /// change made by one caller is seen by all.
        /// </summary>
        public static List<string> IP_Black_List
        {
            get
            {
                if (_IP_Black_List == null)
                {
                    // The List copy of the split array is what gets cached, so RemoveAll below can
                    // change it in place.
                    _IP_Black_List = new List<string>(
                        ConfigurationManager.AppSettings["IP_Black_List"].Split(new char[] { ';', ',' })
                        );
                    _IP_Black_List.RemoveAll(item => item.Trim() == "");
                }
                return _IP_Black_List;
            }
        }

        /// <summary>
        /// Built the same way as IP_Black_List, including untrimmed entries and one shared
        /// instance.
        /// </summary>
        public static List<string> Package_Black_List
        {
            get
            {
                if (_Package_Black_List == null)
                {
                    _Package_Black_List = new List<string>(
                        ConfigurationManager.AppSettings["Package_Black_List"].Split(new char[] { ';', ',' })
                        );
                    // Same blank-entry removal as for the IP list.
                    _Package_Black_List.RemoveAll(item => item.Trim() == "");
                }
                return _Package_Black_List;
            }
        }


        /// <summary>
        /// Holds the raw setting object; stays null when the key is absent.
        /// </summary>
        static object _isDev = null;
        /// <summary>
        /// Convert.ToInt16 turns "1" into true and "0" into false; an absent key gives null, which
        /// converts to 0 and so reads as not dev, while a non-numeric value such as "yes" throws
        /// FormatException on every read.
        /// </summary>
        public static bool IsDev
        {
            get
            {
                if (_isDev == null)
                {
                    // An absent key leaves _isDev null, so this lookup repeats on every read.
                    _isDev = ConfigurationManager.AppSettings["IsDev"];
                }
                return Convert.ToInt16(_isDev) > 0;
            }
        }

        static object _checkVersion = null;
        /// <summary>
        /// Cached as the raw setting and returned through ToString, like the other object-backed
        /// settings below.
        /// </summary>
        public static string CheckVersion
        {
            get
            {
                if (_checkVersion == null)
                {
                    _checkVersion = ConfigurationManager.AppSettings["CheckVersion"];
                }
                // Throws NullReferenceException while the key is absent, since _checkVersion is
                // then still null.
                return _checkVersion.ToString();
            }
        }

        static object _appVersion = null;
        /// <summary>
        /// The cache is filled only once the key returns a non-null value.
        /// </summary>
        public static string AppVersion
        {
            get
            {
                if (_appVersion == null)
                {
                    _appVersion = ConfigurationManager.AppSettings["AppVersion"];
                }
                return _appVersion.ToString();
            }
        }

        static object _mgHost = null;
        /// <summary>
        /// Host value returned exactly as configured, with no trailing-slash handling.
        /// </summary>
        public static string MgHost
        {
            get
            {
                if (_mgHost == null)
                {
                    _mgHost = ConfigurationManager.AppSettings["MgHost"];
                }
                return _mgHost.ToString();
            }
        }

        /// <summary>
        /// -1 marks not yet loaded; any value at or below zero makes the getter parse again.
        /// </summary>
        static decimal _BondAmount = -1;
        /// <summary>
        /// A configured "0" or negative value parses successfully but stays at or below zero, so it
        /// is re-parsed and returned on every access; "500" is parsed once and returned as 500
        /// thereafter.
        /// </summary>
        public static decimal BondAmount
        {
            get
            {
                if (_BondAmount <= 0)
                {
                    try
                    {
                        // ToString runs on the raw setting, so an absent key throws here and is
                        // caught below along with non-numeric text.
                        _BondAmount = decimal.Parse(ConfigurationManager.AppSettings["BondAmount"].ToString());
                    }
                    catch
                    {
                        // Default used whenever the setting is missing or not a decimal; it is
                        // stored, so parsing is not retried.
                        _BondAmount = 1000;
                    }
                }
                return _BondAmount;
            }
        }

        static object _SPBILL_CREATE_IP = null;
        /// <summary>
        /// Returned as configured; nothing here checks that it is a valid IP address.
        /// </summary>
        public static string SPBILL_CREATE_IP
        {
            get
            {
                if (_SPBILL_CREATE_IP == null)
                {
                    _SPBILL_CREATE_IP = ConfigurationManager.AppSettings["SPBILL_CREATE_IP"];
                }
                return _SPBILL_CREATE_IP.ToString();
            }
        }
        static object _WorkerWjUrl = null;
        /// <summary>
        /// Reads key Worker_WjUrl, whose underscore differs from the property name; renaming either
        /// side must keep them matched.
        /// </summary>
        public static string WorkerWjUrl
        {
            get
            {
                if (_WorkerWjUrl == null)
                {
                    _WorkerWjUrl = ConfigurationManager.AppSettings["Worker_WjUrl"];
                }
                return _WorkerWjUrl.ToString();
            }
        }
        static object _DriverWxPay_APPID = null;

        /// <summary>
        /// Driver group: this property, DriverWxPay_AppSecret and DriverWxPay_MchId each read the
        /// appSettings key of the same name and cache it separately.
        /// </summary>
        public static string DriverWxPay_APPID
        {
            get
            {
                if (_DriverWxPay_APPID == null)
                {
                    _DriverWxPay_APPID = ConfigurationManager.AppSettings["DriverWxPay_APPID"];
                }
                return _DriverWxPay_APPID.ToString();
            }
        }
        static object _DriverWxPay_AppSecret = null;

        /// <summary>
        /// Secret for the driver group, held in a static field for the process lifetime once read.
        /// </summary>
        public static string DriverWxPay_AppSecret
        {
            get
            {
                if (_DriverWxPay_AppSecret == null)
                {
                    _DriverWxPay_AppSecret = ConfigurationManager.AppSettings["DriverWxPay_AppSecret"];
                }
                return _DriverWxPay_AppSecret.ToString();
            }
        }
        static object _DriverWxPay_MchId = null;

        public static string DriverWxPay_MchId
        {
            get
            {
                if (_DriverWxPay_MchId == null)
                {
                    _DriverWxPay_MchId = ConfigurationManager.AppSettings["DriverWxPay_MchId"];
                }
                return _DriverWxPay_MchId.ToString();
            }
        }
        static object _WXWorkMsgAppId = null;
        /// <summary>
        /// Cached on first non-null read like the settings above; ToString throws while the key is
        /// absent.
        /// </summary>
        public static string WXWorkMsgAppId
        {
            get
            {
                if (_WXWorkMsgAppId == null)
                {
                    _WXWorkMsgAppId = ConfigurationManager.AppSettings["WXWorkMsgAppId"];
                }
                return _WXWorkMsgAppId.ToString();
            }
        }
        /// <summary>
        /// Not cached: each access reads appSettings afresh and returns null, not an exception,
        /// when the key is absent.
        /// </summary>
        public static string ImServerHost
        {
            get
            {
                return ConfigurationManager.AppSettings["ImServerHost"];
            }
        }
        /// <summary>
        /// Same uncached behaviour as ImServerHost.
        /// </summary>
        public static string YmmOpenApiServerHost
        {
            get
            {
                return ConfigurationManager.AppSettings["YmmOpenApiServerHost"];
            }
        }

        static object _ShipperWxPay_APPID = null;
        /// <summary>
        /// Shipper group: app id, secret and merchant id, each cached in its own field from the key
        /// of the same name.
        /// </summary>
        public static string ShipperWxPay_APPID
        {
            get
            {
                if (_ShipperWxPay_APPID == null)
                {
                    _ShipperWxPay_APPID = ConfigurationManager.AppSettings["ShipperWxPay_APPID"];
                }
                return _ShipperWxPay_APPID.ToString();
            }
        }
        static object _ShipperWxPay_AppSecret = null;

        /// <summary>
        /// Secret for the shipper group; read and cached exactly like the driver secret.
        /// </summary>
        public static string ShipperWxPay_AppSecret
        {
            get
            {
                if (_ShipperWxPay_AppSecret == null)
                {
                    _ShipperWxPay_AppSecret = ConfigurationManager.AppSettings["ShipperWxPay_AppSecret"];
                }
                return _ShipperWxPay_AppSecret.ToString();
            }
        }
        static object _ShipperWxPay_MchId = null;

        public static string ShipperWxPay_MchId
        {
            get
            {
                if (_ShipperWxPay_MchId == null)
                {
                    _ShipperWxPay_MchId = ConfigurationManager.AppSettings["ShipperWxPay_MchId"];
                }
                return _ShipperWxPay_MchId.ToString();
            }
        }


        static object _WxCertPath = null;
        /// <summary>
        /// Certificate paths: WxCertPath and the worker, driver, mini and H5 variants below each
        /// read their own key, with no check that the path exists.
        /// </summary>
        public static string WxCertPath
        {
            get
            {
                if (_WxCertPath == null)
                {
                    _WxCertPath = ConfigurationManager.AppSettings["WxCertPath"];
                }
                return _WxCertPath.ToString();
            }
        }
        static object _WxWorkerCertPath = null;
        /// <summary>
        /// Worker certificate path, cached separately from WxCertPath so each can point to a
        /// different file.
        /// </summary>
        public static string WxWorkerCertPath
        {
            get
            {
                if (_WxWorkerCertPath == null)
                {
                    _WxWorkerCertPath = ConfigurationManager.AppSettings["WxWorkerCertPath"];
                }
                return _WxWorkerCertPath.ToString();
            }
        }
        static object _WxDriverCertPath = null;
        public static string WxDriverCertPath
        {
            get
            {
                if (_WxDriverCertPath == null)
                {
                    _WxDriverCertPath = ConfigurationManager.AppSettings["WxDriverCertPath"];
                }
                return _WxDriverCertPath.ToString();
            }
        }
        static object _WxMiniCertPath = null;
        public static string WxMiniCertPath
        {
            get
            {
                if (_WxMiniCertPath == null)
                {
                    _WxMiniCertPath = ConfigurationManager.AppSettings["WxMiniCertPath"];
                }
                return _WxMiniCertPath.ToString();
            }
        }
        static object _WxH5CertPath = null;
        public static string WxH5CertPath
        {
            get
            {
                if (_WxH5CertPath == null)
                {
                    _WxH5CertPath = ConfigurationManager.AppSettings["WxH5CertPath"];
                }
                return _WxH5CertPath.ToString();
            }
        }


        static object _ShipperH5WxPay_APPID = null;
        /// <summary>
        /// Shipper H5 group, read the same way as the shipper group above but from its own three
        /// keys.
        /// </summary>
        public static string ShipperH5WxPay_APPID
        {
            get
            {
                if (_ShipperH5WxPay_APPID == null)
                {
                    _ShipperH5WxPay_APPID = ConfigurationManager.AppSettings["ShipperH5WxPay_APPID"];
                }
                return _ShipperH5WxPay_APPID.ToString();
            }
        }
        static object _ShipperH5WxPay_AppSecret = null;

        public static string ShipperH5WxPay_AppSecret
        {
            get
            {
                if (_ShipperH5WxPay_AppSecret == null)
                {
                    _ShipperH5WxPay_AppSecret = ConfigurationManager.AppSettings["ShipperH5WxPay_AppSecret"];
                }
                return _ShipperH5WxPay_AppSecret.ToString();
            }
        }
        static object _ShipperH5WxPay_MchId = null;

        public static string ShipperH5WxPay_MchId
        {
            get
            {
                if (_ShipperH5WxPay_MchId == null)
                {
                    _ShipperH5WxPay_MchId = ConfigurationManager.AppSettings["ShipperH5WxPay_MchId"];
                }
                return _ShipperH5WxPay_MchId.ToString();
            }
        }

        static object _ShipperMiniProgramWxPay_APPID = null;
        /// <summary>
        /// Shipper mini-program group; the _Bjb properties that follow are a separate set of three
        /// with their own keys and cache fields.
        /// </summary>
        public static string ShipperMiniProgramWxPay_APPID
        {
            get
            {
                if (_ShipperMiniProgramWxPay_APPID == null)
                {
                    _ShipperMiniProgramWxPay_APPID = ConfigurationManager.AppSettings["ShipperMiniProgramWxPay_APPID"];
                }
                return _ShipperMiniProgramWxPay_APPID.ToString();
            }
        }
        static object _ShipperMiniProgramWxPay_AppSecret = null;

        public static string ShipperMiniProgramWxPay_AppSecret
        {
            get
            {
                if (_ShipperMiniProgramWxPay_AppSecret == null)
                {
                    _ShipperMiniProgramWxPay_AppSecret = ConfigurationManager.AppSettings["ShipperMiniProgramWxPay_AppSecret"];
                }
                return _ShipperMiniProgramWxPay_AppSecret.ToString();
            }
        }
        static object _ShipperMiniProgramWxPay_MchId = null;

        public static string ShipperMiniProgramWxPay_MchId
        {
            get
            {
                if (_ShipperMiniProgramWxPay_MchId == null)
                {
                    _ShipperMiniProgramWxPay_MchId = ConfigurationManager.AppSettings["ShipperMiniProgramWxPay_MchId"];
                }
                return _ShipperMiniProgramWxPay_MchId.ToString();
            }
        }

        static object _ShipperMiniProgramWxPay_APPID_Bjb = null;
        /// <summary>
        /// Reads key ShipperMiniProgramWxPay_APPID_Bjb, so it and the non-_Bjb id can hold
        /// different values.
        /// </summary>
        public static string ShipperMiniProgramWxPay_APPID_Bjb
        {
            get
            {
                if (_ShipperMiniProgramWxPay_APPID_Bjb == null)
                {
                    _ShipperMiniProgramWxPay_APPID_Bjb = ConfigurationManager.AppSettings["ShipperMiniProgramWxPay_APPID_Bjb"];
                }
                return _ShipperMiniProgramWxPay_APPID_Bjb.ToString();
            }
        }
        static object _ShipperMiniProgramWxPay_AppSecret_Bjb = null;

        public static string ShipperMiniProgramWxPay_AppSecret_Bjb
        {
            get
            {
                if (_ShipperMiniProgramWxPay_AppSecret_Bjb == null)
                {
                    _ShipperMiniProgramWxPay_AppSecret_Bjb = ConfigurationManager.AppSettings["ShipperMiniProgramWxPay_AppSecret_Bjb"];
                }
                return _ShipperMiniProgramWxPay_AppSecret_Bjb.ToString();
            }
        }
        static object _ShipperMiniProgramWxPay_MchId_Bjb = null;

        public static string ShipperMiniProgramWxPay_MchId_Bjb
        {
            get
            {
                if (_ShipperMiniProgramWxPay_MchId_Bjb == null)
                {
                    _ShipperMiniProgramWxPay_MchId_Bjb = ConfigurationManager.AppSettings["ShipperMiniProgramWxPay_MchId_Bjb"];
                }
                return _ShipperMiniProgramWxPay_MchId_Bjb.ToString();
            }
        }

        static object _WorkerWxPay_APPID = null;
        /// <summary>
        /// Worker group: app id, secret and merchant id, same lazy pattern.
        /// </summary>
        public static string WorkerWxPay_APPID
        {
            get
            {
                if (_WorkerWxPay_APPID == null)
                {
                    _WorkerWxPay_APPID = ConfigurationManager.AppSettings["WorkerWxPay_APPID"];
                }
                return _WorkerWxPay_APPID.ToString();
            }
        }
        static object _WorkerWxPay_AppSecret = null;

        /// <summary>
        /// Worker secret, same null-keyed caching as the other secrets.
        /// </summary>
        public static string WorkerWxPay_AppSecret
        {
            get
            {
                if (_WorkerWxPay_AppSecret == null)
                {
                    _WorkerWxPay_AppSecret = ConfigurationManager.AppSettings["WorkerWxPay_AppSecret"];
                }
                return _WorkerWxPay_AppSecret.ToString();
            }
        }
        static object _WorkerWxPay_MchId = null;

        public static string WorkerWxPay_MchId
        {
            get
            {
                if (_WorkerWxPay_MchId == null)
                {
                    _WorkerWxPay_MchId = ConfigurationManager.AppSettings["WorkerWxPay_MchId"];
                }
                return _WorkerWxPay_MchId.ToString();
            }
        }
    }
}
