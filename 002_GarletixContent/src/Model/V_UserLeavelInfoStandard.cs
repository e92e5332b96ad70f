/*
 * Flattens a user level, one of its settings and the correlation row between them into one row.
 * UserLeavel_id is the declared key, so rows that share a level also share that key value.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("V_UserLeavelInfoStandard")]
    [PrimaryKeyAttribute("UserLeavel_id")]
    public class V_UserLeavelInfoStandard
    {

        public Guid UserLeavel_id { get; set; }

        public string leavelCode { get; set; }

        public string leavelName { get; set; }

        public string areaId { get; set; }

        public string UserLeavel_remorks { get; set; }

        public Guid UserLeavelSetting_id { get; set; }

        public string settingItem { get; set; }

        /// <summary>
        /// settingItemValue is a string, so numeric settings arrive as text and must be parsed by
        /// the reader.
        /// </summary>
        public string settingItemValue { get; set; }

        public Int32 status { get; set; }

        public string UserLeavelSetting_remorks { get; set; }

        public Guid UserLeavelSettingCorrelaton_id { get; set; }

        public Guid userLeavelSettingId { get; set; }

        public Guid UserLeavelSettingCorrelaton_userLeavelId { get; set; }


    }
}
