/*
 * Sends a second-generation CPPI telegram to a device by wrapping it in a first-generation CPPI
 * command. The V2 telegram bytes, preceded by ForwardAddress, become the block of an iCppiTelegram
 * addressed to ProxyAddress with ProxyFunCode. That telegram goes through the wrapped
 * iCppiDispatcher with the caller's timeout and function-code setting. A successful non-empty
 * reply block is parsed back into an iCppiV2Telegram.
 */
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using System;
using System.Collections.Generic;

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// 用普通iCPPI指令转发传输iCPPI 2代帧设备 的Dispatcher
    /// 此类需要自行配置需要Call的普通iCPPI指令的通用地址和功能码，一般为广播地址0xFF，常见广播功能码092A4手自动， 0BFCA读AD值（以具体产品为准）
    /// 
    /// 常用于iCppiV2Telegram构造toAddr >= 0x80的报文（
    /// （ToAddr ，用于iCppiV2Telegram中报文构造时，构造为目标设备掩码中的任一设备地址，用于iCPPI转发器指令，此地址应该为在
    /// （toAddr & TargetMask）中除备选转发地址外的其余设备地址中的任一）
    /// </summary>
    public class iCppiV2WithCppiProxyDispatcher : IDispatcher
    {
        private byte _proxyAddress;
        private ushort _proxyFunCode;
        private iCppiDispatcher _cppiDispatcher;
        private byte _forwardAddress;

        /// <summary>
        /// 普通iCPPI指令的通用地址 常见广播地址Broadcast = 0xff 
        /// </summary>
        private byte ProxyAddress
        {
            get { return _proxyAddress; }
            set { _proxyAddress = value; }
        }

        /// <summary>
        /// 普通iCPPI指令的功能码 常见广播功能码092A4一类
        /// </summary>
        private ushort ProxyFunCode
        {
            get { return _proxyFunCode; }
            set { _proxyFunCode = value; }
        }

        /// <summary>
        /// 默认调度策略
        /// </summary>
        public IPolicy DefaultPolicy
        {
            get
            {
                return _defaultPolicy;
            }
            set
            {
                _defaultPolicy = value;
            }
        }

        /// <summary>
        /// 内部通讯使用的第1代CPPI调度器
        /// </summary>
        private iCppiDispatcher CppiDispatcher
        {
            get { return _cppiDispatcher; }
            set { _cppiDispatcher = value; }
        }

        /// <summary>
        /// 转换地址--一个包含在toAddr && TargetMask中用于被用做最终转发地址的设备地址值
        /// </summary>
        private byte ForwardAddress
        {
            get { return _forwardAddress; }
            set { _forwardAddress = value; }
        }

        /// <summary>
        /// Used whenever Execute receives a null policy.
        /// </summary>
        private IPolicy _defaultPolicy = new iCppiV2Policy(1000);
        private List<Byte> data = new List<Byte>(64);
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="cppiDispatcher">iCppi调度器，用于转发第2代通讯CPPI数据的iCppi指令</param>
        /// <param name="proxyAddress">iCppiProxy转发器代理地址，在iCPPI转发器指令中用于指示转发功能的设备地址--通常0xFF 广播地址</param>
        /// <param name="proxyFunCode">iCppiProxy转发器功能码，在iCPPI转发器指令中用于明确转发功能码--具体以产品为准（常见广播功能码）</param>
        /// <param name="forwardAddress">iCppi第2代帧转发地址，是ToAddress中包含在TargetMask中的另一个地址，做最终转发地址，当TargetMask找不到对应设备时需要在该地址 </param>
        public iCppiV2WithCppiProxyDispatcher(iCppiDispatcher cppiDispatcher, byte proxyAddress, ushort proxyFunCode, byte forwardAddress)
        {
            // The overloads without a client use cppiDispatcher.Client, so that dispatcher must
            // have been built with a client.
            CppiDispatcher = cppiDispatcher;
            ProxyAddress = proxyAddress;
            ProxyFunCode = proxyFunCode;
            ForwardAddress = forwardAddress;
        }

        /// <summary>
        /// 执行无回应命令-不处理，统一到带回应的方法处理 
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public IResponse Execute(ICommand command)
        {
            return Execute(CppiDispatcher.Client, command, DefaultPolicy);
        }

        public IResponse Execute(ICommand command, IPolicy policy)
        {
            return Execute(CppiDispatcher.Client, command, policy);
        }

        /// <summary>
        /// Returns an empty iCppiV2Telegram when the client is not the inner dispatcher's client or
        /// is closed, or when the command or policy has the wrong type. It also returns one when
        /// the forwarded exchange fails or returns no block.
        /// </summary>
        public IResponse Execute(IComm client, ICommand command, IPolicy policy)
        {
            // The inner dispatcher locks the same client.Locker again; C# monitors are re-entrant
            // on the same thread, so this nested lock does not block.
            lock (client.Locker)
            {
                iCppiV2Telegram cppiv2Telegram = command as iCppiV2Telegram;
                if ((policy == null)) policy = DefaultPolicy;
                iCppiV2Policy cppiv2Policy = policy as iCppiV2Policy;

                // The inner Execute always talks to its own client, so any other client passed
                // here is refused rather than silently ignored.
                if ( client != CppiDispatcher.Client ||
                    !client.IsOpen || cppiv2Telegram == null ||
                    cppiv2Policy == null)
                    return new iCppiV2Telegram();

                //需要传输的CPPIV2 帧报文
                byte[] block = cppiv2Telegram.Telegram;//需要装载的block指令体，通过2代的通用广播地址转发出去
                // The forwarded block is one byte longer than the V2 telegram, e.g. a 10-byte
                // telegram becomes 11 bytes with ForwardAddress at index 0.
                byte[] forWardData = new byte[block.Length + 1];
                forWardData[0] = ForwardAddress; //转换地址
                Array.Copy(block, 0, forWardData, 1, block.Length);

                iCppiTelegram forWardTelegram = new iCppiTelegram(ProxyAddress, ProxyFunCode, forWardData);//构造forward转发的CPPI报文
                //由于forward命令不需要返回成功与否，并且需要考虑在转发器转发的广播地址中的设备率先响应，然后掩码终点设备响应速度慢的情况出现
                //这种情形下需要强制等待来自掩码终点设备的响应，这和调用方无关，通常命令调用中由于forward特殊指令的缘故，导致该种情形下
                //无法获取目标POWER等设备的响应。
                iCppiPolicy forWardPolicy = new iCppiPolicy(cppiv2Policy.Timeout, cppiv2Policy.IsFunctionCodeCheck);//构造forward转发的CPPI报文调度器
                // The reply wait uses the caller's V2 timeout and function-code check, carried
                // over into a first-generation policy.
                iCppiTelegram forWardResponse = CppiDispatcher.Execute(forWardTelegram, forWardPolicy) as iCppiTelegram;

                //已经写入，判断2代帧指令是否能够响应
                if (forWardResponse.Status==iCppiTelegramStatus.OK && forWardResponse.Block.Length>0)
                {
                    // Only the returned block is parsed; the first-generation wrapper around it is
                    // dropped.
                    return iCppiV2Telegram.Parse(new List<byte>(forWardResponse.Block));
                }
                
                return  new iCppiV2Telegram();
            }
        }
    }
}
