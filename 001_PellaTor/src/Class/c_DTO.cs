/*
 * Holds the data shapes and small helpers that the app's screens use to talk to its server, to
 * local SQLite storage and to the user. The first group of classes matches the JSON of a Google
 * Directions API response, nested as routes, legs, steps and polylines. The server-backed classes
 * (c_Menu, c_Product, c_MoreInfo, c_Panic) build a list of c_KeyValue parameters and call
 * c_Connection's Response_Get or Response_Post. When the returned c_JsonResult reports success,
 * they deserialize its data with Newtonsoft.Json, and c_Menu and c_Product then copy the first
 * item into the instance through LoadValues. c_Path and c_Preference convert between themselves
 * and nested SQLite row classes with Transform and ReTransform, and their Local_CreateTable must
 * run before any insert or query on a new database.
 */
using SQLite;
using Syncfusion.SfCalendar.XForms;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
namespace PellaTor.Class
{
    #region Google Direction APIs Response Class
    public class Northeast
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Southwest
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    /// <summary>
    /// Viewport box of a route, given by its two opposite corners, each as a latitude and longitude
    /// pair.
    /// </summary>
    public class Bounds
    {
        public Northeast northeast { get; set; }
        public Southwest southwest { get; set; }
    }

    /// <summary>
    /// Pairs a display string with the numeric amount the API sends for the same duration. Leg uses
    /// this class and Step uses Duration2, but both have the same shape and read the same JSON.
    /// </summary>
    public class Duration
    {
        public string text { get; set; }
        public int value { get; set; }
    }

    public class EndLocation
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class StartLocation
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    /// <summary>
    /// Same shape as Duration, used for distances of both legs and steps: text is for display and
    /// value is the number.
    /// </summary>
    public class Distance2
    {
        public string text { get; set; }
        public int value { get; set; }
    }

    public class Duration2
    {
        public string text { get; set; }
        public int value { get; set; }
    }

    public class EndLocation2
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    /// <summary>
    /// Holds the encoded polyline text of one step exactly as received. Nothing in this file
    /// decodes it into coordinates.
    /// </summary>
    public class Polyline
    {
        public string points { get; set; }
    }

    public class StartLocation2
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Step
    {
        public Distance2 distance { get; set; }
        public Duration2 duration { get; set; }
        public EndLocation2 end_location { get; set; }
        public string html_instructions { get; set; }
        public Polyline polyline { get; set; }
        public StartLocation2 start_location { get; set; }
        public string travel_mode { get; set; }
        /// <summary>
        /// Wraps the HTML instruction markup in a new HtmlWebViewSource on every read, so a WebView
        /// can bind to it and render the markup. The property has no setter, so the JSON
        /// deserializer leaves it alone and it always reflects the current html_instructions.
        /// </summary>
        public HtmlWebViewSource instructions
        {
            get
            {
                return new HtmlWebViewSource() { Html = html_instructions };
            }
        }
        public string maneuver { get; set; }
    }

    /// <summary>
    /// One stretch of a route between two stops, with its steps in travel order. via_waypoint stays
    /// untyped because its items are never read here.
    /// </summary>
    public class Leg
    {
        public Distance2 distance { get; set; }
        public Duration duration { get; set; }
        public string end_address { get; set; }
        public EndLocation end_location { get; set; }
        public string start_address { get; set; }
        public StartLocation start_location { get; set; }
        public List<Step> steps { get; set; }
        public List<object> via_waypoint { get; set; }
    }

    public class OverviewPolyline
    {
        public string points { get; set; }
    }

    /// <summary>
    /// One candidate route. overview_polyline is the encoded shape of the whole route, while each
    /// leg's steps carry finer polylines.
    /// </summary>
    public class Route
    {
        public Bounds bounds { get; set; }
        public string copyrights { get; set; }
        public List<Leg> legs { get; set; }
        public OverviewPolyline overview_polyline { get; set; }
        public string summary { get; set; }
        public List<object> warnings { get; set; }
        public List<object> waypoint_order { get; set; }
    }

    /// <summary>
    /// Root to deserialize a Directions response into. The status string and the routes list come
    /// straight from the JSON, with no checking here.
    /// </summary>
    public class RootObject
    {
        public List<Route> routes { get; set; }
        public string status { get; set; }
    }

    #endregion

