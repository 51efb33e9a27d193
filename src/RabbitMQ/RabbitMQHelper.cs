using EasyNetQ;
using EasyNetQ.FluentConfiguration;
using EasyNetQ.Producer;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PG_SERVER2.RabbitMQ
{
    public class RabbitMQHelper
    {
        public IBus bus;
        public RabbitMQHelper(string Host, string VirtualHost, string UserName, string Password)
        {
            try
            {
                // requestedHeartbeat and timeout are both in seconds. If creation fails, bus stays
                // null, and every later member that uses it throws.
                string connectionString = string.Format("host={0};virtualHost={1};username={2};password={3};requestedHeartbeat=4;timeout=10", Host, VirtualHost, UserName, Password);
                bus = RabbitHutch.CreateBus(connectionString);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// 发布到Topic      客户端发送
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="topic"></param>
        public Task PublishAsync(string msg, string topic)
        {
            // When the topic is given as "CIMPC", the message is published with that topic as its
            // routing key.
            Task t = bus.PublishAsync(msg, x => x.WithTopic(topic));
            return t;
        }

        /// <param name="subscriptionId"></param>
        /// <param name="topic"></param>
        /// <param name="OnReceiveMsg"></param>
        /// <returns></returns>
        public ISubscriptionResult SubscribeAsync(string subscriptionId, string topic, Func<string, Task> OnReceiveMsg)
        {
            return bus.SubscribeAsync(subscriptionId, OnReceiveMsg, x => x.WithTopic(topic));
        }

        /// <summary>
        /// 请求，同时等待回复
        /// 最简单使用情况：如若发布订阅接口都是string类型，则就相当于类型转换
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="queue"></param>
        public Task<string> RequestAsync(string msg, string queue)
        {
            Task<string> task = bus.RequestAsync<string, string>(msg, x => x.WithQueueName(queue));
            return task;
        }

        /// <summary>
        /// 将 response 注册到queue表示它们是等待数据请求
        /// 并且queue需要和请求queue对应，一并实例化回调函数
        /// 最简单使用情况：如若发布订阅接口都是string类型，则就相当于类型转换
        /// </summary>
        /// <param name="queue"></param>
        /// <param name="customResponder"></param>
        public void ResponseAsync( string queue,
            Func<string, Task<string>> customResponder)
        {
            // The responder's returned string is sent back as the reply to the requester, on the
            // named queue.
            bus.RespondAsync(customResponder,cfg => cfg.WithQueueName(queue));
        }
        public void Close()
        {
            bus.Dispose();
        }
    }
}
