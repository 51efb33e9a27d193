namespace PG_SERVER2.RabbitMQ
{
    public static class Common
    {
        /// <summary>
        /// 界面初始化完成: requests are ignored until everything is started
        /// </summary>
        public static bool IsUInit = false;
    }
}
