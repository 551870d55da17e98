/*
 * Keeps small text records, keyed by key, module and user id, in one XML file. Each Query or Save
 * reloads the whole file under a lock. Save then rewrites the file in full with its schema, so the
 * next load gets the same columns and types.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// 本地存储服务: one row per key, module and user, kept in an XML file beside the exe.
    /// </summary>
    public class LocalStorageService : ILocalStorageService
    {
        private readonly string filePath;
        /// <summary>
        /// Serialises calls on this instance only; another instance over the same file is not
        /// coordinated with it.
        /// </summary>
        private readonly object syncRoot = new object();

        public LocalStorageService()
            : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LocalStorage.xml"))
        {
        }

        public LocalStorageService(string filePath)
        {
            this.filePath = filePath;
        }

        public DataTable Query(string key, string module, string userId)
        {
            lock (syncRoot)
            {
                DataTable table = Load();
                // Clone copies the columns without the rows, so callers get a detached copy and
                // editing it leaves the file unchanged.
                DataTable result = table.Clone();
                foreach (DataRow row in Find(table, key, module, userId))
                {
                    result.ImportRow(row);
                }
                return result;
            }
        }

        public int Save(string key, string data, string desc, string module, string userId)
        {
            lock (syncRoot)
            {
                DataTable table = Load();
                DataRow[] rows = Find(table, key, module, userId);
                // Reuses the first match, so saving key k for module m and user u twice leaves one
                // row with the later data and time.
                DataRow row = rows.Length > 0 ? rows[0] : table.NewRow();
                row["key"] = key;
                row["module"] = module;
                row["userid"] = userId;
                row["data"] = data;
                row["desc"] = desc;
                row["time"] = DateTime.Now;
                if (rows.Length == 0)
                {
                    table.Rows.Add(row);
                }
                table.WriteXml(filePath, XmlWriteMode.WriteSchema);
                return 1;
            }
        }

        private static DataRow[] Find(DataTable table, string key, string module, string userId)
        {
            // All three fields must match; == also matches null to null, so a null module matches
            // rows stored without one.
            return table.AsEnumerable().Where(r => r.Field<string>("key") == key
                && r.Field<string>("module") == module
                && r.Field<string>("userid") == userId).ToArray();
        }

        private DataTable Load()
        {
            DataTable table = new DataTable("LocalStorage");
            if (File.Exists(filePath))
            {
                // The schema written by Save restores the column types, so time is read back as a
                // DateTime.
                table.ReadXml(filePath);
                return table;
            }
            table.Columns.Add("key", typeof(string));
            table.Columns.Add("module", typeof(string));
            table.Columns.Add("userid", typeof(string));
            table.Columns.Add("data", typeof(string));
            table.Columns.Add("desc", typeof(string));
            table.Columns.Add("time", typeof(DateTime));
            return table;
        }
    }
}
