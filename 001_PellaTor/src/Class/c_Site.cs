/*
 * Represents one site both as a server record and as a row in the local SQLite table TSiteOffline,
 * and moves its data between the two. Api_Index, Api_Finder and Api_Search call the server through
 * c_Connection and deserialize the JSON data of the response. The Local_ methods read and write
 * the row through c_Local, using Transform and ReTransform to convert between c_Site and
 * TSiteOffline. DownloadSite ties these together: it refreshes the site from the server, downloads
 * its media, stores its gallery, routes, highlights and paths, and writes the site row last.
 */
using System;
using System.Collections.Generic;
using PellaTor;
using SQLite;
using System.Threading;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Linq;
using Syncfusion.Licensing;

namespace PellaTor.Class
{
    public class c_Site
    {
        private c_Local oLocal;
        private c_Connection oConnection;
        /// <summary>
        /// Read once in the constructor, so every later request from this instance sends this value
        /// even if the local language changes afterwards.
        /// </summary>
        private string LanguageId;

        /// <summary>
        /// Key for both the server routes and the offline row; the Local_ lookups and Api_Index use
        /// whatever Id is set before they are called.
        /// </summary>
        public Int32 Id { get; set; }
        public double LAT { get; set; }
        public double LON { get; set; }
        public string Img { get; set; }
        public string Img_Thumb { get; set; }
        public string Img_Large { get; set; }
        public double Radius { get; set; }
        public double Score { get; set; }
        public int Relevance { get; set; }
        public string Title { get; set; }
        public string Address { get; set; }
        public string Description { get; set; }
        public string Audio { get; set; }
        public string Audio_URL { get; set; }
        public string Video { get; set; }
        public string Video_URL { get; set; }
        public int Type { get; set; }
        public string Type_Title { get; set; }
        public int Category { get; set; }
        public string Category_Title { get; set; }
        public int Danger { get; set; }
        public string Danger_Title { get; set; }
        /// <summary>
        /// Not part of TSiteOffline: Transform drops it and ReTransform leaves it null, while
        /// DownloadSite stores gallery items separately through c_Gallery, keyed by Id_Site.
        /// </summary>
        public List<c_Gallery> Gallery { get; set; }
        public int Lock { get; set; }

        c_Function oFunction = new c_Function();
        c_Message oMessage = new c_Message();

        public c_JsonResult Api_Result { get; set; }

        public c_Site()
        {
            oLocal = new c_Local();
            oConnection = new c_Connection();

            LanguageId = oFunction.GetLocalLanguageId();
        }

        /// <summary>
        /// Flat storage row with the same fields as c_Site except Gallery; Id is the primary key,
        /// so there is at most one row per site.
        /// </summary>
        [SQLite.Table("TSiteOffline")]
        public class TSiteOffline
        {
            [PrimaryKey]
            public Int32 Id { get; set; }
            public double LAT { get; set; }
            public double LON { get; set; }
            public string Img { get; set; }
            public string Img_Thumb { get; set; }
            public string Img_Large { get; set; }
            public double Radius { get; set; }
            public double Score { get; set; }
            public int Relevance { get; set; }
            public string Title { get; set; }
            public string Address { get; set; }
            public string Description { get; set; }
            public string Audio { get; set; }
            public string Audio_URL { get; set; }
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

        /// <summary>
        /// Creating the table when it already exists is harmless in SQLite-net, so this is called
        /// before every offline write; an error here is passed on to the caller.
        /// </summary>
        public void Local_CreateTable()
        {
            try
            {
                oLocal.db.CreateTable<TSiteOffline>();
            }
            catch (Exception error)
            { throw; }
        }

        /// <summary>
        /// Because Id is the primary key, an existing row for the same Id is replaced rather than
        /// duplicated; the table must already exist and errors reach the caller.
        /// </summary>
        public Boolean Local_Insert()
        {
            try
            {
                return oLocal.db.InsertOrReplace(Transform(this)) > 0;
            }
            catch (Exception ex)
            {

                throw;
            }

        }

