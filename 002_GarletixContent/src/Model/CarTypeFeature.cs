/*
 * Serializable join record for the CarTypeFeature table linking a CarTypeDictionary row to a
 * CarTypeFeatureDictionary row by their Guid ids.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("CarTypeFeature")]
    [PrimaryKey("Id")]
    public class CarTypeFeature
    {
        public Guid id { get; set; }
        public Guid carTypeDictionaryId { get; set; }
        public Guid carTypeFeatureDictionaryId { get; set; }
        public string remorks { get; set; }
    }
}
