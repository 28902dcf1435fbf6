using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace PellaTor.Class
{
    /// <summary>
    /// An event as returned by the service, with queries for one event, the events of a date
    /// range and a text search.
    /// </summary>
    public class c_Event
    {
        #region "Properties and Objets"

        c_Connection oConnection = null;
        c_Function oFunction = null;
        string oLanguageId = null;

        public int Id { get; set; }
        public string Title { get; set; }
        public string Type_Title { get; set; }
        public string Img_Large { get; set; }
        public string Address { get; set; }
        public string Description { get; set; }
        public DateTime Date_Start { get; set; }
        public DateTime Time_Start { get; set; }
        public double LAT { get; set; }
        public double LON { get; set; }
        public List<c_Gallery> Gallery { get; set; }

        public c_JsonResult Api_Result { get; set; }

        #endregion

        #region "Events"
        public c_Event()
        {
            oConnection = new c_Connection();

            oFunction = new c_Function();
            oLanguageId = oFunction.GetLocalLanguageId();
        }

        /// <summary>
        /// Loads the event with the current Id; a failed call leaves the fields unchanged.
        /// </summary>
        public async Task Api_Index()
        {
            List<c_KeyValue> oList = new List<c_KeyValue>()
            {
                new c_KeyValue(){Key="Id",Value=Id.ToString()},
                new c_KeyValue(){Key="Lang",Value=oLanguageId}
            };

            Api_Result = await oConnection.Response_Get("event/" + Id.ToString(), oList);

            if (Api_Result.success)
            {
                List<c_Event> oReturn = JsonConvert.DeserializeObject<List<c_Event>>(Api_Result.data.ToString());

                if (oReturn.Count > 0)
                    LoadValues(oReturn[0]);
            }
        }

        /// <summary>
        /// EVENTS FINDER,
        /// Events of the state from Date_Start to Date_End, both included; any failure gives an
        /// empty list.
        /// </summary>
        public async Task<List<c_Event>> Api_List(int Id_State, DateTime Date_Start, DateTime Date_End, int Page = 1, CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                List<c_KeyValue> oList = new List<c_KeyValue>()
                {
                    new c_KeyValue(){Key="Id_State",Value=Id_State.ToString()},
                    new c_KeyValue(){Key="Date_Start",Value=Date_Start.ToString("yyyy-MM-dd")},
                    new c_KeyValue(){Key="Date_End",Value=Date_End.ToString("yyyy-MM-dd")},
                    new c_KeyValue(){Key="Page",Value=Page.ToString()},
                    new c_KeyValue(){Key="Lang",Value=oLanguageId}
                };

                Api_Result = await oConnection.Response_Get("event/all", oList, cancellationtoken);

                if (Api_Result.success)
                    return JsonConvert.DeserializeObject<List<c_Event>>(Api_Result.data.ToString());

                return new List<c_Event>();
            }
            catch
            {
                return new List<c_Event>();
            }
        }

        /// <summary>
        /// EVENTS SEARCH,
        /// Events matching a text; any failure gives an empty list.
        /// </summary>
        public async Task<List<c_Search>> Api_Search(string Input, CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                List<c_KeyValue> oList = new List<c_KeyValue>()
                {
                    new c_KeyValue(){Key="Search",Value=Input},
                    new c_KeyValue(){Key="Lang",Value=oLanguageId}
                };

                Api_Result = await oConnection.Response_Get("event/search", oList, cancellationtoken);

                List<c_Search> oReturn = new List<c_Search>();

                if (Api_Result.success)
                    oReturn = JsonConvert.DeserializeObject<List<c_Search>>(Api_Result.data.ToString());

                foreach (var item in oReturn)
                {
                    item.imgSize = (item.Type == 1 ? 25 : 40);
                    item.imgSource = (item.Type == 1 ? "icon_ubicacion_grisclaro.xml" : item.Img_Thumb);
                    item.SubTitleVisible = (item.Type == 2);
                }

                return oReturn;
            }
            catch
            {
                return new List<c_Search>();
            }
        }
        #endregion

        #region "Functions"

        private void LoadValues(c_Event pvalue)
        {
            Id = pvalue.Id;
            Title = pvalue.Title;
            Type_Title = pvalue.Type_Title;
            Img_Large = pvalue.Img_Large;
            Address = pvalue.Address;
            Description = pvalue.Description;
            Date_Start = pvalue.Date_Start;
            Time_Start = pvalue.Time_Start;
            LAT = pvalue.LAT;
            LON = pvalue.LON;
            Gallery = pvalue.Gallery;
        }

        #endregion
    }
}
