/*
 * Decides whether the persistent data folder must be wiped after an app or resource upgrade, and
 * then wipes it. Detect compares the version codes stored in persistent data with those bundled in
 * resources, picks which top-level folders survive, and may flag a config restore. Execute acts on
 * those choices, so it must run only after Detect returned true. Execute deletes every file lying
 * directly under persistent data whichever list was chosen.
 */
using System;
using System.IO;
using System.Linq;
using Blaze.Framework;
using Blaze.Framework.Logging;
using UnityEngine;

namespace Fenralia.Hall
{
    public class HallDataMigrator : IDataMigrator
    {
        #region Static Fields

        private static readonly Blaze.Framework.Logging.Logger mLogger = LogManager.GetLogger(typeof (HallDataMigrator));

        private static readonly string[] mMaxDirectories =
        {
            "save",
            "games",
            "skins",
            "imgcache"
        };
        private static readonly string[] mMinDirectories =
        {
            "save",
            "imgcache"
        };

        /// <summary>
        /// Set by Detect when the stored app version code is below 8; Execute then restores the
        /// config before deleting anything.
        /// </summary>
        private static bool mShouldRestoreBlazeConfig = false;

        #endregion Static Fields

        #region Fields

        /// <summary>
        /// Names of the top-level folders Execute keeps; null until Detect picks a list.
        /// </summary>
        private string[] mPreserveDirectories;

        #endregion Fields

        #region Implemented from Blaze.Framework.IDataMigrator

        public bool Detect()
        {
            var persistentBlazeConfig = BlazeConfig.LoadFromPersistent();
            if (persistentBlazeConfig == null)
            {
                //第一次进入，不迁移
                return false;
            }

            var defaultBlazeConfig = BlazeConfig.LoadFromResource();

            //app 升级，并且当前版本在应用内
            if (defaultBlazeConfig.AppVersionCode > persistentBlazeConfig.AppVersionCode)
            {
                // Example: a stored app code of 2 upgraded to 5 keeps only save and imgcache and
                // also restores the config, since 2 < 8; a stored code of 9 upgraded to 10 keeps
                // all four folders and does not restore.
                if (persistentBlazeConfig.AppVersionCode <= 2)
                {
                    mPreserveDirectories = mMinDirectories;
                }
                else
                {
                    mPreserveDirectories = mMaxDirectories;
                }
                if (persistentBlazeConfig.AppVersionCode < 8)
                {
                    mShouldRestoreBlazeConfig = true;
                }
                return true;
            }
            //现有小包资源升级
            if (defaultBlazeConfig.ResVersionCode > persistentBlazeConfig.ResVersionCode)
            {
                // Reached only when the bundled app code is not newer, so a resource-only upgrade
                // keeps all four folders and leaves the restore flag untouched.
                mPreserveDirectories = mMaxDirectories;
                return true;
            }

            return false;
        }

        public void Execute()
        {
            if (mShouldRestoreBlazeConfig)
            {
                BlazeConfig.Restore();
            }
            foreach (var path in Directory.GetDirectories(PathUtility.PersistentDataPath))
            {
                var name = Path.GetFileName(path);
                // Exact, case-sensitive match on the folder name against the chosen list.
                if (mPreserveDirectories.Contains(name))
                {
                    continue;
                }
                // Recursive, so the whole folder tree goes.
                Directory.Delete(path, true);
            }

            foreach (var path in Directory.GetFiles(PathUtility.PersistentDataPath))
            {
                File.Delete(path);
            }
        }

        #endregion Implemented from Blaze.Framework.IDataMigrator
    }
}
