/*
 * Inserts RoleValue permission rows and checks whether a role holds a given navigation entry and
 * action pair, using a row lookup rather than a count.
 */
using System.Linq;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
  public  class RoleValuesService : ServiceBase<RoleValue>
    {
      public void Add(RoleValue model)
      {
          this.Insert(model);
      }
      /// <summary>
      /// 该角色是否配置某一个权限
      /// </summary>
      /// <param name="role_id"></param>
      /// <param name="nav_name"></param>
      /// <param name="action_type"></param>
      /// <returns></returns>
      public bool Exists(int role_id, string nav_name, string action_type)
      {
          string strSql = "select * from RoleValue where role_id=@0 and nav_name=@1 and action_type=@2";
          // FirstOrDefault gives null when no row matches, which yields false; any match gives
          // true.
          var model= this.FirstOrDefault(strSql, role_id, nav_name, action_type);
          if (model == null)
          {
              return false;
          }
          else
              return true;
      }
    }
}
