/*
 * Pairs a typed payload with a message string for a response.
 */
namespace Garletix.Content.Service.Ext.AreaMonitor
{
    public class OtherResponseModel<T>
    {
        public T Data { get; set; }
        public string Msg { get; set; }
    }
}
