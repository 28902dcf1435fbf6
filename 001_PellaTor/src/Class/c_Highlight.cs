/*
 * Represents a point of interest on a route and caches it in the local SQLite database. Transform
 * and ReTransform convert between these objects and the storage row type THighlightOffline.
 * Local_Insert writes the current object, and Local_Index fills it in place from the stored row
 * matching its Id and Id_Route. Local_List returns new objects for every row of its Id_Route.
 * Local_CreateTable must run before the others so the table exists.
 */
using SQLite;
using System;
using System.Collections.Generic;

namespace PellaTor.Class
{
    public class c_Highlight
    {
        /// <summary>
        /// Each c_Highlight makes its own c_Local, but c_Local's db property returns one static
        /// connection, so all instances share it.
        /// </summary>
        private c_Local Local;
        private c_Connection Connection;

        #region Attributes
        public int Id { get; set; }
        public double LAT { get; set; }
        public double LON { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Audio { get; set; }
        public string Audio_URL { get; set; }
        public int Img { get; set; }
        public int Id_Route { get; set; }
        public int Id_Site { get; set; }
        /// <summary>
        /// Not part of the stored row; Transform, ReTransform and LoadValues all leave it out.
        /// </summary>
        public c_JsonResult Api_Result { get; set; }
        #endregion

        public c_Highlight() 
        {
            Local = new c_Local();
            Connection = new c_Connection();
        }

        #region Local
        public void Local_CreateTable()
        {
            try
            {
                // Any failure creating the table is passed on, so callers learn that the table is
                // missing.
                Local.db.CreateTable<THighlightOffline>();
            }
            catch (Exception)
            {
                throw;
            }
        }
        public bool Local_Insert()
        {
            try
            {
                // InsertOrReplace matches on the primary key Id only, so saving a highlight whose
                // Id is already stored overwrites that row even when Id_Route differs; the count
                // of affected rows decides the result.
                int vResult = Local.db.InsertOrReplace(Transform(this));
                if (vResult > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                throw;
            }
        }
        public void Local_Index()
        {
            try
            {
                // Id and Id_Route must both be set before the call, as they are the only inputs.
                List<THighlightOffline> vList = Local.db.Query<THighlightOffline>("SELECT * FROM [THighlightOffline] WHERE Id = ? and Id_Route = ?", this.Id, this.Id_Route);

                // With no match the object keeps its current values and no error is raised; with
                // several matches the first row returned wins.
                if (vList.Count > 0)
                {
                    this.LoadValues(this.ReTransform(vList[0]));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        public List<c_Highlight> Local_List()
        {
            try
            {
                // Only Id_Route is read from this object, and an unknown route gives an empty
                // list.
                List<THighlightOffline> vList = Local.db.Query<THighlightOffline>("SELECT * FROM [THighlightOffline] WHERE Id_Route = ?", this.Id_Route);
                List<c_Highlight> Items = new List<c_Highlight>();

                foreach (var item in vList)
                {
                    // Each row becomes a new c_Highlight, so this instance is not modified.
                    Items.Add(ReTransform(item));
                }
                return Items;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Transform
        public THighlightOffline Transform(c_Highlight hl)
        {
            return new  THighlightOffline()
            {
                Id = hl.Id,
                Id_Site = hl.Id_Site,
                Id_Route = hl.Id_Route,
                LAT = hl.LAT,
                LON = hl.LON,
                Title = hl.Title, 
                Description = hl.Description,
                Audio = hl.Audio,
                Audio_URL = hl.Audio_URL,
                Img = hl.Img
            };
        }
        public c_Highlight ReTransform(THighlightOffline hl)
        {
            return new c_Highlight()
            {
                Id = hl.Id,
                Id_Site = hl.Id_Site,
                Id_Route = hl.Id_Route,
                LAT = hl.LAT,
                LON = hl.LON,
                Title = hl.Title,
                Description = hl.Description,
                Audio = hl.Audio,
                Audio_URL = hl.Audio_URL,
                Img = hl.Img
            };
        }
        /// <summary>
        /// Copies the ten stored fields onto this object and leaves Api_Result untouched;
        /// Local_Index uses it to fill an existing instance.
        /// </summary>
        public void LoadValues(c_Highlight pvalue) {

            this.Id = pvalue.Id;
            this.Id_Site = pvalue.Id_Site;
            this.Id_Route = pvalue.Id_Route;
            this.LAT = pvalue.LAT;
            this.LON = pvalue.LON;
            this.Title = pvalue.Title;
            this.Description = pvalue.Description;
            this.Audio = pvalue.Audio;
            this.Audio_URL = pvalue.Audio_URL;
            this.Img = pvalue.Img;
        }
        #endregion
        #region Table
        /// <summary>
        /// The table's columns match the fields copied by Transform and ReTransform.
        /// </summary>
        [Table("THighlightOffline")]
        public class THighlightOffline
        {
            [PrimaryKey]
            public int Id { get; set; }  
            public double LAT { get; set; }
            public double LON { get; set; }
            public string Title { get; set; }
            public string Description { get; set; }
            public string Audio { get; set; }
            public string Audio_URL { get; set; }
            public int Img { get; set; }
            public int Id_Route { get; set; }
            public int Id_Site { get; set; }
        }
        #endregion
    }
}
