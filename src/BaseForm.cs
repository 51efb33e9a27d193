namespace PG_SERVER2
{
    public static class BaseForm
    {
        /// <summary>
        /// Message levels of AddMsg: 0 error, 1 warning, 2 information
        /// </summary>
        public static class MsgInfoType
        {
            public const int ERR = 0;
            public const int SUCCESS = 2;
        }
    }
}
