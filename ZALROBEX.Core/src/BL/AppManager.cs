/*
 * Decides whether the local user database still matches the app version and clears user data when
 * it does not. NeedCheckDbVersion keeps the check running until one call finds a match. A mismatch
 * deletes the user database and the Activity and Dispatch XML files.
 */
using System;
using System.IO;
using ZALROBEX.Core.DAL;

namespace ZALROBEX.Core.BL
{
    public class AppManager
    {
        public static bool NeedCheckDbVersion;
        public static bool IsDbValid()
        {
            if (!NeedCheckDbVersion) return true;
            if (!IsDbMatched())
            {
                // If the database file can't be deleted, the method still reports valid and leaves
                // the flag set, so the next call tries again. After a successful delete it returns
                // false with the flag still set.
                if (!RemoveFile(Global.UserDatabaseFile, "User Db")) return true;
                RemoveFile(Path.Combine(Global.UserDataPath, "Activity.xml"), "Activity File");
                RemoveFile(Path.Combine(Global.UserDataPath, "Dispatch.xml"), "Dispatch File");
                return false;
            }
            NeedCheckDbVersion = false;
            return true;
        }

        private static bool IsDbMatched()
        {
            string dbVersion = AppData.GetDbVer();
            Console.WriteLine("*** DBVER = " + dbVersion + " ***");
            return dbVersion == Global.AppState.ZalroBexVersion;
        }
        /// <summary>
        /// Returns true when the file is absent or was deleted, and false only if the existence
        /// check or the delete throws.
        /// </summary>
        private static bool RemoveFile(string fileName, string title)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    Console.WriteLine("*** Remove " + title + " ****");
                    File.Delete(fileName);
                }
                return true;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
    }
}
