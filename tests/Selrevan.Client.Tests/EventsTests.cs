/*
 * Covers two things. First, LocalStorageService keeps one row per key, module and user in an XML
 * file, and a second service reading the same file sees that row. Second,
 * StatNotifyRespBodyWithGroupName.Add copies every public property of a StatNotifyRespBody and
 * adds the group name.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Selrevan.Client.Framework;
using Selrevan.Client.InfrastructureEntity.Protocol;
using Selrevan.Client.Plat.Entity;
using Xunit;

namespace Selrevan.Client.Tests
{
    /// <summary>
    /// The local storage of the event filter and the rows of the event grid.
    /// </summary>
    public class EventsTests : IDisposable
    {
        private readonly string storageFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public void Dispose()
        {
            File.Delete(storageFile);
        }

        [Fact]
        public void LocalStorageKeepsOneRowPerKeyModuleAndUser()
        {
            LocalStorageService storage = new LocalStorageService(storageFile);
            storage.Save("UserEventfilterLocalConfig", "first", "filter", "MainWindow", "U001");
            storage.Save("UserEventfilterLocalConfig", "other user", "filter", "MainWindow", "U002");
            // A second save for the same key, module and user returns 1 and overwrites the row;
            // U002's row stays separate.
            Assert.Equal(1, storage.Save("UserEventfilterLocalConfig", "second", "filter", "MainWindow", "U001"));

            // The row is read through a new service, so it must have been written to the file and
            // not only held in memory.
            DataTable table = new LocalStorageService(storageFile).Query("UserEventfilterLocalConfig", "MainWindow", "U001");

            Assert.Equal(1, table.Rows.Count);
            Assert.Equal("second", table.Rows[0]["data"]);
            Assert.Equal(0, storage.Query("UserEventfilterLocalConfig", "OtherModule", "U001").Rows.Count);
        }

        [Fact]
        public void GroupNameRowKeepsEveryFieldOfTheEvent()
        {
            StatNotifyRespInfo.StatNotifyRespBody body = new StatNotifyRespInfo.StatNotifyRespBody();
            PropertyInfo[] properties = typeof(StatNotifyRespInfo.StatNotifyRespBody).GetProperties();
            for (int i = 0; i < properties.Length; i++)
            {
                // Each property gets a distinct value (index + 1 for int, "value" + index
                // otherwise), so a field copied into the wrong property shows up; SetValue accepts
                // these only for int or string properties.
                properties[i].SetValue(body, properties[i].PropertyType == typeof(int) ? (object)(i + 1) : "value" + i);
            }

            StatNotifyRespBodyWithGroupName row = new StatNotifyRespBodyWithGroupName().Add(body, "一号楼");

            Assert.Equal("一号楼", row.GroupName);
            // GetValue with the body's PropertyInfo works on row only because row's type derives
            // from StatNotifyRespBody.
            Assert.All(properties, property => Assert.Equal(property.GetValue(body), property.GetValue(row)));
        }
    }
}
