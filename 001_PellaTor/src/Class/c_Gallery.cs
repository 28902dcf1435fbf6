/*
 * Represents one gallery image of a site, with three image paths and a type, and keeps it offline
 * in SQLite through the nested TGalleryOffline row type. Transform and ReTransform copy the six
 * fields between the model and the row. Local_Insert writes with InsertOrReplace, Local_Index
 * loads the row matching both ids into the current instance, and Local_List returns every row for
 * Id_Site. Local_CreateTable has to create the table before the other Local_ methods can query it.
 */
using System;
using SQLite;
using System.Collections.Generic;

namespace PellaTor.Class
{
    public class c_Gallery
    {
        #region PROPERTIES
        public int Id_Gallery { get; set; }
        public string Gallery_Img { get; set; }
        public string Gallery_Img_Thumb { get; set; }
        public string Gallery_Img_Large { get; set; }
        public int Gallery_Type { get; set; }
        public int Id_Site { get; set; }
        #endregion

        #region OFFLINE
        /// <summary>
        /// Row layout of the offline table. Id_Gallery alone is the primary key, so InsertOrReplace
        /// with an existing Id_Gallery replaces that row even when its Id_Site differs.
        /// </summary>
        [Table("TGalleryOffline")]
        public class TGalleryOffline
        {
            [PrimaryKey]
            public int Id_Gallery { get; set; }
            public int Id_Site { get; set; }
            public string Gallery_Img { get; set; }
            public string Gallery_Img_Thumb { get; set; }
            public string Gallery_Img_Large { get; set; }
            public int Gallery_Type { get; set; }

        }

        #region MEMBERS
        public c_JsonResult Api_Result { get; set; }
        /// <summary>
        /// Created in the constructor; its db connection is used by every Local_ method.
        /// </summary>
        c_Local Local;
        c_Connection Connection;
        #endregion

        public void Local_CreateTable()
        {
            try
            {
                // A failed creation is passed on to the caller, which would only fail later on
                // the missing table.
                Local.db.CreateTable<TGalleryOffline>();
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// True when a row was inserted or replaced; any database error returns false instead of
        /// throwing.
        /// </summary>
        public bool Local_Insert()
        {
            try
            {
                return Local.db.InsertOrReplace(Transform(this)) > 0;

            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Id_Gallery and Id_Site must be set first. A match overwrites every property of this
        /// instance; when nothing matches, the instance keeps its values and no result reports the
        /// miss.
        /// </summary>
        public void Local_Index()
        {
            try
            {
                List<TGalleryOffline> Rows = Local.db.Query<TGalleryOffline>(
                    "SELECT * FROM [TGalleryOffline] " +
                    "WHERE " +
                    "Id_Gallery=? " +
                    "AND Id_Site=?",
                    this.Id_Gallery, this.Id_Site
                    );
                if (Rows.Count > 0)
                    LoadValues(ReTransform(Rows[0]));
            }
            catch (Exception e)
            {
                throw;
            }
        }
        /// <summary>
        /// Reads only Id_Site and returns a new list of new c_Gallery objects, which is empty when
        /// the site has no rows.
        /// </summary>
        public List<c_Gallery> Local_List()
        {
            try
            {
                List<TGalleryOffline> Rows = Local.db.Query<TGalleryOffline>(
                    "SELECT * FROM [TGalleryOffline] " +
                    "WHERE " +
                    "Id_Site=?",
                    this.Id_Site
                    );
                List<c_Gallery> Gallery = new List<c_Gallery>();
                foreach (TGalleryOffline item in Rows)
                {
                    Gallery.Add(ReTransform(item));
                }
                return Gallery;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public TGalleryOffline Transform(c_Gallery Img)
        {
            return new TGalleryOffline
            {
                Id_Site = Img.Id_Site,
                Id_Gallery = Img.Id_Gallery,
                Gallery_Img = Img.Gallery_Img,
                Gallery_Img_Large = Img.Gallery_Img_Large,
                Gallery_Img_Thumb = Img.Gallery_Img_Thumb,
                Gallery_Type = Img.Gallery_Type
            };
        }
        public c_Gallery ReTransform(TGalleryOffline Img)
        {
            return new c_Gallery
            {
                Id_Site = Img.Id_Site,
                Id_Gallery = Img.Id_Gallery,
                Gallery_Img = Img.Gallery_Img,
                Gallery_Img_Large = Img.Gallery_Img_Large,
                Gallery_Img_Thumb = Img.Gallery_Img_Thumb,
                Gallery_Type = Img.Gallery_Type
            };
        }
        /// <summary>
        /// Copies the six data properties from pvalue into this instance; Api_Result, Local and
        /// Connection keep their current values.
        /// </summary>
        public void LoadValues(c_Gallery pvalue)
        {
            this.Id_Gallery = pvalue.Id_Gallery;
            this.Gallery_Img = pvalue.Gallery_Img;
            this.Gallery_Img_Thumb = pvalue.Gallery_Img_Thumb;
            this.Gallery_Img_Large = pvalue.Gallery_Img_Large;
            this.Gallery_Type = pvalue.Gallery_Type;
            this.Id_Site = pvalue.Id_Site;
        }
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Every instance creates its own c_Local and c_Connection, including the ones that
        /// ReTransform builds.
        /// </summary>
        public c_Gallery()
        {
            Local = new c_Local();
            Connection = new c_Connection();
        }
        #endregion
    }
}
