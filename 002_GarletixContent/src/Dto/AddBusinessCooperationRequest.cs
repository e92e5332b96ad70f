/*
 * Request body with a cooperation type, city, contact name, mobile and content; all are strings
 * and none has a validation attribute.
 */
using System;

namespace Garletix.Content.Dto
{
    public class AddBusinessCooperationRequest
    {
        public string Type { get; set; }
        public string City { get; set; }
        public string Name { get; set; }
        public string Mobile { get; set; }
        public string Content { get; set; }
    }
}
