/*
 * Makes a new Logger on each call; loggers are never cached.
 */
using System;
using Blaze.Framework.Logging;

namespace Blaze.Framework
{
    public static class LogManager
    {
        public static Logger GetLogger(Type type)
        {
            return new Logger(type);
        }
    }
}
