/*
 * Serializable record for the CarTypeFeatureDictionary table naming one feature by code and name,
 * with all of its values held in a single string.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("CarTypeFeatureDictionary")]
    [PrimaryKey("Id")]
    public class CarTypeFeatureDictionary
    {
        public Guid id { get; set; }
        public string featureCode { get; set; }
        public string featureName { get; set; }
        public string featureValues { get; set; }
        public string remorks { get; set; }
    }
}
