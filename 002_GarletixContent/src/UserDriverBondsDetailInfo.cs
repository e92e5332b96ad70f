/*
 * Serializable row type that the repository attributes map to the UserDriverBondsDetailInfo table,
 * keyed by userId. It holds a driver's contact details, amounts, order counts and city.
 */
using System;
using Garletix.Repository;

[Serializable, TableName("UserDriverBondsDetailInfo"), PrimaryKey("userId")]
public class UserDriverBondsDetailInfo
{
    public Guid userId { set; get; }
    public string name { set; get; }
    public string tel { set; get; }
    public DateTime createTime { set; get; }
    public decimal totalAmount { set; get; }
    public decimal amount { set; get; }
    public int orderCount { set; get; }
    public int finishedTotalOrderCount { set; get; }
    public int finishedStartOrderCount { set; get; }
    public string city { set; get; }
}
