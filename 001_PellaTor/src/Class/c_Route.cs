/*
 * Loads hiking trails from the REST API and caches their scalar fields offline in a SQLite table.
 * TRouteOffline mirrors c_Route without Highlight and Path, and Transform and ReTransform convert
 * between the two. The local methods need Local_CreateTable to have run on oLocal's database
 * first. Id and Id_Site select which trail or site a call works on. Api_Index fills the scalar
 * fields, Api_Trail fills only Path and Highlight, and LoadValues copies the scalars from another
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using PellaTor.Class;

using Newtonsoft.Json;
using SQLite;

namespace PellaTor.Class
{
    public class c_Route
    {
        [TableAttribute("TRouteOffline")]
        public class TRouteOffline
        {
            /// <summary>
            /// The key is Id alone, so InsertOrReplace on a trail whose Id already exists
            /// overwrites that row even when Id_Site differs.
            /// </summary>
            [PrimaryKey]
            public Int32 Id { get; set; }
            public DateTime Duration { get; set; }
            public String Title { get; set; }
            public String Description { get; set; }
            public Int32 Level { get; set; }
            public String Level_Title { get; set; }
            public int Id_Site { get; set; }
        }
        private c_Connection oConnection = new c_Connection();
        private c_Function oFunction = new c_Function();
        private c_Message oMessage = new c_Message();
        private c_Local oLocal = new c_Local();
        private string oLanguageId;

        public Int32 Id { get; set; }
        public DateTime Duration { get; set; }
        public String Title { get; set; }
        public String Description { get; set; }
        public Int32 Level { get; set; }
        public String Level_Title { get; set; }
        public List<c_Highlight> Highlight { get; set; }
        public List<c_Path> Path { get; set; }
        public int Id_Site { get; set; }
        public c_JsonResult Api_Result { get; set; }

        public c_Route()
        {
            oLanguageId = oFunction.GetLocalLanguageId();
        }
        #region "Local Methods"
        /// <summary>
        /// With sqlite-net, this creates the table if it is missing, so calling it on each start is
        /// harmless.
        /// </summary>
        public void Local_CreateTable()
        {
            try
            {
                oLocal.db.CreateTable<TRouteOffline>();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Stores this trail's scalar fields and returns true when a row was written. Highlight and
        /// Path are not stored.
        /// </summary>
        public bool Local_Insert()
        {
            try
            {
                var dbresult = oLocal.db.InsertOrReplace(Transform(this));
                return dbresult > 0;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Loads the first row matching both Id and Id_Site into this instance. If none matches,
        /// the current values stay unchanged.
        /// </summary>
        public void Local_Select()
        {
            try
            {
                var dbresult = oLocal.db.Query<TRouteOffline>("SELECT * FROM [TRouteOffline] WHERE Id=? AND Id_Site=?", Id, Id_Site);
                if(dbresult.Count>0)
                {
                    LoadValues(ReTransform(dbresult[0]));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns every cached trail of Id_Site as a new c_Route with empty Highlight and Path.
        /// </summary>
        public List<c_Route> Local_List()
        {
            try
            {
                var dbresult = oLocal.db.Query<TRouteOffline>("SELECT * FROM [TRouteOffline] WHERE Id_Site=?", Id_Site);
                var aux = new List<c_Route>();
                foreach (var item in dbresult)
                {
                    aux.Add(ReTransform(item));
                }
                return aux;
            }
            catch (Exception)
            {
                throw;
            }
        }


        public TRouteOffline Transform(c_Route Route)
        {
            return new TRouteOffline()
            {
                Id = Route.Id,
                Id_Site = Route.Id_Site,
                Duration = Route.Duration,
                Title = Route.Title,
                Description = Route.Description,
                Level = Route.Level,
                Level_Title = Route.Level_Title,
            };
        }
        public c_Route ReTransform(TRouteOffline Route)
        {
            return new c_Route()
            {
                Id = Route.Id,
                Id_Site=Route.Id_Site,
                Duration = Route.Duration,
                Title = Route.Title,
                Description = Route.Description,
                Level = Route.Level,
                Level_Title = Route.Level_Title,
            };
        }

        #endregion
        #region "Api Rest"
        /// <summary>
        /// Requests the trails of the site in Id_Site, sent as the "Id" parameter. Any failure or
        /// unsuccessful reply yields an empty list.
        /// </summary>
        public async Task<List<c_Route>> Api_List(CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                var parametros = new List<c_KeyValue>()
                {
                    new c_KeyValue(){ Key="Id",Value=Id_Site.ToString() },
                    new c_KeyValue(){ Key="Lang",Value=oLanguageId},
                };
                Api_Result = await oConnection.Response_Get("trail", parametros,cancellationtoken);
                    

                var dbresult = new List<c_Route>();
                if (Api_Result.success)
                {
                    dbresult = JsonConvert.DeserializeObject<List<c_Route>>(Api_Result.data.ToString());
                }
                return dbresult;
            }
            catch (Exception)
            {
                return new List<c_Route>();
            }
        }

        /// <summary>
        /// Fetches trail Id and copies the scalar fields of the first result into this instance.
        /// Errors are swallowed, so on failure the fields keep their old values and Api_Result may
        /// be stale.
        /// </summary>
        public async Task Api_Index(CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                var parametros = new List<c_KeyValue>()
                {
                    new c_KeyValue(){ Key="Lang",Value=oLanguageId}
                };
                Api_Result = await oConnection.Response_Get("trail/" + Id.ToString(), parametros, cancellationtoken);

                var dbresult = new List<c_Route>();
                if (Api_Result.success)
                {
                    dbresult = JsonConvert.DeserializeObject<List<c_Route>>(Api_Result.data.ToString());
                }

                if (dbresult.Count > 0)
                {
                    LoadValues(dbresult[0]);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Calls the same endpoint as Api_Index but takes only Path and Highlight from the reply,
        /// and it rethrows errors instead of hiding them.
        /// </summary>
        public async Task Api_Trail(CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                var parametros = new List<c_KeyValue>()
                {
                    new c_KeyValue(){ Key="Lang",Value=oLanguageId}
                };
                Api_Result = await oConnection.Response_Get("trail/" + Id.ToString(), parametros, cancellationtoken);

                var dbresult = new List<c_Route>();
                if (Api_Result.success)
                {
                    dbresult = JsonConvert.DeserializeObject<List<c_Route>>(Api_Result.data.ToString());
                }

                if (dbresult.Count > 0)
                {
                    this.Path = dbresult[0].Path;

                    this.Highlight = dbresult[0].Highlight;
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Copies the scalar fields only. Highlight and Path keep their current values, which lets
        /// Api_Index and Api_Trail fill different parts of one instance.
        /// </summary>
        public void LoadValues(c_Route pvalue)
        {
            Id = pvalue.Id;
            Duration = pvalue.Duration;
            Title = pvalue.Title;
            Description = pvalue.Description;
            Level = pvalue.Level;
            Level_Title = pvalue.Level_Title;
            Id_Site = pvalue.Id_Site;
        }
        #endregion
    }
}
