using System;
using CalabashIPCServer;
using CalabashServiceModel.IPC;
using Newtonsoft.Json.Linq;

namespace BGMProtocol
{
    /// <summary>
    /// 控制台的本地 IPC 服务：程序运行期间开着 TcpUdpServer，客户端发来 Auth 消息即通过验证，
    /// 不再被当作未验证的连接移除。消息处理不依赖窗口。
    /// </summary>
    public class BGMJsonRPC
    {
        public TcpUdpServer Server;

        public void main(MainWindow window)
        {
            this.Start(new TcpUdpServer());
        }

        public void Start(TcpUdpServer server)
        {
            this.Server = server;
            this.Server.ReceiveTcpDataEvent += this.OnReceiveTcpData;
        }

        /// <summary>
        /// Auth 消息的 para 是 IPCClass.IPCAuth {id, pName}：记下客户端的名称和序号并标记为已验证
        /// </summary>
        private void OnReceiveTcpData(object sender, MessageReceivedEventArgs e)
        {
            // Anything other than an Auth message with a para is ignored, and the session stays
            // unverified.
            IPCMessage message = IPCMessage.Generate(e.Message);
            if (message == null || message.action != IPCMessage.MessageAction.Auth || message.para == null)
            {
                return;
            }
            try
            {
                // para is re-read through JToken so that whatever object Newtonsoft produced maps
                // onto IPCAuth's fields.
                IPCClass.IPCAuth auth = JToken.FromObject(message.para).ToObject<IPCClass.IPCAuth>();
                e.Session.Label = auth.pName;
                e.Session.Slot = auth.id;
                // Set last, so an exception above leaves the session unverified.
                e.Session.IsVerified = true;
            }
            catch (Exception)
            {
                // 无法解析的 Auth 不算验证
            }
        }
    }
}
