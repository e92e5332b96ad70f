/*
 * Pulls company invoicing details out of free-form pasted text. AutoMatch splits the text into
 * trimmed lines and offers every line to seven extractor delegates, one per Invoice property. Each
 * extractor recognises its field by a Chinese label or suffix, then returns the text after the
 * last ASCII or full-width colon, or null when the line is not its field. A non-null result
 * overwrites the property, so the last matching line wins, and fields that are never matched end
 * as empty strings.
 */
using System;
using System.Linq;

namespace Garletix.Common.Cyvaria
{
    /// <summary>
    /// 发票帮助类
    /// </summary>
    public class InvoiceHelper
    {
        /// <summary>
        /// 自动匹配
        /// </summary>
        /// <param name="invoiceText"></param>
        /// <returns></returns>
        public static Invoice AutoMatch(string invoiceText)
        {
            var model = new Invoice();

            // Also matches an unlabelled line ending in 公司. For "公司名称：甲公司" the colon split returns
            // "甲公司", while a bare "公司名称：" returns the label itself because empty pieces are
            // dropped.
            Func<string, string> getCompany = (line) =>
            {
                if (line.StartsWith("公司名称")||line.EndsWith("公司"))
                {
                    return line.Contains(":") || line.Contains("：") ? line.Split(new string[] { ":", "：" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault() : line;
                }
                return null;
            };

            Func<string, string> getLicenseNumber = (line) =>
            {
                // Uses Contains rather than StartsWith, so "纳税人识别号：123" matches and yields "123".
                if (line.Contains("税号") || line.Contains("识别号")||line.Contains("执照号"))
                {
                    return line.Contains(":") || line.Contains("：") ? line.Split(new string[] { ":", "：" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault() : line;
                }
                return null;
            };

            Func<string, string> getCompanyAddress = (line) =>
            {
                if (line.StartsWith("注册地址") || line.StartsWith("地址")||line.StartsWith("地  址"))
                {
                    return line.Contains(":") || line.Contains("：") ? line.Split(new string[] { ":", "：" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault() : line;
                }
                return null;
            };

            Func<string, string> getMobile = (line) =>
            {
                if (line.StartsWith("电话")||line.StartsWith("电  话"))
                {
                    return line.Contains(":") || line.Contains("：") ? line.Split(new string[] { ":", "：" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault() : line;
                }
                return null;
            };

            Func<string, string> getBankName = (line) =>
            {
                if (line.StartsWith("开户行") || line.StartsWith("银行"))
                {
                    var value = line.Contains(":") || line.Contains("：") ? line.Split(new string[] { ":", "：" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault() : line;
                    // Requiring a trailing 行 lets "银行账号：6222" pass the 银行 prefix test yet return
                    // null here, which leaves that line to the account-number extractor.
                    return value.EndsWith("行") ? value : null;
                }
                return null;
            };

            Func<string, string> getBankNumber = (line) =>
            {
                if (line.Contains("账号") || line.Contains("帐号")||line.Contains("账  号"))
                {
                    var value = line.Contains(":") || line.Contains("：") ? line.Split(new string[] { ":", "：" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault() : line;
                    // Keeps the value only when its last character parses as an integer, that is,
                    // when it is a digit: "账号：6222 1234" is kept, and a value ending in a letter
                    // is dropped.
                    return int.TryParse(value.LastOrDefault().ToString(), out int num) ? value : null;
                }
                return null;
            };

            Func<string, string> getMailAddress = (line) =>
            {
                if (line.StartsWith("邮箱")||line.StartsWith("邮  箱"))
                {
                    return line.Contains(":") || line.Contains("：") ? line.Split(new string[] { ":", "：" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault() : line;
                }
                return null;
            };

            // Splitting on both \n and \r with empty entries removed treats "a\r\nb" as two lines,
            // not three. A null invoiceText throws here, and an empty one yields all-empty fields.
            var lines = invoiceText.Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                var text = line.TrimStart().TrimEnd();
                // The ?? keeps the earlier value when this line does not match. Every extractor
                // sees every line, so one line can fill several properties.
                model.Company = getCompany(text) ?? model.Company;
                model.LicenseNumber = getLicenseNumber(text) ?? model.LicenseNumber;
                model.CompanyAddress = getCompanyAddress(text) ?? model.CompanyAddress;
                model.Mobile = getMobile(text) ?? model.Mobile;
                model.BankName = getBankName(text) ?? model.BankName;
                model.BankNumber = getBankNumber(text) ?? model.BankNumber;
                model.MailAddress = getMailAddress(text) ?? model.MailAddress;
            }
            model.Company = model.Company ?? string.Empty;
            model.LicenseNumber = model.LicenseNumber ?? string.Empty;
            model.CompanyAddress = model.CompanyAddress ?? string.Empty;
            model.Mobile = model.Mobile ?? string.Empty;
            model.BankName = model.BankName ?? string.Empty;
            model.BankNumber = model.BankNumber ?? string.Empty;
            model.MailAddress = model.MailAddress ?? string.Empty;
            return model;
        }
    }
}
