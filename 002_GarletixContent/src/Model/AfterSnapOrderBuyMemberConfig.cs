/*
 * Database row model, keyed by Id, holding one configuration record whose Citys string lists city
 * IDs separated by commas.
 */
namespace Garletix.Content.Model
{
    using System.Linq.Expressions;

    using Garletix.Repository;

    #region AfterSnapOrderBuyMemberConfig Model
    [PrimaryKey("Id")]
    public class AfterSnapOrderBuyMemberConfig
    {
        public int Id { get; set; }

        /// <summary>
        /// 城市ID,多个用,隔开
        /// </summary>
        public string Citys { get; set; }
    }
    #endregion
}
