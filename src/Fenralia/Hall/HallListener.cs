/*
 * Queues messages from the hall and drains the queue in first-in, first-out order once a Lua table
 * has been registered. When a handler throws, the error is logged and the remaining messages still
 * run. Awake publishes the instance, and Clear drops the registration so that later messages wait
 * until the next Init.
 */
using System;
using System.Collections.Generic;
using XLua;
using Blaze.Framework;
using Blaze.Framework.Logging;
using UnityEngine;

namespace Fenralia.Hall
{
    /// <summary>
    /// Buffers JSON from the hall until Lua registers through Init, then hands each message to
    /// FenraliaHall_FromHall.
    /// </summary>
    public class HallListener : MonoBehaviour
    {
        #region Static Fields

        private static readonly Blaze.Framework.Logging.Logger mLogger = LogManager.GetLogger(typeof (HallListener));

        #endregion Static Fields

        #region Events/Delegates

        private readonly Queue<string> mPendingMessages = new Queue<string>();
        #endregion Events/Delegates

        #region Instance Fields

        /// <summary>
        /// Taken from the registered table at Init and called with that table as its first
        /// argument, like a Lua method call.
        /// </summary>
        private LuaFunction mFromHallHandler;

        private LuaTable mSdkInterface;

        #endregion Instance Fields

        #region Static Properties

        public static HallListener Instance { get; private set; }

        #endregion Static Properties

        #region Instance Methods

        public void Clear()
        {
            mSdkInterface = null;
            mFromHallHandler = null;
        }

        /// <summary>
        /// Queuing before the check keeps the order: messages that arrived before Init are
        /// delivered ahead of this one.
        /// </summary>
        public void FromHall(string json)
        {
            mPendingMessages.Enqueue(json);
            if (mSdkInterface == null)
            {
                return;
            }

            perform();
        }

        public void Init(LuaTable sdkInterface)
        {
            mSdkInterface = sdkInterface;
            // If the table has no such function the handler is null; every drained message then
            // fails inside the try and is logged, not kept.
            mFromHallHandler = mSdkInterface.Get<LuaFunction>("FenraliaHall_FromHall");

            perform();
        }

        #endregion Instance Methods

        #region Methods

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Each message leaves the queue before its call, so one whose handler throws is dropped
        /// after logging.
        /// </summary>
        private void perform()
        {
            while (mPendingMessages.Count > 0)
            {
                var msg = mPendingMessages.Dequeue();
                try
                {
                    mFromHallHandler.Call(mSdkInterface, msg);
                }
                catch (Exception ex)
                {
                    mLogger.ErrorFormat("[HallListener]处理协议异常 msg={0} error={1} stack={2}", msg, ex.Message, ex.StackTrace);
                }
            }
        }

        #endregion Methods
    }
}
