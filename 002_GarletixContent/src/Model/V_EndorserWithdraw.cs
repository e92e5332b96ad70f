/*
 * Extends EndorserWithdraw with name and tel strings and maps to its own V_EndorserWithdraw table
 * name.
 */
using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    ///<summary>
    ///提现申请表
    ///</summary>
    [Serializable]
    [TableName("V_EndorserWithdraw")]
    [PrimaryKey("Id")]
    public class V_EndorserWithdraw : EndorserWithdraw
    {
        public string name { get; set; }
        public string tel { get; set; }
    }
}
