/*
 * Serializable join record for the CarTypePackage table pairing a car type's Guid with a package
 * Guid.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("CarTypePackage")]
    [PrimaryKey("Id")]
    public class CarTypePackage
    {
        public Guid id { get; set; }
        public Guid carTypeDictionaryId { get; set; }
        public Guid packageId { get; set; }
        public string remorks { get; set; }
    }
}
