/*
 * Loads, finds, searches and locates sites, both commerces and places, through the remote API, and
 * doubles as the site record that Json.NET fills from the replies. The constructor creates the
 * connection and reads the language id once, and every request sends it as Lang. Api_Index fetches
 * the site whose Id is already set and copies it onto this instance. The finder and search filter
 * by the instance's own Type (and, in the finder, Category), while Api_Near takes its filters as
 * parameters. Each call stores the raw reply in Api_Result; all but Api_Index turn failures and
 * cancellation into an empty list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using static Xamarin.Forms.Color;


namespace PellaTor.Class
{
    public class c_Commerce
    {
        #region "Properties and Objets"


        c_Connection oConnection = null;
        c_Function oFunction = null;
        /// <summary>
        /// Captured at construction; Json.NET also runs the constructor for each deserialized item,
        /// so every item reads it again.
        /// </summary>
        string oLanguageId = null;

        public int Id { get; set; }
        public double LAT { get; set; }
        public double LON { get; set; }

        /// <summary>
        /// Image path
        /// </summary>
        public string Img { get; set; }
        public string Img_Thumb { get; set; }
        public string Img_Large { get; set; }
        public double Score { get; set; }
        public int Relevance { get; set; }

        public string Title { get; set; }
        /// <summary>
        /// Address of the site
        /// </summary>
        public string Address { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Video path
        /// </summary>
        public string Video { get; set; }

        public String Video_URL { get; set; }

        /// <summary>
        /// 1 for Commerce, 2 for places
        /// </summary>
        public int Type { get; set; }

        public string Type_Title { get; set; }

        /// <summary>
        /// Id of the category
        /// </summary>
        public int Category { get; set; }
        public string Category_Title { get; set; }
        public string Category_Img { get; set; }
        public string Category_Img_Thumb { get; set; }

        /// <summary>
        /// Main language of the site
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Filled from the reply's JSON; Api_Index copies this list reference onto the instance,
        /// not its items.
        /// </summary>
        public List<c_Gallery> Gallery { get; set; }
        public List<c_Service> Service { get; set; }

        #endregion

        #region "Events"
        public c_Commerce()
        {
            oConnection = new c_Connection();

            oFunction = new c_Function();
            oLanguageId = oFunction.GetLocalLanguageId();
        }
        /// <summary>
        /// Loads the site with the current Id
        /// </summary>
        public async Task Api_Index()
        {
            try
            {
                List<c_KeyValue> oList = new List<c_KeyValue>()
                {
                    new c_KeyValue(){Key="Id",Value=Id.ToString()},
                    new c_KeyValue(){Key="Lang",Value=oLanguageId}
                };

                // No cancellation token is accepted or passed here, so this request runs until it
                // completes or fails.
                c_JsonResult api_result = await oConnection.Response_Get("commerce/" + Id.ToString(), oList);

                Api_Result = api_result;

                List<c_Commerce> oReturn = new List<c_Commerce>();

                // The reply is a list even for one site; only its first element is used, and an
                // empty list makes the index below throw, which the catch rethrows to the caller.
                oReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<List<c_Commerce>>(Api_Result.data.ToString());

                //Copy properties
                LoadValues(oReturn[0]);

            }
            catch
            {

                throw;
            }
        }

        /// <summary>
        /// SITES FINDER,
        /// Searchs a list of sites of the current Type and Category
        /// </summary>
        /// <param name="Id_State">Id of the state, 0 = all</param>
        /// <param name="Page">Page of the quer</param>
        public async Task<List<c_Commerce>> Api_Finder(int Id_State, int Page = 1, CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                // The token is checked between steps but is not handed to Response_Get below. A
                // cancellation seen at a check throws OperationCanceledException, which the catch
                // turns into an empty list.
                cancellationtoken.ThrowIfCancellationRequested();

                // Type and Category come from this instance, so set them before calling.
                List<c_KeyValue> oList = new List<c_KeyValue>()
                {
                    new c_KeyValue(){Key="Type",Value=Type.ToString()},
                    new c_KeyValue(){Key="Category",Value=Category.ToString()},
                    new c_KeyValue(){Key="Page",Value=Page.ToString()},
                    new c_KeyValue(){Key="Id_State",Value=Id_State.ToString()},
                    new c_KeyValue(){Key="Lang",Value=oLanguageId}
                };

                cancellationtoken.ThrowIfCancellationRequested();

                c_JsonResult api_result = await oConnection.Response_Get("commerce/all", oList);

                Api_Result = api_result;

                cancellationtoken.ThrowIfCancellationRequested();

                List<c_Commerce> oReturn = new List<c_Commerce>();

                if (Api_Result.success)
                {
                    oReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<List<c_Commerce>>(Api_Result.data.ToString());
                }

                cancellationtoken.ThrowIfCancellationRequested();

                // The check just before this means a cancellation arriving during deserialization
                // discards the results.
                return oReturn;

            }
            catch (System.Exception)
            {

                // Callers cannot tell a cancelled search, a failed request and a result with no
                // sites apart: each yields an empty list.
                return new List<c_Commerce>();
            }
        }

        /// <summary>
        /// SITES SEARCH,
        /// Searchs sites of the current Type matching a text
        /// </summary>
        /// <param name="Input">Text to search</param>
        /// <param name="Id_State">Id of the state, 0 = all</param>
        public async Task<List<c_Search>> Api_Search(string Input, int Id_State, CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {

                cancellationtoken.ThrowIfCancellationRequested();

                List<c_KeyValue> oList = new List<c_KeyValue>()
                {
                    new c_KeyValue(){Key="Type",Value=Type.ToString()},
                    new c_KeyValue(){Key="Search",Value=Input},
                    new c_KeyValue(){Key="Id_State",Value=Id_State.ToString()},
                    new c_KeyValue(){Key="Lang",Value=oLanguageId}
                };

                cancellationtoken.ThrowIfCancellationRequested();

                // Here the token is also handed to the request itself.
                c_JsonResult api_result = await oConnection.Response_Get("commerce/search", oList, cancellationtoken);

                Api_Result = api_result;

                cancellationtoken.ThrowIfCancellationRequested();

                List<c_Search> oReturn = new List<c_Search>();

                if (Api_Result.success)
                {
                    oReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<List<c_Search>>(Api_Result.data.ToString());

                }

                cancellationtoken.ThrowIfCancellationRequested();

                // Prepares display values per result. Type 1 rows get a 25-unit fixed icon and no
                // subtitle. Any other type gets a 40-unit image from its own thumbnail, and the
                // subtitle shows only for Type 2, so a Type 3 row would have the large image but
                // no subtitle.
                foreach (var item in oReturn)
                {
                    cancellationtoken.ThrowIfCancellationRequested();

                    item.imgSize = (item.Type == 1 ? 25 : 40);
                    item.imgSource = (item.Type == 1 ? "icon_ubicacion_grisclaro.xml" : item.Img_Thumb);
                    item.SubTitleVisible = (item.Type == 2);
                }

                cancellationtoken.ThrowIfCancellationRequested();

                return oReturn;

            }
            catch
            {

                return new List<c_Search>();
            }
        }

        /// <summary>
        /// Get a list of commerces nearby
        /// </summary>
        /// <param name="Type">Type of commerces to search</param>
        /// <param name="LAT">Current Latitude of the user</param>
        /// <param name="LON">Current Longitude of the user</param>
        /// <param name="Distance">Distance in METERS to search</param>
        public async Task<List<c_MapItem>> Api_Near(int Type, double LAT, double LON, double Distance, int Relevance = 0, System.Threading.CancellationToken cancellationtoken = default(System.Threading.CancellationToken))
        {
            try
            {
                cancellationtoken.ThrowIfCancellationRequested();
                // The Type, LAT and LON parameters shadow the properties of the same names, so
                // this uses the caller's values, not the instance's. Coordinates and distance use
                // the invariant culture, so e.g. -13.53 keeps its decimal point whatever the
                // device language.
                List<c_KeyValue> oList = new List<c_KeyValue>()
                {
                    new c_KeyValue(){Key="Type",Value=Type.ToString()},
                    new c_KeyValue(){Key="Lat",Value=LAT.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                    new c_KeyValue(){Key="Lon",Value=LON.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                    new c_KeyValue(){Key="Distance",Value=Distance.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                    new c_KeyValue(){Key="Relevance",Value=Relevance.ToString()},
                    new c_KeyValue(){Key="Lang",Value=oLanguageId}
                };

                cancellationtoken.ThrowIfCancellationRequested();

                c_JsonResult api_result = await oConnection.Response_Get("commerce/near", oList, cancellationtoken);

                Api_Result = api_result;

                cancellationtoken.ThrowIfCancellationRequested();

                List<c_MapItem> oReturn = new List<c_MapItem>();

                if (Api_Result.success)
                {
                    oReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<List<c_MapItem>>(Api_Result.data.ToString());
                }

                // No cancellation check follows deserialization, so a token cancelled at this
                // point still returns the results.
                return oReturn;

            }
            catch
            {

                return new List<c_MapItem>();
            }


        }

        /// <summary>
        /// Holds the raw reply of the most recent call on this instance; concurrent calls on one
        /// instance overwrite each other's value.
        /// </summary>
        public c_JsonResult Api_Result { get; set; }

        /// <summary>
        /// Copies the scalar fields and the gallery onto this instance so existing references to it
        /// see the loaded site; the services are left as they were.
        /// </summary>
        private void LoadValues(c_Commerce pvalue)
        {
            // Id is overwritten too, with the value the server returned for the requested site.
            Id = pvalue.Id;
            LAT = pvalue.LAT;
            LON = pvalue.LON;
            Img = pvalue.Img;
            Img_Thumb = pvalue.Img_Thumb;
            Img_Large = pvalue.Img_Large;
            Score = pvalue.Score;
            Relevance = pvalue.Relevance;
            Title = pvalue.Title;
            Address = pvalue.Address;
            Description = pvalue.Description;
            Video = pvalue.Video;
            Video_URL = pvalue.Video_URL;
            Type = pvalue.Type;
            Type_Title = pvalue.Type_Title;
            Category = pvalue.Category;
            Category_Title = pvalue.Category_Title;
            Category_Img = pvalue.Category_Img;
            Category_Img_Thumb = pvalue.Category_Img_Thumb;
            Language = pvalue.Language;
            Gallery = pvalue.Gallery;

        }


        #endregion

    }
}
