/*
 * Exercises the repository, the UserVIPSnapBuyLog service and RedisHelper against live stores.
 * Each test tags its rows with a fresh Guid-based remark, so that counts and lookups see only that
 * test's rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Garletix.Common.Redis;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Garletix.Repository;
using Xunit;

namespace Garletix.Tests
{
    /// <summary>
    /// Garletix.Repository against MariaDB (through the SQL Server stand-in), as the services use it.
    /// </summary>
    public class RepositoryTests
    {
        private static UserVIPSnapBuyLog NewLog(string remark, decimal amount)
        {
            // Each call draws a new userId, so a lookup by that userId finds exactly one row;
            // orderTradeNo is derived from the remark.
            return new UserVIPSnapBuyLog { remorks = remark, amount = amount, createTime = DateTime.Now, userId = Guid.NewGuid(), orderTradeNo = "T" + remark };
        }

        [Fact]
        public void InsertReadsBackGeneratedGuidAndSaveUpdatesIt()
        {
            var service = new UserVIPSnapBuyLogService();
            var log = NewLog("ins-" + Guid.NewGuid().ToString("N"), 12.5m);
            // Insert both fills the generated id into the passed object and returns it.
            var id = service.Insert(log);
            Assert.NotEqual(Guid.Empty, log.id);
            Assert.Equal(log.id, id);

            // @0 binds the first argument after the SQL.
            var read = service.FirstOrDefault("where id=@0", log.id);
            Assert.Equal(log.remorks, read.remorks);
            Assert.Equal(12.5m, read.amount);

            read.amount = 20m;
            service.Save(read);
            // Single() relies on the per-log userId; the amount read back shows that Save wrote
            // the change.
            var again = service.GetVIPSettingByUserId(log.userId.ToString());
            Assert.Equal(20m, again.Single().amount);
        }

        [Fact]
        public void PageGivesRowsOfThePageAndTheTotal()
        {
            var service = new UserVIPSnapBuyLogService();
            var key = "page-" + Guid.NewGuid().ToString("N");
            // Makes key-0, key-1 and key-2 with amounts 0, 1 and 2.
            for (int i = 0; i < 3; i++) service.Insert(NewLog(key + "-" + i, i));

            // Sorted descending, the first page of two holds key-2 and key-1, so the second page
            // holds only key-0; TotalItems still counts all three matches.
            var page = service.Page(2, 2, new Dictionary<string, string> { { "remorks", key } }, " order by remorks desc");
            Assert.Equal(3, page.TotalItems);
            Assert.Equal(new[] { key + "-0" }, page.Items.Select(t => t.remorks).ToArray());
        }

        [Fact]
        public void NamedAndListParameters()
        {
            var key = "list-" + Guid.NewGuid().ToString("N");
            var logs = Enumerable.Range(0, 3).Select(i => NewLog(key + i, i)).ToList();
            logs.ForEach(t => DbHelper.CurrentDb.Insert(t));

            // @Ids and @Remark match the anonymous object's ids and remark despite the case
            // difference, and the list expands into the IN clause; the like filter and the first
            // two ids leave key0 and key1.
            var found = DbHelper.CurrentDb.Fetch<UserVIPSnapBuyLog>("where ID in (@Ids) and REMORKS like @Remark order by remorks",
                new { ids = logs.Take(2).Select(t => t.id).ToList(), remark = key + "%" });
            Assert.Equal(new[] { key + "0", key + "1" }, found.Select(t => t.remorks).ToArray());
            // A positional list expands too; key1 is left in place.
            Assert.Equal(2, DbHelper.CurrentDb.Execute("delete from [UserVIPSnapBuyLog] where remorks in (@0)", new List<object> { key + "0", key + "2" }));
        }

        [Fact]
        public void SumOverNoRowsIsZero()
        {
            // No rows fall in 1990, and the sum still comes back as 0 rather than null.
            var total = new UserVIPSnapBuyLogService().GeDriverSnapVipAmount(new DateTime(1990, 1, 1), new DateTime(1990, 1, 2));
            Assert.Equal(0m, total);
        }

        [Fact]
        public void AbortInNestedTransactionRollsBackAll()
        {
            var db = DbHelper.CurrentDb;
            var key = "tx-" + Guid.NewGuid().ToString("N");
            db.BeginTransaction();
            db.Insert(NewLog(key, 1));
            db.BeginTransaction();
            db.Insert(NewLog(key, 2));
            // Aborting the inner transaction dooms the outer one, so completing it commits neither
            // insert.
            db.AbortTransaction();
            db.CompleteTransaction();
            Assert.Equal(0, db.ExecuteScalar<int>("select count(*) from [UserVIPSnapBuyLog] where remorks=@0", key));

            // A new transaction after the rollback commits normally.
            db.BeginTransaction();
            db.Insert(NewLog(key, 3));
            db.CompleteTransaction();
            Assert.Equal(1, db.ExecuteScalar<int>("select count(*) from [UserVIPSnapBuyLog] where remorks=@0", key));
        }

        [Fact]
        public void RedisValueExpires()
        {
            var key = "test:" + Guid.NewGuid().ToString("N");
            RedisHelper.Set(key, new List<int> { 1, 2 }, TimeSpan.FromSeconds(1));
            Assert.Equal(new List<int> { 1, 2 }, RedisHelper.Get<List<int>>(key));
            // Stores with an absolute expiry; the string "7" is read back as an int.
            RedisHelper.Set(key + ":n", "7", DateTime.Now.AddMinutes(1));
            Assert.Equal(7, RedisHelper.Get<int>(key + ":n"));
            // Waits past the one-second expiry; both the typed and untyped reads then return null.
            Thread.Sleep(1500);
            Assert.Null(RedisHelper.Get<List<int>>(key));
            Assert.Null(RedisHelper.Get(key));
        }
    }
}
