/*
 * Combines a question with its area setting, its answer and its subject link in one flat row.
 * Prefixes such as SubjectQuestion_, SubjectAreaSetting_, SubjetAnswerd_ and Subject_ keep apart
 * the columns that share a name, like id, createTime and remorks.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("V_SubjectAreaInfo")]
    [PrimaryKeyAttribute("Id")]
    public class V_SubjectAreaInfo
    {

        public Guid SubjectQuestion_id { get; set; }

        public Guid categoryId { get; set; }

        public Guid typeId { get; set; }

        /// <summary>
        /// 题目难度ID
        /// </summary>
        public Guid leavelId { get; set; }

        public string content { get; set; }

        public DateTime SubjectQuestion_createTime { get; set; }

        public string SubjectQuestion_remorks { get; set; }

        public string SubjectQuestion_remorks2 { get; set; }

        /// <summary>
        /// The SubjectAreaSetting columns, from here down to SubjectAreaSetting_createTime, carry
        /// an areaId string and a carTypeId Guid.
        /// </summary>
        public Guid SubjectAreaSetting_id { get; set; }

        public Guid subjectId { get; set; }

        public string areaId { get; set; }

        public Guid carTypeId { get; set; }

        public string SubjectAreaSetting_remorks { get; set; }

        public DateTime SubjectAreaSetting_createTime { get; set; }

        public Guid SubjetAnswerd_id { get; set; }

        /// <summary>
        /// questiontId here and questionId among the Subject columns are separate properties and
        /// can hold different values.
        /// </summary>
        public Guid questiontId { get; set; }

        public string answerd { get; set; }

        public bool isStandard { get; set; }

        public DateTime SubjetAnswerd_createTime { get; set; }

        public string cSubjetAnswerd_remorks { get; set; }

        public string SubjetAnswerd_remorks2 { get; set; }

        public Guid Subject_id { get; set; }

        public Guid questionId { get; set; }

        public Guid answerdId { get; set; }

        public string Subject_remorks { get; set; }


    }
}
