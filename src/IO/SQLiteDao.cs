/*
 * Keeps the application's SQLite database in a per-user data folder and reads or rewrites its
 * tables. setConnection must run first: it seeds the database file from an embedded resource when
 * the file is absent and stores the connection string that every other method uses. dbUpdateCheck
 * then loops on the version string, applying upgrade scripts until it reads the current version.
 * Reads return a ReadTable built from a whole query result. Each save opens its own connection,
 * deletes every row of its tables and reinserts the ReadTable contents inside one transaction,
 * rolling back and showing the error on failure.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;
using Zalvania.Main;
using Zalvania.Properties;
using Zalvania.Util;

namespace Zalvania.IO {
    class SQLiteDao {

        private static string SQLiteConStr;

        public static void setConnection() {
            // ApplicationData is the per-user roaming folder, and CreateDirectory does nothing
            // when the folder already exists.
            String path1 = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\zalvania";
            Directory.CreateDirectory(path1);
            String path2 = path1 + "\\data";
            // Only a missing file is seeded, so an existing database is never overwritten by the
            // bundled initial one.
            if (!File.Exists(path2)) {
                File.WriteAllBytes(path2, Resources.initiallSqLiteData);
            }
            SQLiteConStr = "Data Source=" + path2;
        }

        public static void dbUpdateCheck() {
            String dbVersion = null;
            bool isDbReady = false;
            // The version is re-read after each script, so a database at 000 is upgraded and then
            // accepted as 001 on the next pass; an unknown version stops with an exception rather
            // than looping.
            do {
                dbVersion = GetDbVersion();
                switch (dbVersion) {
                    case "000":
                        UpdateDb(Resources.DbUpdateSql_001);
                        break;
                    case "001":
                        isDbReady = true;
                        break;
                    default:
                        throw new Exception("DB update error");
                }
            } while (!isDbReady);
        }

        private static DataTable GetDataTable(string sql0) {
            var dt = new DataTable();

            // Uses a fresh connection per query; the adapter copies the rows into the DataTable,
            // so the result stays usable after the connection closes.
            using (var con = new SQLiteConnection(SQLiteConStr)) {
                con.Open();

                using (var cmd = con.CreateCommand()) {
                    cmd.CommandText = sql0;

                    using (var sda = new SQLiteDataAdapter(cmd)) {
                        sda.Fill(dt);
                    }
                }

                con.Close();
            }

            return dt;
        }

        #region configHotKey

        public static ReadTable ConfigHotKey() {
            return new ReadTable(GetDataTable("select * from configHotKey"));
        }

        public static void SaveConfigHotKey(ReadTable configHotKey) {

            using (var con = new SQLiteConnection(SQLiteConStr)) {
                con.Open();

                using (var tr = con.BeginTransaction()) { // for performance
                    try {
                        using (SQLiteCommand cmd = con.CreateCommand()) {
                            // The delete and the inserts share the transaction, so a failure rolls
                            // back to the previous rows instead of leaving the table empty.
                            cmd.CommandText = "delete from configHotKey";
                            cmd.ExecuteNonQuery();

                            cmd.CommandText = "insert into configHotKey (command, modKey, mainKey, detail, status) ";
                            // status is always written as 'on'; only the other four columns come
                            // from the ReadTable.
                            cmd.CommandText += "values (@command, @modKey, @mainKey, @detail, 'on') ";
                            for (int i = 0; i < configHotKey.Count; i++) {
                                cmd.Parameters.AddWithValue("command", configHotKey.Get(i, "command"));
                                cmd.Parameters.AddWithValue("modKey", configHotKey.Get(i, "modKey"));
                                cmd.Parameters.AddWithValue("mainKey", configHotKey.Get(i, "mainKey"));
                                cmd.Parameters.AddWithValue("detail", configHotKey.Get(i, "detail"));
                                cmd.ExecuteNonQuery();
                            }
                        }
                        tr.Commit();
                    } catch (Exception ex) {
                        // The error is shown and rolled back here, not rethrown, so the method
                        // returns normally whether or not the save succeeded.
                        ExceptionEx.Show(ex);
                        tr.Rollback();
                    }
                }
                con.Close();
            }
        }

        #endregion configHotKey

        #region for ItemData 

        public static ReadTable GetGroupData() {
            return new ReadTable(GetDataTable("select * from groupList order by groupNo "));
        }

        public static ReadTable GetItemData() {
            return new ReadTable(GetDataTable("select * from itemList order by groupNo, memberNo "));
        }

        public static ReadTable GetItemKeyData() {
            return new ReadTable(GetDataTable("select * from itemKey order by modKey, mainKey "));
        }

        public static void SaveData(ReadTable groupList, ReadTable itemList, ReadTable itemKeyList) {

            using (var con = new SQLiteConnection(SQLiteConStr)) {
                con.Open();

                using (var tr = con.BeginTransaction()) { // for performance
                    try {
                        using (SQLiteCommand cmd = con.CreateCommand()) {
                            // All three tables are cleared and refilled in the same transaction,
                            // so they are replaced together or not at all.
                            cmd.CommandText = "delete from groupList";
                            cmd.ExecuteNonQuery();

                            cmd.CommandText = "delete from itemList";
                            cmd.ExecuteNonQuery();

                            cmd.CommandText = "delete from itemKey";
                            cmd.ExecuteNonQuery();

                            cmd.CommandText = "insert into groupList (groupNo, groupName) ";
                            cmd.CommandText += "values (@groupNo, @groupName) ";
                            for (int i = 0, cnt = groupList.Count; i < cnt; i++) {
                                cmd.Parameters.AddWithValue("groupNo", groupList.Get(i, "groupNo"));
                                cmd.Parameters.AddWithValue("groupName", groupList.Get(i, "groupName"));
                                cmd.ExecuteNonQuery();
                            }

                            cmd.CommandText = "insert into itemList (groupNo, memberNo, itemName, itemType, itemData) ";
                            cmd.CommandText += "values (@groupNo, @memberNo, @itemName, @itemType, @itemData) ";
                            for (int i = 0, cnt = itemList.Count; i < cnt; i++) {
                                cmd.Parameters.AddWithValue("groupNo", itemList.Get(i, "groupNo"));
                                cmd.Parameters.AddWithValue("memberNo", itemList.Get(i, "memberNo"));
                                cmd.Parameters.AddWithValue("itemName", itemList.Get(i, "itemName"));
                                cmd.Parameters.AddWithValue("itemType", itemList.Get(i, "itemType"));
                                cmd.Parameters.AddWithValue("itemData", itemList.Get(i, "itemData"));
                                cmd.ExecuteNonQuery();
                            }

                            cmd.CommandText = "insert into itemKey (modKey, mainKey, itemName, itemType, itemData) ";
                            cmd.CommandText += "values (@modKey, @mainKey, @itemName, @itemType, @itemData) ";
                            for (int i = 0, cnt = itemKeyList.Count; i < cnt; i++) {
                                cmd.Parameters.AddWithValue("modKey", itemKeyList.Get(i, "modKey"));
                                cmd.Parameters.AddWithValue("mainKey", itemKeyList.Get(i, "mainKey"));
                                cmd.Parameters.AddWithValue("itemName", itemKeyList.Get(i, "itemName"));
                                cmd.Parameters.AddWithValue("itemType", itemKeyList.Get(i, "itemType"));
                                cmd.Parameters.AddWithValue("itemData", itemKeyList.Get(i, "itemData"));
                                cmd.ExecuteNonQuery();
                            }
                        }
                    tr.Commit();
                    } catch (Exception ex) {
                        ExceptionEx.Show(ex);
                        tr.Rollback();
                    }
                }

                // for shrink
                try {
                    // VACUUM runs after the transaction block has ended because SQLite rejects it
                    // inside an open transaction; a failure here is shown but leaves the committed
                    // data in place.
                    using (var cmd = con.CreateCommand()) {
                        cmd.CommandText = "VACUUM";
                        cmd.ExecuteNonQuery();
                    }
                } catch (Exception ex) {
                    ExceptionEx.Show(ex);
                }

                con.Close();
            }
        }

        #endregion for ItemData 

        #region for Config

        public static ReadTable GetConfig() {
            return new ReadTable(GetDataTable("select * from config order by configId "));
        }

        public static void SaveConfig(ReadTable config) {

            using (var con = new SQLiteConnection(SQLiteConStr)) {
                con.Open();

                using (var tr = con.BeginTransaction()) { // for performance
                    try {
                        using (SQLiteCommand cmd = con.CreateCommand()) {
                            cmd.CommandText = "delete from config";
                            cmd.ExecuteNonQuery();

                            cmd.CommandText = "insert into config (configId, configValue) ";
                            cmd.CommandText += "values (@configId, @configValue) ";
                            for (int i = 0, cnt = config.Count; i < cnt; i++) {
                                cmd.Parameters.AddWithValue("configId", config.Get(i, "configId"));
                                cmd.Parameters.AddWithValue("configValue", config.Get(i, "configValue"));
                                cmd.ExecuteNonQuery();
                            }
                        }
                        tr.Commit();
                    } catch (Exception ex) {
                        ExceptionEx.Show(ex);
                        tr.Rollback();
                    }
                }
                con.Close();
            }
        }

        #endregion for Config

        #region for db check

        /// <summary>
        /// Returns 000 when no dbinfo table exists, otherwise the stored version string that
        /// dbUpdateCheck switches on.
        /// </summary>
        public static String GetDbVersion() {
            string retValue = "000";

            // count(*) comes back as a SQLite integer, which GetInt unboxes from long.
            ReadTable result0 = new ReadTable(GetDataTable("select count(*) as count from sqlite_master where type='table' and name='dbinfo';"));
            if (result0.GetInt(0, "count") > 0) {
                ReadTable result1 = new ReadTable(GetDataTable("select infoValue from dbInfo where infoKey='version'"));
                // GetString throws if no version row exists, because row 0 is out of range, or if
                // infoValue is not text.
                retValue = result1.GetString(0, "infoValue");
            }

            return retValue;
        }
        /// <summary>
        /// Each call uses its own connection and no explicit transaction.
        /// </summary>
        public static void UpdateDb(String sql) {
            using (var con = new SQLiteConnection(SQLiteConStr)) {
                con.Open();

                using (SQLiteCommand cmd = con.CreateCommand()) {
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }

                con.Close();
            }
        }

        #endregion for db check
    }
}
