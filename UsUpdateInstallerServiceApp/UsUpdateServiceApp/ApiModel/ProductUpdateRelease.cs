/*
 * Holds one release entry of a product update, linked both by productUpdateId and by the
 * ProductUpdate reference, with a pub flag.
 */
using System;

namespace UsUpdateServiceApp.ApiModel
{
    public class ProductUpdateRelease
    {
        public int id { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public DateTime date { get; set; }
        public bool pub { get; set; }
        public int productUpdateId { get; set; }
        public ProductUpdate ProductUpdate { get; set; }
    }
}
