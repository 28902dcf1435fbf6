/*
 * Manages the list of languages, which it fetches from the remote API and caches in the local
 * SQLite table TLanguage. ReloadLanguage ties the two sides together: it calls Api_List and, when
 * that returns any items, replaces the cached rows with them. Local_List and Local_Select read the
 * cache back through ReTransform, and Transform converts objects to rows for writes.
 * Local_CreateTable has to run before any cache access.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PellaTor.Class
{
    public class c_Language
    {
        private  c_Local oLocal;
        private  c_Connection oConnection;
        private  c_Function oFunction;
        private  string oLanguageId;

        #region Attributes
        public int Id { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        public c_JsonResult Api_Result { get; set; }
        #endregion

        #region Constructor
        public c_Language()
        {
            oLocal = new c_Local();
            oConnection = new c_Connection();
            oFunction = new c_Function();
            oLanguageId = oFunction.GetLocalLanguageId();
        }
        #endregion

        #region Local
        public void Local_CreateTable()
        {
            try
            {
                // Failures are passed on, rather than surfacing only on later queries.
                oLocal.db.CreateTable<TLanguage>();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Unlike the other cache methods, this one swallows failures and reports them as false, so
        /// Local_InsertAll keeps going past a bad item.
        /// </summary>
        public bool Local_Insert(c_Language item)
        {
            try
            {
                int vResult = oLocal.db.InsertOrReplace(Transform(item));
                if (vResult > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public bool Local_DeleteAll()
        {
            try
            {
                // DeleteAll returns the number of rows removed, so an already empty table gives
                // false, not an error.
                return oLocal.db.DeleteAll<TLanguage>() > 0 ? true : false;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Clears the table first, so afterwards the cache holds only the given items, minus any
        /// whose insert fails; items sharing an Id leave only the last one.
        /// </summary>
        public void Local_InsertAll(List<c_Language> litem)
        {
            this.Local_DeleteAll();
            foreach (c_Language item in litem)
            {
                this.Local_Insert(item);
            }
        }
        public List<c_Language> Local_List()
        {
            try
            {
                List<TLanguage> vList = oLocal.db.Query<TLanguage>("SELECT * FROM [TLanguage]");
                List<c_Language> Items = new List<c_Language>();

                foreach (var item in vList)
                {
                    Items.Add(this.ReTransform(item));
                }
                return Items;
            }
            catch (Exception)
            {
                throw;
            }
        }
        public void Local_Select()
        {
            try
            {
                List<TLanguage> vList = oLocal.db.Query<TLanguage>("SELECT * FROM [TLanguage] where Id = ?", this.Id);

                // If no row has this Id, vList[0] throws ArgumentOutOfRangeException, and the
                // catch passes it on to the caller.
                this.LoadValues(this.ReTransform(vList[0]));
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Transform
        /// <summary>
        /// The new object runs the constructor, so it creates its own helpers and reads the local
        /// language id again.
        /// </summary>
        public c_Language ReTransform(TLanguage item)
        {
            return new c_Language()
            {
                Id = item.Id,
                Title = item.Title,
                Code = item.Code
            };
        }
        public TLanguage Transform(c_Language item)
        {
            return new TLanguage()
            {
                Id = item.Id,
                Title = item.Title,
                Code = item.Code
            };
        }
        #endregion

        #region Api
        public async Task<List<c_Language>> Api_List(CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                List<c_KeyValue> vParams = new List<c_KeyValue>();
                // The request goes to the language endpoint with no parameters, and the token lets
                // a caller cancel it.
                c_JsonResult vResult = await oConnection.Response_Get("language", vParams, cancellationtoken);

                List<c_Language> Items = new List<c_Language>();
                // On a failed reply the empty list is returned; on success the string form of data
                // is parsed as a JSON array of languages.
                if (vResult.success) { Items = Newtonsoft.Json.JsonConvert.DeserializeObject<List<c_Language>>(vResult.data.ToString()); }

                return Items;
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task ReloadLanguage()
        {
            try
            {
                // The API is fetched before touching the cache, and a failed call gives an empty
                // list, which leaves the existing languages in place.
                List<c_Language> lLanguage = await Api_List();
                if (lLanguage.Count > 0)
                {
                    this.Local_DeleteAll();
                    this.Local_InsertAll(lLanguage);
                }
            }
            catch (Exception)
            {
                // Any error, whether from the network or the database, is dropped, so callers
                // cannot tell a failed reload from a successful one.
                ;
            }

        }
        #endregion

        #region Functions
        /// <summary>
        /// Copies only Id, Code and Title; Api_Result and the private helpers stay as they are.
        /// </summary>
        public void LoadValues(c_Language pvalue)
        {
            this.Id = pvalue.Id;
            this.Code = pvalue.Code;
            this.Title = pvalue.Title;
        }
        #endregion

        #region Table
        /// <summary>
        /// Without a Table attribute the table takes the class name, TLanguage, which is the name
        /// the queries above use.
        /// </summary>
        public class TLanguage
        {
            [PrimaryKey]
            public int Id { get; set; }
            public string Title { get; set; }
            public string Code { get; set; }
        }
        #endregion
    }
}