    /// <summary>
    /// Plain data for one point shown on the map. Each numeric code such as Category, Danger or
    /// Type has a matching *_Title text for display, and no logic is attached.
    /// </summary>
    public class c_MapItem
    {
        public int Id { get; set; }
        public string Img { get; set; }
        public string Img_Thumb { get; set; }
        public string Img_Large { get; set; }
        public double LAT { get; set; }
        public double LON { get; set; }
        public double Score { get; set; }
        public string Title { get; set; }
        public int Category { get; set; }
        public string Category_Title { get; set; }
        public int Danger { get; set; }
        public string Danger_Title { get; set; }
        public string Description { get; set; }
        public double Distance { get; set; }
        public string Audio { get; set; }
        public string Audio_Url { get; set; }
        public int Relevance { get; set; }
        public int Type { get; set; }
        public string Type_Title { get; set; }
        public int Lock { get; set; }
    }

    public class c_MediaType
    {
    }

    /// <summary>
    /// A commerce's menu with its dishes, loaded from the server either as one menu by Id
    /// (Api_Index) or as every menu of a commerce (Api_List).
    /// </summary>
    public class c_Menu
    {
        /// <summary>
        /// Created in the constructor. oLanguageId is read only once there, so a language change
        /// after construction is not seen by this instance's requests.
        /// </summary>
        private c_Connection oConnection;
        private c_Function oFunction;
        private string oLanguageId;

        public int Id { get; set; }
        public string Img { get; set; }
        public string Img_Thumb { get; set; }
        public string Img_Large { get; set; }
        public string Title { get; set; }
        public List<c_Dish> MenuDish { get; set; }
        public int Id_Commerce { get; set; }
        /// <summary>
        /// The last server response is kept here, so callers can inspect success or data after
        /// either API call.
        /// </summary>
        public c_JsonResult Api_Result { get; set; }

        public c_Menu()
        {
            this.oConnection = new c_Connection();
            this.oFunction = new c_Function();
            this.oLanguageId = this.oFunction.GetLocalLanguageId();

        }

