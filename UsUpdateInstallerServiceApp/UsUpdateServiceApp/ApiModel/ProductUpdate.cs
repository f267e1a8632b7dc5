/*
 * Describes one product update: its package file, version, hash, owning product and release
 * entries, plus a mutable status and thread. The constructor starts releases as an empty list and
 * status as an empty string, so callers can append and compare without null checks.
 */
using System;
using System.Collections.Generic;

namespace UsUpdateServiceApp.ApiModel
{
    public class ProductUpdate
    {
        public ProductUpdate()
        {
            releases = new List<ProductUpdateRelease>();
            status = "";
        }
        public int id { get; set; }
        public string description { get; set; }
        public decimal version { get; set; }
        public string repository { get; set; }
        public string fullOrPatch { get; set; }
        public string hashFile { get; set; }
        public string filename { get; set; }
        public DateTime fileDate { get; set; }
        public int productId { get; set; }
        public Product Product { get; set; }
        public List<ProductUpdateRelease> releases { get; set; }
        public string status { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public System.Threading.Thread installationThread { get; set; }
    }
}
