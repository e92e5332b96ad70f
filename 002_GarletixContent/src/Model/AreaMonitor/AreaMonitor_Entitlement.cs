/*
 * Display entry with a name, an icon URL, content and an integer Sort value.
 */
namespace Garletix.Content.Model.AreaMonitor
{
    public class AreaMonitor_Entitlement
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string IconUrl { get; set; }
        public string Content { get; set; }
        public int Sort { get; set; }
    }
}
