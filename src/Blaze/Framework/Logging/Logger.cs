using System;
using UnityEngine;

namespace Blaze.Framework.Logging
{
    /// <summary>
    /// Writes through UnityEngine.Debug, each message prefixed with the type that logs it.
    /// </summary>
    public class Logger
    {
        private readonly string mPrefix;

        public Logger(Type type)
        {
            mPrefix = "[" + type.Name + "] ";
        }

        public void Warning(string message)
        {
            Debug.LogWarning(mPrefix + message);
        }

        public void WarningFormat(string format, params object[] args)
        {
            Debug.LogWarning(mPrefix + formatMessage(format, args));
        }

        public void ErrorFormat(string format, params object[] args)
        {
            Debug.LogError(mPrefix + formatMessage(format, args));
        }

        /// <summary>
        /// A message without arguments is written as it is, braces included.
        /// </summary>
        private static string formatMessage(string format, object[] args)
        {
            return args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
