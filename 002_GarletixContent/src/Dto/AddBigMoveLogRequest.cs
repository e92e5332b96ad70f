/*
 * Request body with city, company, contact name, mobile and free-text content, all as plain
 * strings.
 */
namespace Garletix.Content.Dto
{
    public class AddBigMoveLogRequest
    {
        public string City { get; set; }

        public string Company { get; set; }

        public string Name { get; set; }

        public string Mobile { get; set; }

        public string Content { get; set; }
    }
}