        /// <summary>
        /// If a row for the current Id is found, every property is overwritten from it, and Gallery
        /// becomes null since the row has none; with no row the instance is unchanged.
        /// </summary>
        public void Local_Index()
        {
            try
            {
                var _items = oLocal.db.Query<TSiteOffline>("SELECT * FROM [TSiteOffline] where Id = ?", Id).ToList();
                if (_items.Count() > 0)
                    LoadValues(ReTransform(_items[0]));
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a new c_Site for every stored row; an empty table gives an empty list.
        /// </summary>
        public List<c_Site> Local_List()
        {
            try
            {
                var _items = oLocal.db.Query<TSiteOffline>("SELECT * FROM [TSiteOffline] ").ToList();
                List<c_Site> _data = new List<c_Site>();

                for (int i = 0; i < _items.Count; i++)
                {
                    _data.Add(ReTransform(_items[i]));
                }

                return _data;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// DownloadSite writes this row only after all its other steps succeed, so a site whose
        /// download failed partway reads as not stored.
        /// </summary>
        public Boolean Local_Exist()
        {
            try
            {
                return (oLocal.db.Query<TSiteOffline>("SELECT * FROM [TSiteOffline] where Id = ?", Id).ToList().Count() > 0);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Removes only the TSiteOffline row for the current Id; gallery, route, highlight and path
        /// rows are not touched here. Returns false when no row matched.
        /// </summary>
        public Boolean Local_Delete()
        {
            try
            {
                return (oLocal.db.Table<TSiteOffline>().Delete(x => (x.Id == Id)) > 0);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Copies the first element of the returned data array onto this instance. If the response
        /// is unsuccessful or the array is empty, only Api_Result changes; exceptions, including a
        /// failed deserialize, reach the caller.
        /// </summary>
        public async Task Api_Index()
        {
            try
            {
                var values = new List<c_KeyValue>()
                {
                    new c_KeyValue() { Key = "Id", Value = Id.ToString() },
                    new c_KeyValue() { Key = "Lang", Value = LanguageId },
                };

                Api_Result = await oConnection.Response_Get("site/" + this.Id.ToString(), values);

                List<c_Site> lResult = new List<c_Site>();

                if (Api_Result.success == true)
                    lResult = JsonConvert.DeserializeObject<List<c_Site>>(Api_Result.data.ToString());

                if (lResult.Count > 0)
                    LoadValues(lResult[0]);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Fetches one page of sites filtered by this instance's Type and by Id_State. Any
        /// exception yields an empty list, so a failed call looks the same as a page with no
        /// results.
        /// </summary>
        public async Task<List<c_Site>> Api_Finder(Int32 Page, Int32 Id_State, CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                var values = new List<c_KeyValue>()
                {
                    new c_KeyValue() { Key = "Type", Value = Type.ToString() },
                    new c_KeyValue() { Key = "Page", Value = Page.ToString() },
                    new c_KeyValue() { Key = "Id_State", Value = Id_State.ToString()},
                    new c_KeyValue() { Key = "Lang", Value = LanguageId },
                };

                Api_Result = await oConnection.Response_Get("site/all", values);

                List<c_Site> _items = new List<c_Site>();

                if (Api_Result.success == true)
                    _items = JsonConvert.DeserializeObject<List<c_Site>>(Api_Result.data.ToString());

                return _items;
            }
            catch
            {
                return new List<c_Site>();
            }
        }

        /// <summary>
        /// Searches by Input with this instance's Type; the token is passed on to the request, and
        /// any failure returns an empty list.
        /// </summary>
        public async Task<List<c_Search>> Api_Search(String Input, CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                var values = new List<c_KeyValue>()
                {
                    new c_KeyValue() { Key = "Type", Value = Type.ToString() },
                    new c_KeyValue() { Key = "Search", Value = Input },
                    new c_KeyValue() { Key = "Lang", Value = LanguageId },
                };

                Api_Result = await oConnection.Response_Get("site/search", values, cancellationtoken);

                List<c_Search> _items = new List<c_Search>();

                if (Api_Result.success == true)
                    _items = JsonConvert.DeserializeObject<List<c_Search>>(Api_Result.data.ToString());

                // Type 1 gets a fixed icon at size 25; any other type gets size 40 and its own
                // thumbnail; only Type 2 shows a subtitle. For example, Type 3 gives size 40,
                // Img_Thumb, subtitle hidden.
                foreach (c_Search item in _items)
                {
                    item.imgSize = item.Type == 1 ? 25 : 40;
                    item.imgSource = item.Type == 1 ? "icon_ubicacion_grisclaro.xml" : item.Img_Thumb;
                    item.SubTitleVisible = item.Type == 2;
                }

                return _items;
            }
            catch
            {
                return new List<c_Search>();
            }
        }

        /// <summary>
        /// Uses only the row, not this instance's fields; the new c_Site has a null Gallery and no
        /// Api_Result.
        /// </summary>
        public c_Site ReTransform(TSiteOffline item)
        {
            c_Site _item = new c_Site
            {
                Id = item.Id,
                LAT = item.LAT,
                LON = item.LON,
                Img = item.Img,
                Img_Thumb = item.Img_Thumb,
                Img_Large = item.Img_Large,
                Radius = item.Radius,
                Score = item.Score,
                Relevance = item.Relevance,                
                Title = item.Title,
                Address = item.Address,
                Description = item.Description,
                Audio = item.Audio,
                Audio_URL = item.Audio_URL,
                Video = item.Video,
                Video_URL = item.Video_URL,
                Type = item.Type,
                Type_Title = item.Type_Title,
                Category = item.Category,
                Category_Title = item.Category_Title,
                Danger = item.Danger,
            };

            _item.Danger_Title = item.Danger_Title;

            _item.Lock = item.Lock;

            return _item;
        }

        public TSiteOffline Transform(c_Site item)
        {
            return new TSiteOffline
            {
                Id = item.Id,
                LAT = item.LAT,
                LON = item.LON,
                Img = item.Img,
                Img_Thumb = item.Img_Thumb,
                Img_Large = item.Img_Large,
                Radius = item.Radius,
                Score = item.Score,
                Relevance = item.Relevance,
                Title = item.Title,
                Address = item.Address,
                Description = item.Description,
                Audio = item.Audio,
                Audio_URL = item.Audio_URL,
                Video = item.Video,
                Video_URL = item.Video_URL,
                Type = item.Type,
                Type_Title = item.Type_Title,
                Category = item.Category,
                Category_Title = item.Category_Title,
                Danger = item.Danger,
                Danger_Title = item.Danger_Title,
                Lock = item.Lock,

            };
        }

        /// <summary>
        /// Reloads the site with Api_Index first, so the media paths come from the server. It then
        /// replaces each media field with what DownloadFileAsync returns, and those returned values
        /// are what the site row stores.
        /// </summary>
        public async Task DownloadSite()
        {
            try
            {
                Local_CreateTable();

                Popup.v_PopUp_Loading oPopUp_Loading = new Popup.v_PopUp_Loading();
                await PopupNavigation.PushAsync(oPopUp_Loading);

                oPopUp_Loading.Title = oFunction.GetTranslation("Msg_System_Download_Title");
                oPopUp_Loading.Message = oFunction.GetTranslation("Msg_System_Download_Wait_Message");

                //Obtenemos los datos del sitio
                await this.Api_Index();

                //Descargamos el audio
                if (this.Audio != "")
                {
                    oPopUp_Loading.Message = oFunction.GetTranslation("Msg_System_Download_Audio_Message");
                    // Only the Audio text decides whether to download; the file fetched is the one
                    // named by Audio_URL.
                    this.Audio_URL = await oFunction.DownloadFileAsync(this.Id, this.Audio_URL, e_MediaType.AUDIO);
                }

                //Descargamos el video
                if (this.Video != "")
                {
                    oPopUp_Loading.Message = oFunction.GetTranslation("Msg_System_Download_Video_Message");
                    this.Video_URL = await oFunction.DownloadFileAsync(this.Id, this.Video_URL, e_MediaType.VIDEO);
                }

                //Decargamos las imagenes
                if (this.Img != "")
                {
                    oPopUp_Loading.Message = oFunction.GetTranslation("Msg_System_Download_ImageLarge_Message");
                    // Both image sizes depend on Img alone: when Img is empty, Img_Large and
                    // Img_Thumb keep their server values.
                    this.Img_Large = await oFunction.DownloadFileAsync(this.Id, this.Img_Large, e_MediaType.IMAGE);

                    oPopUp_Loading.Message = oFunction.GetTranslation("Msg_System_Download_ImageThumb_Message");
                    this.Img_Thumb = await oFunction.DownloadFileAsync(this.Id, this.Img_Thumb, e_MediaType.IMAGE);
                }

                //Descargamos la galeria
                // A site read from the offline row, or whose data call failed, has no gallery.
                if (this.Gallery != null && this.Gallery.Count > 0)
                {
                    c_Gallery oGallery = new c_Gallery();
                    oGallery.Local_CreateTable();
                    oPopUp_Loading.Message = oFunction.GetTranslation("Msg_System_Download_Gallery_Wait_Message");


                    for (int i = 0; i < Gallery.Count; i++)
                    {
                        // Passes the 1-based position and the total, e.g. 3 and 5 for the third of
                        // five items.
                        oPopUp_Loading.Message = string.Format(oFunction.GetTranslation("Msg_System_Download_Gallery_Message"), (i + 1), Gallery.Count);

                        c_Gallery _item = Gallery[i];

                        // Items with an empty Gallery_Img are neither downloaded nor stored. _item
                        // and Gallery[i] are the same object, so the values assigned below are
                        // what Local_Insert writes.
                        if (_item.Gallery_Img != "")
                        {
                            Gallery[i].Gallery_Img_Thumb = await oFunction.DownloadFileAsync(this.Id, _item.Gallery_Img_Thumb, e_MediaType.IMAGE_THUMB);
                            Gallery[i].Gallery_Img_Large = await oFunction.DownloadFileAsync(this.Id, _item.Gallery_Img_Large, e_MediaType.IMAGE);

                            _item.Id_Site = this.Id;
                            _item.Local_Insert();
                        }

                    }
                }

                //Obtenemos las rutas
                oPopUp_Loading.Message = oFunction.GetTranslation("Msg_System_Download_Route_Wait_Message");
                // This first instance only lists the site's routes and creates the route table;
                // inside the loop the variable is reassigned to each listed route.
                c_Route Route = new c_Route();
                Route.Id_Site = this.Id;
                List<c_Route> lrouteitems = await Route.Api_List();

                if (lrouteitems.Count > 0)
                {

                    Route.Local_CreateTable();

                    for (int i = 0; i < lrouteitems.Count; i++)
                    {
                        oPopUp_Loading.Message = string.Format(oFunction.GetTranslation("Msg_System_Download_Route_Message"), (i + 1), lrouteitems.Count);
                        Route = lrouteitems[i];
                        Route.Id_Site = this.Id;
                        // The route row is stored before Api_Trail runs; the loops below read
                        // Route.Highlight and Route.Path as they stand after Api_Trail returns.
                        Route.Local_Insert();
                        await Route.Api_Trail();

                        //Obtenemos los puntos de interes
                        c_Highlight oHighlight = new c_Highlight();
                        oHighlight.Local_CreateTable();

                        // The message takes route position, route count, highlight position and
                        // highlight count, e.g. 1, 2, 3, 4 for the third of four highlights on the
                        // first of two routes.
                        for (int j = 0; j < Route.Highlight.Count; j++)
                        {
                            oPopUp_Loading.Message = string.Format(oFunction.GetTranslation("Msg_System_Download_Highlight_Message"), (i + 1), lrouteitems.Count, (j + 1), Route.Highlight.Count);
                            c_Highlight hlitem = Route.Highlight[j];

                            if (hlitem.Audio != "")
                                hlitem.Audio_URL = await oFunction.DownloadFileAsync(this.Id, hlitem.Audio_URL, e_MediaType.AUDIO);

                            // Each highlight, like each path below, is linked to both its route
                            // and this site before being stored.
                            hlitem.Id_Route = Route.Id;
                            hlitem.Id_Site = this.Id;
                            hlitem.Local_Insert();
                        }

                        //Obtenemos los caminos
                        c_Path oPath = new c_Path();
                        oPath.Local_CreateTable();

                        for (int j = 0; j < Route.Path.Count; j++)
                        {
                            oPopUp_Loading.Message = string.Format(oFunction.GetTranslation("Msg_System_Download_Path_Message"), (i + 1), lrouteitems.Count, (j + 1), Route.Path.Count);
                            c_Path item = Route.Path[j];

                            item.Id_Route = Route.Id;
                            item.Id_Site = this.Id;

                            item.Local_Insert();
                        }

                    }
                }

                oPopUp_Loading.Message = oFunction.GetTranslation("Msg_System_Download_Finish_Message");
                // The one-second pauses keep the finish message on screen before the popup closes.
                await Task.Delay(1000);
                oPopUp_Loading.Message = "";
                // An error before this point leaves any gallery, route, highlight and path rows
                // already stored, but no site row.
                this.Local_Insert();

                await Task.Delay(1000);
                await PopupNavigation.PopAsync();

                oMessage.Type = "Success";
                oMessage.Icon = "Success";
                oMessage.Title = oFunction.GetTranslation("Msg_System_Download_Success_Title");
                oMessage.Message = oFunction.GetTranslation("Msg_System_Download_Success_Message");
                oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_Download_Success_Button_Accept");
                await oMessage.Message_Box();
            }
            catch (Exception ex)
            {
                // After closing the popup and showing the error message, the exception is
                // rethrown, so callers still have to handle it.
                await PopupNavigation.PopAsync();

                oMessage.Type = "Error";
                oMessage.Icon = "Error";
                oMessage.Title = oFunction.GetTranslation("Msg_System_Download_Error_Title");
                oMessage.Message = oFunction.GetTranslation("Msg_System_Download_Error_Message");
                oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_Download_Error_Button_Accept");
                await oMessage.Message_Box();

                throw;
            }
        }

        public int DownloadCount()
        {
            try
            {
                return oLocal.db.Table<TSiteOffline>().Count();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Gallery is assigned by reference, so both instances then share one list; Api_Result and
        /// the private helpers are not copied.
        /// </summary>
        public void LoadValues(c_Site pvalue)
        {
            Id = pvalue.Id;
            LAT = pvalue.LAT;
            LON = pvalue.LON;
            Img = pvalue.Img;
            Img_Thumb = pvalue.Img_Thumb;
            Img_Large = pvalue.Img_Large;
            Radius = pvalue.Radius;
            Score = pvalue.Score;
            Relevance = pvalue.Relevance;
            Title = pvalue.Title;
            Address = pvalue.Address;
            Description = pvalue.Description;
            Audio = pvalue.Audio;
            Audio_URL = pvalue.Audio_URL;
            Video = pvalue.Video;
            Video_URL = pvalue.Video_URL;
            Type = pvalue.Type;
            Type_Title = pvalue.Type_Title;
            Category = pvalue.Category;
            Category_Title = pvalue.Category_Title;
            Danger = pvalue.Danger;
            Danger_Title = pvalue.Danger_Title;
            Gallery = pvalue.Gallery;
            Lock = pvalue.Lock;
        }
    }
}
