using System;
using System.Linq;
using SQLitePCL;
using System.IO;

namespace SqliteLibrary
{
    public class SqliteHelper
    {
        public SqliteHelper()
        {
        }
        /// <summary>
        /// 对数据库文件进行加密操作
        /// </summary>
        /// <param name="ZTCode"></param>
        /// <param name="filePath"></param>
        public static void setSqlitePWD(string filePath, string DBName,string ZTCode)
        {
            //通过终端码确定数据库密码
            string keys = string.Empty;
            // The suffix is the first four characters of ZTCode plus a fixed tail; a ZTCode
            // shorter than four characters throws here, before any file is touched.
            keys = ZTCode.Substring(0, 4);
            keys = keys + "KEY_SUFFIX";

            //初始化数据库
            Batteries_V2.Init();

            sqlite3 db = null;

            ISQLite3Provider provider = new SQLite3Provider_sqlcipher();
            // This is set after Batteries_V2.Init so that the later raw calls go through the
            // SQLCipher provider.
            raw.SetProvider(provider);

            //正式打开数据库
            int openResult = raw.sqlite3_open(filePath + DBName + ".db", out db);

            // The passphrase is filePath + DBName + "_" + keys, e.g. "C:\d\", "shop" and ZTCode
            // "AB12X" give "C:\d\shop_AB12KEY_SUFFIX"; the attached copy below uses the same
            // string.
            string sql = "PRAGMA key = '" + EscapeSql(filePath) + EscapeSql(DBName) + "_" + EscapeSql(keys) + "';";
            //拼写SQL
            int keyResult = raw.sqlite3_exec(db, sql);
            //执行
            int compatibilityResult = raw.sqlite3_exec(db, "PRAGMA cipher_compatibility = 3");
            //执行
            int exportResult = raw.sqlite3_exec(db, "ATTACH DATABASE '" + EscapeSql(filePath) + EscapeSql(DBName) + "TARGET_SUFFIX' AS encrypted KEY '" + EscapeSql(filePath) + EscapeSql(DBName) + "_" + EscapeSql(keys) + "'; SELECT sqlcipher_export('encrypted'); DETACH DATABASE encrypted;");
            int closeResult = raw.sqlite3_close(db);
            // The results are checked only after closing, so the handle is released even if an
            // earlier step failed, and the original file stays in place.
            if (openResult != raw.SQLITE_OK || keyResult != raw.SQLITE_OK || compatibilityResult != raw.SQLITE_OK || exportResult != raw.SQLITE_OK || closeResult != raw.SQLITE_OK)
                throw new Exception("数据库加密失败，原文件未改动");

            // The original is deleted first because FileInfo.MoveTo throws if the destination
            // exists.
            File.Delete(filePath + DBName + ".db");
            //对修改过密码的数据库文件进行保存
            FileInfo target = new FileInfo(filePath + DBName + "TARGET_SUFFIX");
            target.MoveTo(filePath + DBName + ".db");
        }

        private static string EscapeSql(string value)
        {
            // Doubling quotes keeps values inside SQL string literals; null stays null and
            // concatenates as empty.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
