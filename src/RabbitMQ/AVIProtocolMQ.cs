/*
 * Answers JSON commands that arrive as RPC requests on two queues and lets the application handle
 * each one through an event. A request goes through ReceiveData, which skips blank text or a state
 * where Common.IsUInit is false, and then ParseCommand. ParseCommand cleans the text, deserializes
 * it into a JsonMessage and raises the event that matches Header.MessageName. The handler writes
 * its reply into the shared ref string, and that string is returned as the RPC response. SendData
 * is a separate outbound path that publishes a JsonMessage on the CIMPC topic.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CommonLib.LOG;

namespace PG_SERVER2.RabbitMQ
{
    public class AVIProtocolMQ : RabbitMQHelper
    {
        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="msgLevel"></param>
        public delegate void ShowMsg(string msg, int msgLevel = 1);
        /// <summary>
        /// Raised with the full exception text in each catch block, alongside a shorter message on
        /// ErrorEvent.
        /// </summary>
        public event ShowMsg MsgEvent;
        /// <summary>
        /// Recipe检索
        /// </summary>
        /// <param name="info"></param>
        /// <param name="returnData"></param>
        public delegate void RecipeInquireDlegate(JsonMessage info, ref string returnData);
        /// <summary>
        /// Like each command event below, handlers get the parsed message and set returnData, which
        /// becomes the reply. With no handler attached the reply is an empty string; with several
        /// handlers, each sees the previous one's value and the last assignment wins.
        /// </summary>
        public event RecipeInquireDlegate RecipeInquireEvent;
        /// <summary>
        /// Pattern检索
        /// </summary>
        /// <param name="info"></param>
        /// <param name="returnData"></param>
        public delegate void PatternInquireDlegate(JsonMessage info, ref string returnData);
        public event PatternInquireDlegate PatternInquireEvent;
        /// <summary>
        /// 整个Recipe的Pattern检索
        /// </summary>
        /// <param name="info"></param>
        /// <param name="returnData"></param>
        public delegate void AllPatternInquireDlegate(JsonMessage info, ref string returnData);
        public event AllPatternInquireDlegate AllPatternInquireEvent;
        /// <summary>
        /// AVI初始化
        /// </summary>
        /// <param name="info"></param>
        /// <param name="returnData"></param>
        public delegate void InitialDlegate(JsonMessage info, ref string returnData);
        public event InitialDlegate InitialEvent;
        /// <summary>
        /// 信号设置
        /// </summary>
        /// <param name="info"></param>
        /// <param name="returnData"></param>
        public delegate void SignalDlegate(JsonMessage info, ref string returnData);
        public event SignalDlegate SignalEvent;
        /// <summary>
        /// Pattern前进
        /// </summary>
        /// <param name="info"></param>
        /// <param name="returnData"></param>
        public delegate void PatternForwardDlegate(JsonMessage info, ref string returnData);
        public event PatternForwardDlegate PatternForwardEvent;
        /// <summary>
        /// Pattern后退
        /// </summary>
        /// <param name="info"></param>
        /// <param name="returnData"></param>
        public delegate void PatternBackDlegate(JsonMessage info, ref string returnData);
        public event PatternBackDlegate PatternBackEvent;
        /// <summary>
        /// PatternName检索
        /// </summary>
        /// <param name="info"></param>
        /// <param name="returnData"></param>
        public delegate void PatternNameDlegate(JsonMessage info, ref string returnData);
        public event PatternNameDlegate PatternNameEvent;
        /// <summary>
        /// PatternNo检索
        /// </summary>
        /// <param name="info"></param>
        /// <param name="returnData"></param>
        public delegate void PatternNoDlegate(JsonMessage info, ref string returnData);
        public event PatternNoDlegate PatternNoEvent;
        /// <summary>
        /// 当前电流设定
        /// </summary>
        /// <param name="info"></param>
        /// <param name="returnData"></param>
        public delegate void CurrentPowerDlegate(JsonMessage info, ref string returnData);
        public event CurrentPowerDlegate CurrentPowerEvent;
        /// <summary>
        /// Recipe改变
        /// </summary>
        /// <param name="info"></param>
        /// <param name="returnData"></param>
        public delegate void RecipeChangeDlegate(JsonMessage info, ref string returnData);
        public event RecipeChangeDlegate RecipeChangeEvent;
        /// <summary>
        /// CellLoading
        /// </summary>
        /// <param name="info"></param>
        /// <param name="returnData"></param>
        public delegate void CellLoadingDlegate(JsonMessage info, ref string returnData);
        public event CellLoadingDlegate CellLoadingEvent;
        /// <summary>
        /// 时间戳设置
        /// </summary>
        /// <param name="info"></param>
        /// <param name="returnData"></param>
        public delegate void DateTimeSetDlegate(JsonMessage info, ref string returnData);
        public event DateTimeSetDlegate DateTimeSetEvent;
        /// <summary>
        /// 接收到数据
        /// </summary>
        /// <param name="data"></param>
        public delegate void ReceiveDataDlegate(string data);
        /// <summary>
        /// Raised with the cleaned text before deserialization, so it fires even for messages that
        /// then fail to parse.
        /// </summary>
        public event ReceiveDataDlegate ReceiveDataEvent;
        /// <summary>
        /// 数据格式错误
        /// </summary>
        /// <param name="msg"></param>
        public delegate void ErrorDlegate(string msg);
        public event ErrorDlegate ErrorEvent;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Host"></param>
        /// <param name="VirtualHost"></param>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        public AVIProtocolMQ(string Host, string VirtualHost, string UserName, string Password) : base(Host, VirtualHost, UserName, Password)
        {
            // Handlers are registered whether or not the bus is connected yet: the registration waits for the
            // connection up to its timeout.
            RegisterResponse();
            // IsConnected can block for up to 10 seconds while a connection is attempted, so
            // constructing this object can stall the calling thread that long.
            if (IsConnected)
            {
                LogStorage.Logs.Add(LogLevel.INFO, "Rabbit_MQ Connected!");
            }
            else
            {
                LogStorage.Logs.Add(LogLevel.INFO, "Rabbit_MQ Connect Fail!");
            }
        }
        /// <summary>
        /// 注册Response到Queue接受消息
        /// </summary>
        private void RegisterResponse()
        {
            try
            {
                // Both queues are served by the same handler, so a command is treated alike
                // whichever queue it arrives on.
                ResponseAsync("CIMPC_R_Gamma", ReceiveData);
                ResponseAsync("PGCommand", ReceiveData);
            }
            catch (Exception ex)
            {
                // called from the constructor, before anyone subscribes to MsgEvent or ErrorEvent
                LogStorage.Logs.Add(LogLevel.Error, "注册回复请求失败 " + ex);
                MsgEvent?.Invoke(ex.ToString());
                ErrorEvent?.Invoke("注册回复请求失败");
            }
        }

        /// <summary>
        /// 回复数据
        /// </summary>
        /// <param name="info"></param>
        public async void SendData(JsonMessage info)
        {
            // Logged before the connection check, so the message is recorded even when it is never
            // sent.
            LogStorage.Logs.Add(LogLevel.INFO, "Rabbit_MQ ACK:" + JsonConvert.SerializeObject(info));
            string data = "";
            try
            {
                // When not connected the message is dropped without raising ErrorEvent, and the
                // check itself can wait up to 10 seconds. Callers cannot await this async void
                // method; failures show only through the events.
                if (IsConnected)
                {
                    data = JsonConvert.SerializeObject(info);
                    await PublishAsync(data, "CIMPC");

                }
            }
            catch (Exception ex)
            {
                MsgEvent?.Invoke(ex.ToString());
                ErrorEvent?.Invoke("回复数据失败，Data：" + data);
            }
        }


        /// <summary>
        /// 接受数据 异步回复
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private Task<string> ReceiveData(string data)
        {
            // Handlers of the command events run inside this task, possibly on a thread other than
            // the UI thread.
            return Task<string>.Factory.StartNew(() =>
            {
                string returnData = "";
                // Whitespace-only requests, and all requests while Common.IsUInit is false, get an
                // empty reply without being logged or parsed.
                if (!string.IsNullOrEmpty(data.Trim()) && Common.IsUInit)
                {
                    ParseCommand(data, ref returnData);
                    LogStorage.Logs.Add(LogLevel.INFO, "[rabbitMQ] 回复信息" + returnData);
                }
                return returnData;
            });
        }
        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="returnData"></param>
        private void ParseCommand(string data, ref string returnData)
        {
            try
            {

                LogStorage.Logs.Add(LogLevel.INFO, "Rabbit_MQ Receive  :" + data);

                // Removes every backslash and unwraps objects sent as quoted strings: the text
                // "{\"a\":1}", including its outer quotes, becomes {"a":1}. Backslashes inside
                // ordinary string values are removed as well.
                data = data.Replace("\\", "").Replace("\"{", "{").Replace("}\"", "}");
                ReceiveDataEvent?.Invoke(data);
                // 此处容易出现异常
                object js = JsonConvert.DeserializeObject(data);
                // JsonMessage starts with an empty Header, so a message without a Header key still
                // has one whose MessageName is null; Enum.Parse then throws and the catch reports
                // a format error.
                JsonMessage info = JsonConvert.DeserializeObject<JsonMessage>(data);

                // Enum.Parse is case-sensitive and throws for an unknown name, which ends in the
                // catch as a format error. The default branch is reached only by a numeric name,
                // such as "99", that matches no defined AVICommandType.
                switch ((AVICommandType)Enum.Parse(typeof(AVICommandType), info.Header.MessageName))
                {
                    case AVICommandType.RecipeInquire:
                        RecipeInquireEvent?.Invoke(info, ref returnData);
                        break;
                    case AVICommandType.PatternInquire:
                        PatternInquireEvent?.Invoke(info, ref returnData);
                        break;
                    case AVICommandType.AllPatternInquire:
                        AllPatternInquireEvent?.Invoke(info, ref returnData);
                        break;
                    case AVICommandType.Initial:
                        InitialEvent?.Invoke(info, ref returnData);
                        break;
                    case AVICommandType.Signal:
                        SignalEvent?.Invoke(info, ref returnData);
                        break;
                    case AVICommandType.PatternForward:
                        PatternForwardEvent?.Invoke(info, ref returnData);
                        break;
                    case AVICommandType.PatternBack:
                        PatternBackEvent?.Invoke(info, ref returnData);
                        break;
                    case AVICommandType.PatternName:
                        PatternNameEvent?.Invoke(info, ref returnData);
                        break;
                    case AVICommandType.PatternNo:
                        PatternNoEvent?.Invoke(info, ref returnData);
                        break;
                    case AVICommandType.CurrentPower:
                        CurrentPowerEvent?.Invoke(info, ref returnData);
                        break;
                    case AVICommandType.RecipeChange:
                        RecipeChangeEvent?.Invoke(info, ref returnData);
                        break;
                    case AVICommandType.CellLoading:
                        CellLoadingEvent?.Invoke(info, ref returnData);
                        break;
                    case AVICommandType.DateTimeSet:
                        DateTimeSetEvent?.Invoke(info, ref returnData);
                        break;
                    default:
                        ErrorEvent?.Invoke("异常指令，MessageName：" + info.Header.MessageName);
                        break;

                }
            }
            catch (Exception ex)
            {
                // Failures in cleaning, deserializing, dispatch or a handler itself all end here;
                // returnData keeps whatever a handler had set before the throw.
                MsgEvent?.Invoke(ex.ToString());
                ErrorEvent?.Invoke("数据格式不正确，Data：" + data);
                LogStorage.Logs.Add(LogLevel.INFO, "Rabbit_MQ 数据格式不正确!" + data);
            }
        }
    }
    /// <summary>
    /// 头
    /// </summary>
    public class Header
    {
        /// <summary>
        /// Selects the command; it has to spell an AVICommandType member exactly.
        /// </summary>
        public string MessageName { get; set; }
        public string TransactionId { get; set; }
        public string Tag { get; set; }
        public string UserId { get; set; }
    }
    /// <summary>
    /// 结果
    /// </summary>
    public class Result
    {
        public string Code { get; set; }
        public string Message { get; set; }

    }
    /// <summary>
    /// JSON
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class JsonMessage
    {
        /// <summary>
        /// Starting with empty Header and Result lets handlers set reply fields without null
        /// checks; deserialization populates them when the JSON carries those keys.
        /// </summary>
        public JsonMessage()
        {
            Header = new Header();
            Result = new Result();
        }
        /// <summary>
        /// 头
        /// </summary>
        [JsonProperty]
        public Header Header { get; set; }
        /// <summary>
        /// 体
        /// </summary>
        [JsonProperty]
        public Newtonsoft.Json.Linq.JObject Body { get; set; }
        /// <summary>
        /// Under OptIn serialization only members marked [JsonProperty] are read or written, so a
        /// new property needs this attribute to appear in the JSON.
        /// </summary>
        [JsonProperty]
        public Result Result { get; set; }
    }
}
