/*
 * Plain data shape for a site entry, with no methods or storage, carrying a subset of c_Site's
 * fields.
 */
using System;
using PellaTor;
using SQLite;
using System.Threading;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using Xamarin.Forms;
using Syncfusion.Licensing;

namespace PellaTor.Class
{
    public class c_SiteFinder
    {         
        /// <summary>
        /// Text here, unlike the Int32 Id of c_Site.
        /// </summary>
        public String Id { get; set; }
        public double LAT { get; set; }
        public double LON { get; set; }
        public string Img { get; set; }
        public string Img_Thumb { get; set; }
        public string Img_Large { get; set; }        
        public double Score { get; set; }
        public int Relevance { get; set; }
        public string Title { get; set; }       
        public string Video { get; set; }
        public string Video_URL { get; set; }
        public int Type { get; set; }
        public string Type_Title { get; set; }
        public int Category { get; set; }
        public string Category_Title { get; set; }
        public int Danger { get; set; }
        public string Danger_Title { get; set; }
        public int Lock { get; set; }
    }
}