        /// <summary>
        /// Sends a GET to "menu/{Id}" with the Commerce and Lang parameters and expects data to be
        /// a JSON array of menus. Only the first element is loaded into this instance, and that
        /// overwrites Id too. If success is false or the array is empty, only Api_Result changes.
        /// Every exception, cancellation included, is rethrown to the caller.
        /// </summary>
        public async System.Threading.Tasks.Task Api_Index(System.Threading.CancellationToken cancellationtoken = default(System.Threading.CancellationToken))
        {
            try
            {
                cancellationtoken.ThrowIfCancellationRequested();
                List<c_KeyValue> parameters = new List<c_KeyValue>()
                {
                    new c_KeyValue(){Key = "Commerce", Value = this.Id_Commerce.ToString()},
                    new c_KeyValue(){Key = "Lang", Value = this.oLanguageId}
                };
                List<c_Menu> lResult;

                // Cancellation is checked between each step. The check before LoadValues makes
                // sure a cancelled call never changes the instance's fields after the response
                // arrives.
                cancellationtoken.ThrowIfCancellationRequested();
                this.Api_Result = await this.oConnection.Response_Get("menu/" + this.Id.ToString(), parameters, cancellationtoken);

                cancellationtoken.ThrowIfCancellationRequested();
                lResult = new List<c_Menu>();

                // When success is false, lResult stays the empty list created above, so the Count
                // check below skips loading.
                if (this.Api_Result.success == true)
                {
                    lResult = Newtonsoft.Json.JsonConvert.DeserializeObject<List<c_Menu>>(this.Api_Result.data.ToString());
                }

                cancellationtoken.ThrowIfCancellationRequested();

                if (lResult.Count > 0)
                {
                    this.LoadValues(lResult[0]);
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same request pattern as Api_Index, but against "menu/all", and it returns every menu
        /// instead of loading one. Every exception, cancellation included, is caught and turned
        /// into an empty list, so a caller cannot tell a failure or a cancel from a commerce with
        /// no menus.
        /// </summary>
        public async System.Threading.Tasks.Task<List<c_Menu>> Api_List(System.Threading.CancellationToken cancellationtoken = default(System.Threading.CancellationToken))
        {
            try
            {
                cancellationtoken.ThrowIfCancellationRequested();
                
                List<c_KeyValue> parameters = new List<c_KeyValue>()
                {
                    new c_KeyValue(){Key = "Commerce", Value = this.Id_Commerce.ToString()},
                    new c_KeyValue(){Key = "Lang", Value = this.oLanguageId}
                };
                
                cancellationtoken.ThrowIfCancellationRequested();
                this.Api_Result = await this.oConnection.Response_Get("menu/all", parameters, cancellationtoken);

                cancellationtoken.ThrowIfCancellationRequested();
                var lResult = new List<c_Menu>();

                if (this.Api_Result.success == true)
                {
                    lResult = Newtonsoft.Json.JsonConvert.DeserializeObject<List<c_Menu>>(this.Api_Result.data.ToString());
                }

                cancellationtoken.ThrowIfCancellationRequested();
                return lResult;

            }
            catch
            {
                return new List<c_Menu>();
            }
        }

        /// <summary>
        /// Copies the menu's data fields from pvalue. MenuDish is assigned by reference, so both
        /// objects share the same list, and Api_Result is not copied.
        /// </summary>
        public void LoadValues(c_Menu pvalue)
        {
            this.Id = pvalue.Id;
            this.Img = pvalue.Img;
            this.Img_Thumb = pvalue.Img_Thumb;
            this.Img_Large = pvalue.Img_Large;
            this.Title = pvalue.Title;
            this.MenuDish = pvalue.MenuDish;
            this.Id_Commerce = pvalue.Id_Commerce;
        }
    }

    public class c_MenuMasterItem
    {
        public c_MenuMasterItem()
        {
            // TargetType defaults to this class itself. Callers set it to the page type the menu
            // entry should open.
            this.TargetType = typeof(c_MenuMasterItem);
        }

        public int Id { get; set; }
        public string Title { get; set; }
        public Type TargetType { get; set; }
        public string imgsource { get; set; }
        public bool isactive { get; set; }
    }

    /// <summary>
    /// Holds the texts of one user message and shows them in one of three ways: inline in a layout,
    /// as a popup, or as a yes/no alert.
    /// </summary>
    public class c_Message
    {
        private string pType;
        private string pIcon;
        private string pTitle;
        private string pMessage;
        private string pButton_Accept;
        private string pButton_Cancel;

        public string Type
        {
            get { return this.pType; }
            set { this.pType = value; }
        }

        public string Icon
        {
            get { return this.pIcon; }
            set { this.pIcon = value; }
        }

        public string Title
        {
            get { return this.pTitle; }
            set { this.pTitle = value; }
        }

        public string Message
        {
            get { return this.pMessage; }
            set { this.pMessage = value; }
        }

        public string Button_Accept
        {
            get { return this.pButton_Accept; }
            set { this.pButton_Accept = value; }
        }

        public string Button_Cancel
        {
            get { return this.pButton_Cancel; }
            set { this.pButton_Cancel = value; }
        }

        /// <summary>
        /// Wraps an Item_Message in a grid with zero padding, margin and spacing, then appends it
        /// to the given StackLayout. The button texts are not used on this path.
        /// </summary>
        public void Message_List(StackLayout oControl)
        {
            Grid Padre = new Grid();
            Padre.HorizontalOptions = LayoutOptions.FillAndExpand;
            Padre.VerticalOptions = LayoutOptions.FillAndExpand;
            Padre.Padding = new Thickness(0);
            Padre.Margin = new Thickness(0);
            Padre.ColumnSpacing = 0;
            Padre.RowSpacing = 0;

            PellaTor.Control.Item_Message oItem_Message = new PellaTor.Control.Item_Message();
            oItem_Message.Type = this.pType;
            oItem_Message.Icon = this.pIcon;
            oItem_Message.Title = this.pTitle;
            oItem_Message.Message = this.pMessage;
            Padre.Children.Add(oItem_Message);

            oControl.Children.Add(Padre);
        }

        /// <summary>
        /// Pushes a v_PopUp_Message popup with the stored type, icon, title, message and accept
        /// text. Button_Cancel is not passed.
        /// </summary>
        public async System.Threading.Tasks.Task Message_Box()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PellaTor.Popup.v_PopUp_Message(this.pType, this.pIcon, this.pTitle, this.pMessage, this.pButton_Accept));
        }

        /// <summary>
        /// Shows a two-button alert on the current main page and returns true when the accept
        /// button is chosen. It needs Application.Current.MainPage to be set.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> Message_Confirmation()
        {
            return await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(this.pTitle, this.pMessage, this.Button_Accept, this.Button_Cancel);
        }

        /// <summary>
        /// Ignores every stored field: it shows ex.Message with fixed "Error" type, icon and title
        /// and an "Ok" button.
        /// </summary>
        public async System.Threading.Tasks.Task Message_Error(Exception ex)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PellaTor.Popup.v_PopUp_Message("Error", "Error", "Error", ex.Message, "Ok"));
        }
    }

    /// <summary>
    /// A visitor's request for tour information about a site. Info_Tour sends every field to the
    /// server in a single post.
    /// </summary>
    public class c_MoreInfo
    {
        c_Connection oConnection = new c_Connection();

        public int Site_Id { get; set; }
        public string Site_Name { get; set; }
        public string Site_Type { get; set; }
        public string Site_Category { get; set; }
        public string Visitor_Name { get; set; }
        public string Visitor_Email { get; set; }
        public string Visitor_Date { get; set; }
        public int Visitor_Adult { get; set; }
        public int Visitor_Child { get; set; }

        /// <summary>
        /// Posts all nine fields to "more-info/tour" and returns the response's success flag. Any
        /// exception gives false. Visitor_Date is sent exactly as the string it holds, with no date
        /// formatting.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> Info_Tour()
        {
            try
            {
                List<c_KeyValue> Parameter = new List<c_KeyValue>() {
                    new c_KeyValue(){ Key = "Site_Id", Value = this.Site_Id.ToString()},
                    new c_KeyValue(){ Key = "Site_Name", Value = this.Site_Name},
                    new c_KeyValue(){ Key = "Site_Type", Value = this.Site_Type},
                    new c_KeyValue(){ Key = "Site_Category", Value = this.Site_Category},
                    new c_KeyValue(){ Key = "Visitor_Name", Value = this.Visitor_Name},
                    new c_KeyValue(){ Key = "Visitor_Email", Value = this.Visitor_Email},
                    new c_KeyValue(){ Key = "Visitor_Date", Value = this.Visitor_Date},
                    new c_KeyValue(){ Key = "Visitor_Adult", Value = this.Visitor_Adult.ToString()},
                    new c_KeyValue(){ Key = "Visitor_Child", Value = this.Visitor_Child.ToString()}
                    };

                string pMethod = "more-info/tour";
                var Result = await oConnection.Response_Post(pMethod, Parameter);

                if (Result.success)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

    }

    /// <summary>
    /// Creates a panic alert on the server (NewPanicAlert), then lets the caller send location
    /// fixes for it (NewPanicLocation) using the Id that the first call returned.
    /// </summary>
    public class c_Panic
    {
        c_Connection Connection;

        public int Id { get; set; }

        public c_Panic()
        {
            Connection = new c_Connection();
        }

        /// <summary>
        /// Posts the user id and phone to "panic". The Id parameter hides the Id property, so the
        /// user sent is the argument, not this.Id. On success, data is read as a c_Panic and its Id
        /// is returned; for example, data {"Id": 42} returns 42. On a failed response the fresh
        /// c_Panic's default Id of 0 is returned, the same value as the exception path, so 0 means
        /// no alert id was obtained.
        /// </summary>
        public async System.Threading.Tasks.Task<int> NewPanicAlert(string PhoneNumber, int Id, System.Threading.CancellationToken cancellationtoken = default(System.Threading.CancellationToken))
        {
            try
            {
                List<c_KeyValue> Params = new List<c_KeyValue>() {
                    new c_KeyValue() { Key = "User", Value = Id.ToString() },
                    new c_KeyValue() { Key = "Phone", Value = PhoneNumber }
                };

                var Result = await Connection.Response_Post("panic", Params, cancellationtoken);
                c_Panic Item = new c_Panic();

                if (Result.success)
                {
                    Item = Newtonsoft.Json.JsonConvert.DeserializeObject<c_Panic>(Result.data.ToString());
                }

                return Item.Id;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Id here is the panic id from NewPanicAlert. Date, Lat and Lon are formatted with the
        /// invariant culture, so a latitude of 9.93 is sent as "9.93" and not "9,93" on a device
        /// whose culture uses a decimal comma. The date is formatted as given, with no time-zone
        /// conversion. Any exception, or a false success flag, returns false.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> NewPanicLocation(int Id, double Lat, double Lon, DateTime Date, System.Threading.CancellationToken cancellationtoken = default(System.Threading.CancellationToken))
        {
            try
            {
                List<c_KeyValue> Params = new List<c_KeyValue>() {
                new c_KeyValue() { Key = "Panic", Value = Id.ToString() },
                new c_KeyValue() { Key = "Date", Value = Date.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) },
                new c_KeyValue() { Key = "Lat", Value = Lat.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                new c_KeyValue() { Key = "Lon", Value = Lon.ToString(System.Globalization.CultureInfo.InvariantCulture) }
            };

                var Result = await Connection.Response_Post("panicLocation", Params, cancellationtoken);
                if (Result.success == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// One stored point of a route, saved offline in the SQLite table TPathOffline through the
    /// c_Local connection created in the constructor.
    /// </summary>
    public class c_Path
    {
        c_Local oLocal;

        public int Id { get; set; }
        public double LAT { get; set; }
        public double LON { get; set; }
        public int Id_Route { get; set; }
        public int Id_Site { get; set; }

        public c_Path()
        {
            this.oLocal = new c_Local();
        }

        public void Local_CreateTable()
        {
            try
            {
                // Errors while creating the table are passed on to the caller.
                oLocal.db.CreateTable<TPathOffline>();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// InsertOrReplace matches rows on the primary key Id alone. Saving a point whose Id
        /// already exists therefore replaces that row, whatever its Id_Route. Returns true when at
        /// least one row was written, and errors are rethrown.
        /// </summary>
        public bool Local_Insert()
        {
            try
            {
                return oLocal.db.InsertOrReplace(Transform(this)) > 0;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Looks up the row matching both Id and Id_Route and loads it into this instance. When no
        /// row matches, the instance keeps its current values.
        /// </summary>
        public void Local_Select()
        {
            try
            {
                var lResult = oLocal.db.Query<TPathOffline>("SELECT * FROM [TPathOffline] WHERE Id = ? and Id_Route = ?", this.Id, this.Id_Route);
                if (lResult.Count > 0)
                {
                    this.LoadValues(ReTransform(lResult[0]));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns every stored point with this instance's Id_Route, or an empty list when there
        /// are none. The query has no ORDER BY, so the order is whatever SQLite returns. Each row
        /// becomes a new c_Path, and each one's constructor opens its own c_Local.
        /// </summary>
        public List<c_Path> Local_List()
        {
            try
            {
                var lResult = oLocal.db.Query<TPathOffline>("SELECT * FROM [TPathOffline] WHERE Id_Route = ?", this.Id_Route);
                var lList = new List<c_Path>();
                foreach (TPathOffline item in lResult)
                {
                    lList.Add(this.ReTransform(item));
                }
                return lList;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Copies the five data fields into a table row. Transform and ReTransform are exact
        /// inverses over these fields.
        /// </summary>
        public TPathOffline Transform(c_Path Path)
        {
            return new TPathOffline
            {
                Id = Path.Id,
                Id_Route = Path.Id_Route,
                Id_Site = Path.Id_Site,
                LAT = Path.LAT,
                LON = Path.LON
            };
        }

        public c_Path ReTransform(TPathOffline Path)
        {
            return new c_Path()
            {
                Id = Path.Id,
                Id_Route = Path.Id_Route,
                Id_Site = Path.Id_Site,
                LAT = Path.LAT,
                LON = Path.LON
            };
        }

        public void LoadValues(c_Path pvalue)
        {
            this.Id = pvalue.Id;
            this.LAT = pvalue.LAT;
            this.LON = pvalue.LON;
            this.Id_Route = pvalue.Id_Route;
            this.Id_Site = pvalue.Id_Site;
        }

        #region TABLE

        /// <summary>
        /// SQLite row for a path point. Id is the only key column, so Id_Route and Id_Site are
        /// plain columns with no uniqueness rule.
        /// </summary>
        [Table("TPathOffline")]
        public class TPathOffline
        {
            [PrimaryKey]
            public int Id { get; set; }
            public double LAT { get; set; }
            public double LON { get; set; }
            public int Id_Route { get; set; }
            public int Id_Site { get; set; }
        }

        #endregion
    }

    public class c_Permission
    {
    }

    /// <summary>
    /// One app setting stored as text in the SQLite table TPreference, keyed by an e_Preference
    /// value cast to int.
    /// </summary>
    public class c_Preference
    {
        #region Declare Variables

        private c_Local Local;
        private c_Function Func;

        #endregion

        public int Id { get; set; }
        public string Value { get; set; }

        public c_Preference()
        {
            this.Local = new c_Local();
            this.Func = new c_Function();
        }

        /// <summary>
        /// Has no try/catch, so a failure while creating the table goes straight to the caller.
        /// </summary>
        public void Local_CreateTable()
        {
            Local.db.CreateTable<TPreference>();
        }

        /// <summary>
        /// Saves or replaces the row for this Id. Unlike c_Path, any exception is caught and
        /// reported as false.
        /// </summary>
        public bool Local_Insert()
        {
            try
            {
                return Local.db.InsertOrReplace(this.Transform(this)) > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the stored Value for this Id. When no row exists, it falls back to a default:
        /// "true" for AUDIOGUIDE_STATUS and TUTORIAL_STATUS, and "" for CURRENT_LANGUAGE or any
        /// other id. The default is not written to the table, so later reads keep falling back
        /// until Local_Insert is called. Query errors are rethrown.
        /// </summary>
        public void Local_Index()
        {
            try
            {
                var resultdata = Local.db.Query<TPreference>("SELECT * FROM [TPreference] where Id = ?", Id);
                if (resultdata.Count > 0)
                {
                    this.Value = resultdata[0].Value;
                }
                else
                {
                    switch ((e_Preference)this.Id)
                    {
                        case e_Preference.AUDIOGUIDE_STATUS:
                            this.Value = "true";
                            break;
                        case e_Preference.CURRENT_LANGUAGE:
                            this.Value = "";
                            break;
                        case e_Preference.TUTORIAL_STATUS:
                            this.Value = "true";
                            break;
                        default:
                            this.Value = "";
                            break;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Re<->Transform & Load values

        public c_Preference ReTransform(TPreference item)
        {
            return new c_Preference
            {
                Id = item.Id,
                Value = item.Value
            };
        }

        public TPreference Transform(c_Preference item)
        {
            return new TPreference
            {
                Id = item.Id,
                Value = item.Value
            };
        }

        #endregion

        #region  TABLES 

        /// <summary>
        /// SQLite row for one preference. Id is the primary key, so each preference has at most one
        /// stored Value.
        /// </summary>
        [Table("TPreference")]
        public class TPreference
        {
            [PrimaryKey]
            public int Id { get; set; }
            public string Value { get; set; }
        }

        #endregion
    }

    /// <summary>
    /// A product loaded from the server, filtered by product Type, page number and the language
    /// read in the constructor.
    /// </summary>
    public class c_Product
    {

        #region Declare Variables

        private c_Connection oConnection;

        private c_Function oFunction;

        /// <summary>
        /// Read once in the constructor from the local language id, so later language changes do
        /// not reach this instance.
        /// </summary>
        private string oLanguageId;

        #endregion

        #region Declare Properties 

        public int Id { get; set; }

        public string Code { get; set; }

        public string Img { get; set; }

        public string Img_Thumb { get; set; }

        public string Img_Large { get; set; }

        public double Price { get; set; }

        public double Score { get; set; }

        public int Type { get; set; }

        public string TypeTitle { get; set; }

        public string Description { get; set; }

        public string Title { get; set; }

        public string Relevance { get; set; }

        public int Status { get; set; }

        public int Id_CommerceOffice { get; set; }

        public string Commerce_Title { get; set; }

        public c_JsonResult Api_Result { get; set; }

        #endregion

        #region Initialize Variable and Events
        public c_Product()
        {
            this.oConnection = new c_Connection();
            this.oFunction = new c_Function();
            this.oLanguageId = this.oFunction.GetLocalLanguageId();
        }

        #endregion

        #region Logic

        /// <summary>
        /// Sends a GET to "product" with the product type, page (default 1) and language, and
        /// returns the deserialized list. Any exception gives an empty list, so an error looks the
        /// same as an empty page.
        /// </summary>
        public async System.Threading.Tasks.Task<List<c_Product>> Api_List(int Page = 1, System.Threading.CancellationToken cancellationtoken = default(System.Threading.CancellationToken))
        {
            try
            {
                List<c_KeyValue> Parameters = new List<c_KeyValue>();
                Parameters.Add(new c_KeyValue() { Key = "pId_TypeProduct", Value = this.Type.ToString() });
                Parameters.Add(new c_KeyValue() { Key = "pPage", Value = Page.ToString() });
                Parameters.Add(new c_KeyValue() { Key = "pId_Language", Value = this.oLanguageId });
                this.Api_Result = await this.oConnection.Response_Get("product", Parameters, cancellationtoken);
                var lResult = new List<c_Product>();

                if (this.Api_Result.success == true)
                {
                    lResult = Newtonsoft.Json.JsonConvert.DeserializeObject<List<c_Product>>(this.Api_Result.data.ToString());
                }

                return lResult;
            }
            catch (Exception)
            {
                return new List<c_Product>();
            }
        }

        /// <summary>
        /// Sends the same request as Api_List and loads the first product of that page into this
        /// instance. Id is not sent, so which product is loaded depends only on Type, Page and the
        /// server's ordering. If success comes back with an empty array, lResult[0] throws, and the
        /// catch leaves every field but Api_Result unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task Api_Index(int Page = 1, System.Threading.CancellationToken cancellationtoken = default(System.Threading.CancellationToken))
        {
            try
            {
                List<c_KeyValue> Parameters = new List<c_KeyValue>();
                Parameters.Add(new c_KeyValue() { Key = "pId_TypeProduct", Value = this.Type.ToString() });
                Parameters.Add(new c_KeyValue() { Key = "pPage", Value = Page.ToString() });
                Parameters.Add(new c_KeyValue() { Key = "pId_Language", Value = this.oLanguageId });
                this.Api_Result = await this.oConnection.Response_Get("product", Parameters, cancellationtoken);
                var lResult = new List<c_Product>();

                if (this.Api_Result.success == true)
                {
                    lResult = Newtonsoft.Json.JsonConvert.DeserializeObject<List<c_Product>>(this.Api_Result.data.ToString());
                    this.LoadValues(lResult[0]);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every public data property is taken from the server item.
        /// </summary>
        private void LoadValues(c_Product pvalue)
        {
            this.Id = pvalue.Id;
            this.Code = pvalue.Code;
            this.Img = pvalue.Img;
            this.Img_Thumb = pvalue.Img_Thumb;
            this.Img_Large = pvalue.Img_Large;
            this.Price = pvalue.Price;
            this.Score = pvalue.Score;
            this.Type = pvalue.Type;
            this.TypeTitle = pvalue.TypeTitle;
            this.Description = pvalue.Description;
            this.Title = pvalue.Title;
            this.Relevance = pvalue.Relevance;
            this.Status = pvalue.Status;
            this.Id_CommerceOffice = pvalue.Id_CommerceOffice;
            this.Commerce_Title = pvalue.Commerce_Title;
        }
        #endregion
    }

    /// <summary>
    /// Builds the web address used to start a purchase for the stored user.
    /// </summary>
    public class c_Purchase
    {
        #region Declaraciones

        private c_User oUser;
        private c_Preference oPref;
        private c_Function oFunc;
        /// <summary>
        /// Language id parsed to an int once, at construction, through IntTryParse.
        /// </summary>
        private int oLanguageId;

        #endregion

        public c_Purchase()
        {
            this.oUser = new c_User();
            this.oPref = new c_Preference();
            this.oFunc = new c_Function();
            this.oLanguageId = this.oFunc.IntTryParse(this.oFunc.GetLocalLanguageId());
        }

        /// <summary>
        /// Reads the stored token and user id, then appends them to c_Config.PurchaseUrl as a query
        /// string. For example, Type 2, language 1, user 15 and Id 7 give PurchaseUrl +
        /// "?Type=2&amp;Lang=1&amp;User=15&amp;Id=7&amp;Token=" followed by the token. The values
        /// are concatenated without URL encoding, and errors are rethrown.
        /// </summary>
        public string Get_PurchaseUrl(int Type, int Id)
        {
            try
            {
                string pToken = oUser.Local_GetValue(e_User.Token);
                int pUserId = oFunc.IntTryParse(oUser.Local_GetValue(e_User.Id));
                
                string pUrl = c_Config.PurchaseUrl;
                pUrl = pUrl + "?Type=" + Type.ToString() + "&Lang=" + this.oLanguageId.ToString() + "&User=" + pUserId.ToString() + "&Id=" + Id.ToString() + "&Token=" + pToken;

                return pUrl;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
