/*
 * Represents a lodging room and fetches the rooms available from the REST endpoint "room/all" for
 * a commerce, date range and guest count. The constructor captures the device language once, and
 * that language is sent with every request. Id_Commerce must be set on the instance before
 * Api_List is called. The reply is deserialized straight into c_Room objects, so the property
 * names must match the JSON fields.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using PellaTor.Class;

using Newtonsoft.Json;

namespace PellaTor.Class
{
    public class c_Room
    {
        private c_Connection oConnection;
        private c_Function oFunction;
        private string oLanguageId;

        public string ImagePreviewUrl { get; set; }
        public string Tittle { get; set; }
        public string Description { get; set; }
        public string Ranking { get; set; }
        public int BedCount { get; set; }
        public int CalificationCount { get; set; }
        public List<c_Service> lServices { get; set; }
        public List<c_Gallery> lGallery { get; set; }

        public int Id { get; set; }
        public string Code { get; set; }
        public string Img { get; set; }
        public string Img_Thumb { get; set; }
        public string Img_Large { get; set; }
        public Double Price { get; set; }
        public string Title { get; set; }
        public int TypeRoom { get; set; }
        public string TypeRoom_Title { get; set; }
        public int TypeBed { get; set; }
        public string TypeBed_Title { get; set; }
        public int Id_Commerce { get; set; }
        public c_JsonResult Api_Result { get; set; }

        #region "Constructor"
        public c_Room()
        {
            oConnection = new c_Connection();
            oFunction = new c_Function();
            // Read once here, so a language change made after construction does not reach requests
            // from this instance.
            oLanguageId = oFunction.GetLocalLanguageId();
        }
        #endregion

        #region "Api Rest"
        /// <summary>
        /// Dates go out as yyyy-MM-dd; for example, 5 March 2024 becomes "2024-03-05". The
        /// cancellation checks between steps throw early, but the catch below turns that, any
        /// network or parse error, and an unsuccessful reply all into an empty list.
        /// </summary>
        public async Task<List<c_Room>> Api_List(DateTime CheckIn,DateTime CheckOut,int Adult,int Children,CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                cancellationtoken.ThrowIfCancellationRequested();
                var parametros = new List<c_KeyValue>()
                {
                    new c_KeyValue(){ Key="Commerce",Value=Id_Commerce.ToString() },
                    new c_KeyValue(){ Key="Lang",Value=oLanguageId},
                    new c_KeyValue(){ Key="CheckIn",Value=CheckIn.ToString("yyyy-MM-dd")},
                    new c_KeyValue(){ Key="CheckOut",Value=CheckOut.ToString("yyyy-MM-dd")},
                    new c_KeyValue(){ Key="Adult",Value=Adult.ToString()},
                    new c_KeyValue(){ Key="Children",Value=Children.ToString()},
                };

                cancellationtoken.ThrowIfCancellationRequested();
                // The raw reply stays on the instance, so a caller can read success and data after
                // the call.
                Api_Result = await oConnection.Response_Get("room/all", parametros, cancellationtoken);

                cancellationtoken.ThrowIfCancellationRequested();
                var dbresult = new List<c_Room>();
                if (Api_Result.success)
                {
                    dbresult = JsonConvert.DeserializeObject<List<c_Room>>(Api_Result.data.ToString());
                }

                cancellationtoken.ThrowIfCancellationRequested();
                return dbresult;
            }
            catch (Exception)
            {
                return new List<c_Room>();
            }
        }
        #endregion
    }
}
