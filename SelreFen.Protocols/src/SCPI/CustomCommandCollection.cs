/*
 * Stores the defined custom SCPI command headers and finds which one an input header matches.
 * FindIndex checks the input for basic syntax, strips a leading colon and a trailing :ECHO and
 * splits it into keys. It then tests each stored command in order and returns the first whose key
 * count range, '*' or query form and key spelling or regex fit. Insertion order therefore decides
 * which of two overlapping commands wins. Remove and Contains use the same matching rules, not
 * exact string equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SelreFen.Protocols.SCPI
{
    public class CustomCommandCollection
    {
        private List<CustomCommandInfo> commands;

        public CustomCommandCollection()
        {
            this.commands = new List<CustomCommandInfo>();
        }

        /// <summary>
        /// 自定义命令个数
        /// </summary>
        public int Count
        {
            get
            {
                return this.commands.Count;
            }
        }

        /// <summary>
        /// 添加自定义命令
        /// </summary>
        /// <param name="cmd"></param>
        public void Add(string cmd) 
        {
            this.commands.Add(new CustomCommandInfo(cmd));
        }

        /// <summary>
        /// 在指定位置插入自定义命令
        /// </summary>
        /// <param name="index"></param>
        /// <param name="cmd"></param>
        public void Insert(int index, string cmd)
        {
            this.commands.Insert(index, new CustomCommandInfo(cmd));
        }

        /// <summary>
        /// 清除所有自定义命令
        /// </summary>
        public void Clear()
        {
            this.commands.Clear();
        }

        /// <summary>
        /// 根据指定的索引移除自定义命令
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool RemoveAt(int index)
        {
            // Out-of-range indexes return false instead of throwing.
            if (index < 0 || index >= this.commands.Count)
            {
                return false;
            }

            this.commands.RemoveAt(index);

            return true;
        }

        /// <summary>
        /// 移除指定的自定义命令
        /// </summary>
        /// <param name="head"></param>
        /// <returns></returns>
        public bool Remove(string head) 
        {

            // Removes the first command that the input header matches, which need not be textually
            // identical to it.
            int index = this.FindIndex(head);
            if (index >= 0)
            {
                this.RemoveAt(index);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断是否包含指定的自定义命令
        /// </summary>
        /// <param name="head"></param>
        /// <returns></returns>
        public bool Contains(string head)
        {

            if (this.FindIndex(head) != -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 查找指定命令的索引
        /// </summary>
        /// <param name="head"></param>
        /// <returns></returns>
        public int FindIndex(string head)
        {
            // Headers starting with ":*" are rejected; a common command must be written as "*CMD"
            // without a leading colon.
            if(head.Length>=2)
            {
                if(head[0]==':'&&head[1]=='*')
                {
                    return -1;
                }
            }

            // An empty key such as "A::B" shows up as "::" and is rejected.
            if (head.Replace("::", string.Empty).Length != head.Length)
            {
                return -1;
            }

            // At most one '*' is allowed in the header.
            if (ScpiParser.CountOf(head, '*') > 1)
            {
                return -1;
            }
            
            if (head.StartsWith(":"))
            {
                head = head.Remove(0, 1);
            }

            // A trailing ECHO key is removed while the query mark is kept, e.g. "MEAS:VOLT:ECHO?"
            // becomes "MEAS:VOLT?", so echo requests match the plain command.
            head = Regex.Replace(head, @"^(.+):ECHO(\?)?$", @"$1$2", RegexOptions.Multiline | RegexOptions.IgnoreCase);

            // Keys are counted without '?', e.g. "SENS:FREQ?" gives 2 keys, which must lie within
            // the command's MinHeadKeyCount..MaxHeadKeyCount.
            string[] strKeys = ScpiParser.SplitString(head.Replace("?", string.Empty), ':');
            int cmdKeyCount = strKeys.Length;
            for (int i = 0; i < this.commands.Count; i++)
            {
                if (cmdKeyCount >= this.commands[i].MinHeadKeyCount && cmdKeyCount <= this.commands[i].MaxHeadKeyCount)
                {
                    // Common '*' commands match only other '*' commands, by whole-string
                    // comparison ignoring case, '?' included.
                    if (head[0] == '*')
                    {
                        if (this.commands[i].Head[0] == '*')
                        {
                            if (head.Equals(this.commands[i].Head, StringComparison.CurrentCultureIgnoreCase))
                            {
                                return i;
                            }
                        }
                    }
                    else
                    {
                        if (this.commands[i].Head[0] != '*')
                        {
                            // A query input matches only query commands, and a set input only set
                            // commands.
                            if ((head.EndsWith("?") && this.commands[i].Head.EndsWith("?")) || (!head.EndsWith("?") && !this.commands[i].Head.EndsWith("?")))
                            {
                                // Without '#' placeholders, the fixed first and last keys are
                                // compared directly; brackets mark keys that may be left out.
                                if (ScpiParser.CountOf(this.commands[i].Head, '#') == 0)
                                {
                                    string[] CustomKeyVales = ScpiParser.SplitString(this.commands[i].Head.Replace("?", string.Empty), ':');
                                    int equalCount = 0;
                                    // A first key starting with '[' is optional and is not
                                    // compared here.
                                    if (!CustomKeyVales[0].StartsWith("["))
                                    {
                                        if (!this.KeyIsEqual(strKeys[0], CustomKeyVales[0].Replace("[", string.Empty)))
                                        {
                                            continue;
                                        }
                                        equalCount++;
                                    }
                                    // A last key ending with ']' is optional and is not compared
                                    // here.
                                    if (!CustomKeyVales[CustomKeyVales.Length - 1].EndsWith("]"))
                                    {
                                        if (!this.KeyIsEqual(strKeys[strKeys.Length - 1], CustomKeyVales[CustomKeyVales.Length - 1].Replace("]", string.Empty)))
                                        {
                                            continue;
                                        }
                                        equalCount++;
                                    }
                                    // If the command has more keys than the two checked here, the
                                    // full regex decides; otherwise the key checks alone make it a
                                    // match.
                                    if (this.commands[i].MaxHeadKeyCount > equalCount)
                                    {//目前只能识别形如[ROUTe[:PATH]]&[ROUTe[:PATH]]中最后一个条目为可省略的情况;
                                        if (Regex.IsMatch(head, this.commands[i].HeadRegexExpression, RegexOptions.Multiline | RegexOptions.IgnoreCase))
                                        {
                                            return i;
                                        }
                                    }
                                    else
                                    {//自定义命令中不连续为可省略
                                        return i;
                                    }


                                }
                                else
                                {//形如[SENSe:FREQuency:TEST1#:TEST2[:TEST3[:X[:H]]]]
                                    // Headers with '#' numeric-suffix placeholders are matched by
                                    // regex alone.
                                    if (Regex.IsMatch(head, this.commands[i].HeadRegexExpression, RegexOptions.Multiline | RegexOptions.IgnoreCase))
                                    {
                                        return i;
                                    }
                                }
                            }
                        }
                    }
                }
                
            }
            return -1;
        }

        /// <summary>
        /// 根据命令在自定义命令集中的先引获取相应的命令
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public CustomCommandInfo GetOne(int index)
        {
            // Throws for an invalid index, unlike RemoveAt.
            return this.commands[index];
        }

        /// <summary>
        /// Returns a new array, so adding or removing later does not change it, though the elements
        /// are the same objects.
        /// </summary>
        public CustomCommandInfo[] GetAll()
        {
            return this.commands.ToArray();
        }

        /// <summary>
        /// Accepts the full key or exactly its short form, ignoring case. E.g. for "FREQuency" the
        /// short form is "FREQ", so "freq" and "FREQUENCY" match but "FREQU" does not.
        /// </summary>
        private bool KeyIsEqual(string inputKey, string custumKey)
        {
            int shortFormLen = this.LenthofShortForm(custumKey);
            if (inputKey.Length == custumKey.Length)
            {
                if (inputKey.Equals(custumKey, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            else if (inputKey.Length == shortFormLen)
            {
                if (inputKey.Equals(custumKey.Substring(0, shortFormLen), StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the index of the first lowercase character, e.g. 4 for "VOLTage", or the full
        /// length when the key has no lowercase letters.
        /// </summary>
        private int LenthofShortForm(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (char.IsLower(str, i))
                {
                    return i;
                }
            }
            return str.Length;
        }
    }
}
