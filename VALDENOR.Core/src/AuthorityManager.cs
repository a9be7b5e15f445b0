/*
 * Supplies the permission passwords and the data password. The user, engineer and manufacturer
 * passwords are looked up through one profile object on each property access. That object is
 * created on first use and then kept. A missing, empty or unreadable entry comes back as null.
 * DataPassword forwards the stored hash from the system settings. GetPasswordMD5 turns an entered
 * password into the same form, so the two can be compared.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using SelreFen.IO.Profile;
using VALDENOR.Core.Settings;

namespace VALDENOR.Core
{
    /// <summary>
    /// 权限口令。用户、工程师和厂家口令只从 Profiles\Config\Authority.config 读取，本程序不带任何口令：
    /// 未配置的口令为 null，与任何输入都不相等。授权（许可到期）口令没有，任何设置都不能给出。
    /// 数据口令以 MD5 形式保存在系统设置中。
    /// </summary>
    public static class AuthorityManager
    {
        private static readonly string Section = "Authority";
        private static iProfile _profile = null;

        private static iProfile Profile
        {
            get
            {
                // The profile is created lazily on the first password lookup and then reused for
                // every later lookup.
                if (_profile == null)
                    _profile = new iProfile(string.Format("{0}\\Authority.config", FilePath.Profiles_Config));
                return _profile;
            }
        }

        private static string GetPassword(string key)
        {
            try
            {
                // An absent key yields the empty default, which is then mapped to null. This way
                // an absent key and a blank key both behave as an unconfigured password.
                string value = Profile.GetValue(Section, key, string.Empty);
                return string.IsNullOrEmpty(value) ? null : value;
            }
            catch
            {
                // Any failure, such as a missing or malformed file, is treated like an
                // unconfigured password rather than surfacing an exception to the login code.
                return null;
            }
        }

        public static string UserAdminPassword { get { return GetPassword("UserAdminPassword"); } }
        public static string EngineerPassword { get { return GetPassword("EngineerPassword"); } }
        public static string FacturerAdminPassword { get { return GetPassword("FacturerAdminPassword"); } }
        public static string AuthorizationPassword { get { return null; } }

        /// <summary>
        /// 数据保护口令（MD5）。
        /// </summary>
        public static string DataPassword { get { return SystemSettings.DataPassword; } }

        /// <summary>
        /// 口令的 MD5，32 位大写十六进制；null 视为空串。
        /// </summary>
        public static string GetPasswordMD5(string password)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Hashes the UTF-8 bytes of the password. Null and "" both hash the empty byte
                // array, so they give the same result.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty));
                // BitConverter writes the 16 hash bytes as 47 characters of uppercase pairs joined
                // by dashes, such as "D4-1D-..."; removing the dashes leaves the 32 characters.
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }
    }
}
