/*
 * Common base for the colour analyser drivers: subclasses override InitConnect, ReadLxy, Stop and
 * optionally setSBW, and report through SetAppState, which stores the state, sends a status
 * message and raises the state event. The drivers here fill Lxy as x, y, then luminance.
 */
using System;
using CommonLib.Localization;
using CommonLib.IO;
using CommonLib.LOG;


using CommonLib.Utils;

namespace PG_SERVER2.INST
{
    /// <summary>
    /// 色度分析仪基类
    /// </summary>
    /// 
    public abstract class CAnalyseDevice : IDisposable
    {
        /// <summary>
        /// Listeners get the text and a level; ERROR is 0, WARNING is 1, and AddMsg defaults to 2.
        /// </summary>
        public delegate void ShowMsg(string msg, int msgLevel = WARNING);

        #region 事件参数处理 Event encapsulation

        #region 消息处理相关 Message Handle
        public event EventHandler<StateEventArgs> OnEventStageChange;

        public event ShowMsg OnAddMsgEvent;
        #endregion

        #endregion

        #region AppSate 相关 AppState Stage


        public enum AppState
        {
            Starting,
            Started,
            Stoping,
            Stoped,
            Error
        }

        public class StateEventArgs : EventArgs
        {
            public AppState connectState = AppState.Stoped;

            public StateEventArgs(AppState stage)
            {
                connectState = stage;
            }
        }
        #endregion



        protected void DoOnEventStageChange(object sender, StateEventArgs e)
        {
        }

        #region Dispose Member
        public virtual void Dispose()
        {
        }
        #endregion


        /// <summary>
        /// 本端连接设备的端口,或把端口理解为通讯接口 Interface 指本端
        /// </summary>
        public string port = string.Empty;
        public string Tag = string.Empty;

        public const int ERROR = 0;
        public const int WARNING = 1;

        /// <summary>
        /// 是否已经创建连接
        /// </summary>
        public abstract bool Connected { get; set; }

        /// <summary>
        /// Written only by SetAppState; outside code sees it only through the state event and its
        /// message.
        /// </summary>
        private AppState appState = AppState.Stoped;

        protected CAnalyseDevice()
        {
        }



        #region PortInstrument Methods
        /// <summary>
        /// Default for devices without a reader: returns false and leaves Lxy as passed.
        /// </summary>
        public virtual bool ReadLxy(ref double[] Lxy)
        {
            return false;
        }
        public virtual bool InitConnect()
        {
            return false;
        }

        public virtual void setSBW(int SBWIndex)
        {
        }
        public virtual void Stop()
        {
        }
        #endregion

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="msg"></param>
        protected void AddMsg(string msg, int MsgLevel = 2)
        {
            // The text reaches the debug output even when no listener is attached.
            System.Diagnostics.Debug.WriteLine(msg);
            OnAddMsgEvent?.Invoke(msg, MsgLevel);
        }

        protected void SetAppState(AppState state)
        {
            // The state is stored before the event fires, and handlers run synchronously on the
            // caller's thread.
            appState = state;
            string msg = "色度分析仪 " + Tag + "色度分析仪网络连接状态为" + appState.ToString();
            AddMsg(msg, 2);
            StateEventArgs e = new StateEventArgs(appState);
            OnEventStageChange?.Invoke(this, e);
        }
    }
}
