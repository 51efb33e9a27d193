/*
 * Wraps an EasyNetQ bus built through a dependency-injection container and exposes topic
 * publish/subscribe, RPC requests and RPC responders on named queues, all carrying plain strings.
 * Every member goes through the bus field, so the constructor must have succeeded first.
 * IsConnected forces a connection attempt before reporting status. Close disposes the container,
 * and the bus is not used after that.
 */
using EasyNetQ;
using EasyNetQ.Persistent;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PG_SERVER2.RabbitMQ
{
    public class RabbitMQHelper
    {
        public IBus bus;
        private ServiceProvider provider;
        public RabbitMQHelper(string Host, string VirtualHost, string UserName, string Password)
        {
            try
            {
                // requestedHeartbeat and timeout are given in seconds: a 4-second heartbeat and a
                // 10-second connection timeout.
                string connectionString = string.Format("host={0};virtualHost={1};username={2};password={3};requestedHeartbeat=4;timeout=10", Host, VirtualHost, UserName, Password);
                ServiceCollection services = new ServiceCollection();
                services.AddEasyNetQ(connectionString);
                provider = services.BuildServiceProvider();
                // If any step above throws, the error is shown in a message box and bus stays
                // null.
                bus = provider.GetRequiredService<IBus>();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// The bus connects lazily: connect first, then read the status
        /// </summary>
        public bool IsConnected
        {
            get
            {
                try
                {
                    // off the caller's synchronization context (the UI thread would block the connect)
                    Task.Run(() => bus.Advanced.EnsureConnectedAsync(PersistentConnectionType.Consumer, CancellationToken.None)).Wait(10000);
                }
                catch (Exception)
                {
                }
                // Only the consumer connection is checked; a connect attempt that times out after
                // 10 seconds or throws still falls through to this read of the current state.
                return bus.Advanced.GetConnectionStatus(PersistentConnectionType.Consumer).State == PersistentConnectionState.Connected;
            }
        }

        /// <summary>
        /// 发布到Topic      客户端发送
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="topic"></param>
        public Task PublishAsync(string msg, string topic)
        {
            // Sent as a string message with the given topic; only subscriptions bound to a
            // matching topic receive it.
            return bus.PubSub.PublishAsync(msg, x => x.WithTopic(topic));
        }

        /// <param name="subscriptionId"></param>
        /// <param name="topic"></param>
        /// <param name="OnReceiveMsg"></param>
        /// <returns></returns>
        public Task<SubscriptionResult> SubscribeAsync(string subscriptionId, string topic, Func<string, Task> OnReceiveMsg)
        {
            // Subscribers sharing one subscriptionId share a queue and split its messages; the
            // cancellation token is not passed on to OnReceiveMsg.
            return bus.PubSub.SubscribeAsync<string>(subscriptionId, (m, ct) => OnReceiveMsg(m), x => x.WithTopic(topic));
        }

        /// <summary>
        /// 请求，同时等待回复
        /// 最简单使用情况：如若发布订阅接口都是string类型，则就相当于类型转换
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="queue"></param>
        public Task<string> RequestAsync(string msg, string queue)
        {
            // Completes with the string the responder on that queue returns.
            return bus.Rpc.RequestAsync<string, string>(msg, x => x.WithQueueName(queue));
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
            // Each request on the queue gets the string from customResponder's task as its reply.
            // The handle returned by RespondAsync is not kept, so the responder stays registered
            // until the bus is disposed.
            bus.Rpc.RespondAsync<string, string>((r, ct) => customResponder(r), cfg => cfg.WithQueueName(queue));
        }
        public void Close()
        {
            // Disposal runs on the thread pool while the caller blocks until it finishes, so it
            // does not resume on the caller's synchronization context.
            Task.Run(() => provider.DisposeAsync().AsTask()).Wait();
        }
    }
}
