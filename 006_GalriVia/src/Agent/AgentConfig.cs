/*
 * Holds two static read-only strings, each built once by passing fixed text to Encrypt.TEXT.
 */
namespace GalriVia.Agent
{
    public class AgentConfig
    {
        //这个两个中不带中文
        public static readonly string AGENT_SERVICE_NAME = Encrypt.TEXT("DormelorAgentService");
        public static readonly string SEND_AGENT_KEY = Encrypt.TEXT("10_1_1_1");        

    }
}
