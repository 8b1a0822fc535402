/*
 * Creates one AndroidImplement on the first read of Instance and returns that same object
 * afterwards.
 */
using Blaze.Utilities.AppImplements;

namespace Blaze.Utilities
{
    public class AppUtility
    {
        private static IAppUtility mInstance;

        public static IAppUtility Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new AndroidImplement();
                }
                return mInstance;
            }
        }
    }
}
