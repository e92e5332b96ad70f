/*
 * Holds the same question, answer and subject columns as V_SubjectAreaInfo but without the area
 * setting ones, so it carries no areaId or carTypeId.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("V_SubjectInfo")]
    [PrimaryKeyAttribute("Id")]
    public class V_SubjectInfo
    {

        public Guid SubjectQuestion_id { get; set; }

        /// <summary>
        /// 题目类别ID
        /// </summary>
        public Guid categoryId { get; set; }

        /// <summary>
        /// 题目类型ID
        /// </summary>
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
        /// The SubjetAnswerd_ columns describe one answer, with isStandard as a bool flag and
        /// questiontId as its own Guid.
        /// </summary>
        public Guid SubjetAnswerd_id { get; set; }

        public Guid questiontId { get; set; }

        public string answerd { get; set; }

        public bool isStandard { get; set; }

        public DateTime SubjetAnswerd_createTime { get; set; }

        public string SubjetAnswerd_remorks { get; set; }

        public string SubjetAnswerd_remorks2 { get; set; }

        /// <summary>
        /// Subject_id, questionId and answerdId come from the Subject columns, and questionId is
        /// distinct from questiontId above.
        /// </summary>
        public Guid Subject_id { get; set; }

        public Guid questionId { get; set; }

        public Guid answerdId { get; set; }

        public string Subject_remorks { get; set; }


    }
}
