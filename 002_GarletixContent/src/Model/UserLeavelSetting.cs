/*
 * Defines one named settingItem with an Int32 status and remorks text, under its own Guid id.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("UserLeavelSetting")]
    [PrimaryKeyAttribute("Id")]
    public class UserLeavelSetting
    {

        public Guid id { get; set; }

        public string settingItem { get; set; }

        public Int32 status { get; set; }

        public string remorks { get; set; }


    }
}
