/*
 * Extends Comment with Name, Tel and Avatar strings and carries its own table name,
 * V_DriverComment, so it has every Comment field plus these three.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("V_DriverComment")]
    [PrimaryKeyAttribute("Id")]
    public class DriverComment : Comment
    {
        public string Name { get; set; }

        public string Tel { get; set; }

        public string Avatar { get; set; }
    }
}
