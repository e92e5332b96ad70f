using System;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Garletix.Repository;
using Xunit;

namespace Garletix.Tests
{
    /// <summary>
    /// Rules of Content's services, checked on the database directly.
    /// </summary>
    public class ContentTests
    {
        [Fact]
        public void UserWorkerServiceFindsByTelAndCountsVerifiedWorkersOfACity()
        {
            var tel = "139" + DateTime.Now.Ticks % 100000000;
            var city = "城" + Guid.NewGuid().ToString("N").Substring(0, 8);
            DbHelper.CurrentDb.Insert(new UserWorker { tel = tel, name = "张师傅", city = city + "市", baseInfoStatus = 1, createTime = DateTime.Now });
            DbHelper.CurrentDb.Insert(new UserWorker { tel = tel + "1", city = city + "市", baseInfoStatus = 0, createTime = DateTime.Now });

            var service = new UserWorkerService();
            Assert.Equal("张师傅", service.GetByTel(tel).name);
            Assert.Null(service.GetByTel(tel + "9"));
            Assert.Equal(1, service.GetCityWorkerCount2(city));
        }
    }
}
