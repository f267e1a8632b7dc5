/*
 * Container whose data property carries a list of Product records.
 */
using System.Collections.Generic;

namespace UsUpdateServiceApp.ApiModel
{
    public class ProductApiResult
    {
        public List<Product> data { get; set; }
    }
}
