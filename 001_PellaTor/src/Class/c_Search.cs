/*
 * Holds one search result row: an id, image URLs in three sizes, a title and subtitle, type and
 * lock codes, and image display settings. It has no behaviour of its own.
 */
using System;
using System.Threading;

using PellaTor.Class;

using Newtonsoft.Json;

namespace PellaTor.Class
{
    public class c_Search
    {
        public Int32 Id { get; set; }
        public string Img { get; set; }
        public string Img_Thumb { get; set; }
        public string Img_Large { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public int Type { get; set; }
        public int Lock { get; set; }
        public int imgSize { get; set; }
        public string imgSource { get; set; }
        public bool SubTitleVisible { get; set; }
    }
}
