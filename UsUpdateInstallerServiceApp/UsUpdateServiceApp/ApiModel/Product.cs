/*
 * Holds one product's id, name and registry key, plus an optional bits value.
 */
namespace UsUpdateServiceApp.ApiModel
{
    public class Product
    {
        public int id { get; set; }
        public string name { get; set; }
        public string registryKey { get; set; }
        public int? bits { get; set; }
    }
}
