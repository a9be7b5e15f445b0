/*
 * Parses version text made of a category, then V and two to four dot-separated numbers, into a
 * category string and a four-slot integer array, and compares versions slot by slot. Setting Text
 * re-parses the string and fills both fields; the (category, token) constructor sets them directly
 * and leaves Text empty. The ==, < and > operators answer false for versions whose category or
 * token length differ. ServiceVersionInfo holds server-side and local version details as plain
 * fields.
 */
using System;
using System.Text.RegularExpressions;
using SelreFen.Conversion;

namespace App.Updater
{
    public class iVersion
    {
        /// <summary>
        /// Parses to category "XXX" with all four slots 0.
        /// </summary>
        public static iVersion Default = new iVersion("XXX V00.00");

        string _Text = string.Empty;
        public string Text
        {
            get { return _Text; }
            set
            {
                // Each set clears category and tokens first. A null, empty or unmatched string
                // therefore leaves an empty category and an empty token array, for which Major
                // through Revision return -1.
                _Text = value;
                _category = "";
                _token = new int[] { };
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                // Multiline lets ^ match at any line start and the end is unanchored, so the first
                // match anywhere in the text is used and trailing text is ignored.
                Match mc = Regex.Match(_Text, @"(?<1>^\S*)\s*V(?<2>\d+)\.(?<3>\d+)(\.(?<4>\d+))?(\.(?<5>\d+))?", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                if (mc.Success)
                {
                    _category = mc.Groups[1].Value;
                    _token = new int[4];
                    for (int j = 0; j < _token.Length; j++)
                    {
                        // Slot j takes the integer captured by group j+2; slots whose optional
                        // part is absent fail the integer test and stay 0.
                        if (j < mc.Groups.Count - 2 && TextConverter.IsInteger(mc.Groups[j + 2].Value))
                        {
                            _token[j] = int.Parse(mc.Groups[j + 2].Value);
                        }
                    }
                }

            }
        }

        string _category = string.Empty;
        public string Category
        {
            get { return _category; }
            private set { _category = value; }
        }

        int[] _token = null;
        public int[] Token
        {
            get { return _token; }
        }

        /// <summary>
        /// Each of Major, Minor, Build and Revision reads one slot and returns -1 when the array is
        /// null or too short to hold it.
        /// </summary>
        public int Major
        {
            get
            {
                if (_token != null && _token.Length > 0)
                {
                    return _token[0];
                }
                return -1;
            }
        }

        public int Minor
        {
            get
            {
                if (_token != null && _token.Length > 1)
                {
                    return _token[1];
                }
                return -1;
            }
        }

        public int Build
        {
            get
            {
                if (_token != null && _token.Length > 2)
                {
                    return _token[2];
                }
                return -1;
            }
        }

        public int Revision
        {
            get
            {
                if (_token != null && _token.Length > 3)
                {
                    return _token[3];
                }
                return -1;
            }
        }

        public iVersion()
        {
            Text = string.Empty;
        }

        public iVersion(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Stores the caller's array without copying, so later changes to that array show through
        /// Token and the comparisons.
        /// </summary>
        public iVersion(string category, int[] token)
        {
            Category = category;
            _token = token;
        }

        public override string ToString()
        {
            // An instance built from category and token has empty text, so it prints N/A.
            return string.IsNullOrEmpty(_Text) ? "N/A" : Text;
        }

        public override int GetHashCode()
        {
            return Text.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public iVersion Clone()
        {
            // MemberwiseClone is shallow: the clone shares the original's token array.
            return (iVersion)this.MemberwiseClone();
        }

        public static bool operator ==(iVersion v1, iVersion v2)
        {
            // Two nulls are equal and one null is not; otherwise equality needs the same category,
            // the same token length and equal slots.
            if (object.Equals(v1, null) || object.Equals(v2, null))
            {
                return object.Equals(v1, v2);
            }
            if (v1.Category == v2.Category && v1.Token.Length == v2.Token.Length)
            {
                for (int i = 0; i < v1.Token.Length; i++)
                {
                    if (v1.Token[i] != v2.Token[i])
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        public static bool operator !=(iVersion v1, iVersion v2)
        {
            if (object.Equals(v1, null) || object.Equals(v2, null))
            {
                return !object.Equals(v1, v2);
            }
            if (v1.Category == v2.Category && v1.Token.Length == v2.Token.Length)
            {
                for (int i = 0; i < v1.Token.Length; i++)
                {
                    if (v1.Token[i] != v2.Token[i])
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the slots from the first, and the first differing slot decides. For example, V1.10
        /// gives [1,10,0,0] and V1.9 gives [1,9,0,0], so the first is greater. Equal versions, a
        /// null side, different categories or different lengths all give false.
        /// </summary>
        public static bool operator >(iVersion v1, iVersion v2)
        {
            if (object.Equals(v1, null) || object.Equals(v2, null))
            {
                return false;
            }
            if (v1.Category == v2.Category && v1.Token.Length == v2.Token.Length)
            {
                for (int i = 0; i < v1.Token.Length; i++)
                {
                    if (v1.Token[i] > v2.Token[i])
                    {
                        return true;
                    }
                    else if (v1.Token[i] == v2.Token[i])
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors the &gt; operator with the slot comparison reversed; the same cases give false.
        /// </summary>
        public static bool operator <(iVersion v1, iVersion v2)
        {
            if (object.Equals(v1, null) || object.Equals(v2, null))
            {
                return false;
            }
            if (v1.Category == v2.Category && v1.Token.Length == v2.Token.Length)
            {
                for (int i = 0; i < v1.Token.Length; i++)
                {
                    if (v1.Token[i] < v2.Token[i])
                    {
                        return true;
                    }
                    else if (v1.Token[i] == v2.Token[i])
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// 服务端文件版本信息
    /// </summary>
    public class ServiceVersionInfo
    {
        /// <summary>
        /// 服务器路径
        /// </summary>
        public string ServicePath;
        /// <summary>
        /// 是否需要更新应用程序
        /// </summary>
        public bool IsAppUpdate;
        /// <summary>
        /// 应用程序版本
        /// </summary>
        public string AppVersion;
        /// <summary>
        /// 是否需要更新CDP Module
        /// </summary>
        public bool IsCDPModuleUpdate;
        /// <summary>
        /// CDP Module Firmware版本
        /// </summary>
        public string CDPModuleFWVersion;
        /// <summary>
        /// CDP Module Firmware文件路径(含文件名)
        /// </summary>
        public string CDPModuleFilePath;
        /// <summary>
        /// 本地程序版本
        /// </summary>
        public static string LocalAppVersion;
        /// <summary>
        /// 本地CDP Module版本
        /// </summary>
        public static string LocalCDPModuleVersion;

    }
}
