/*
 * Shows one route on a satellite map, with its highlights as pins and its path as a polyline, plus
 * a summary panel that slides in when a pin is selected. Highlights and path are read from the
 * local store first, and the API is asked only when both lists come back empty. The constructor
 * stores the route id in Configuration and then runs Route_List, which draws the map and moves the
 * camera to fit the route. Pins are matched back to highlights by their exact coordinates, both to
 * fill the summary panel and to open the 360 gallery.
 */
using PellaTor.Class;
using PellaTor.View;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Site_Route : ContentPage
    {
        #region Variable
        c_Function oFunction = new c_Function();
        c_Message oMessage = new c_Message();
        c_Map oMap = new c_Map();
        c_Route oRoute = new c_Route();
        c_Highlight oHighlight = new c_Highlight();
        c_Path oPath = new c_Path();
        /// <summary>
        /// Set in Configuration before its first await, so Route_List, called right after, already
        /// sees it.
        /// </summary>
        int pId_Route;
        #endregion
        #region Constructor
        public v_Site_Route(int Id_Route)
        {
            InitializeComponent();
            // Neither async void call is awaited, so the map setup may still be pending when
            // Route_List begins loading data.
            Configuration(Id_Route);
            Route_List();
        }
        #endregion
        #region Function
        async void Configuration(int Id_Route)
        {
            pId_Route = Id_Route;
            //MAP
            await oMap.ConfigureMap(ctl_Map, true);
            ctl_Map.MapType = MapType.Satellite;
        }
        async void Route_List()
        {
            try
            {
                //HIGHLIGHT - GET HIGHLIGHT FROM LOCAL DB
                oHighlight.Id_Route = pId_Route;
                // This list is kept on oRoute because Route_Info and View_Tapped later look up the
                // selected pin's highlight in it.
                oRoute.Highlight = oHighlight.Local_List();
                //PATH - GET PATH FROM LOCAL DB
                oPath.Id_Route = pId_Route;
                oRoute.Path = oPath.Local_List();
                //VALIDATION LIST
                if (oRoute.Highlight.Count == 0 && oRoute.Path.Count == 0)
                {
                    //ROUTE - GET ROUTE DATA FROM API
                    c_Route _Route = new c_Route();
                    // A separate c_Route receives the API data. If the call fails, oRoute keeps
                    // its empty local lists, nothing is drawn, and the camera step below still
                    // runs.
                    _Route.Id = pId_Route;
                    await _Route.Api_Trail();
                    //VALIDATION LIST
                    if (_Route.Api_Result.success)
                    {
                        //HIGHLIGHT - GET HIGHLIGHT FROM API RESULT
                        oRoute.Highlight = _Route.Highlight;
                        //LOAD MAP
                        await oMap.LoadHL(ctl_Map, oRoute.Highlight);
                        //PATH - GET PATH FROM API RESULT
                        oRoute.Path = _Route.Path;
                        // The path is taken from the API only when both local lists were empty. If
                        // only one of them had data, the else branch draws the local lists as they
                        // are.
                        await oMap.LoadPolyline(ctl_Map, oRoute.Path);
                    }
                }
                else
                {
                    //LOAD MAP
                    await oMap.LoadHL(ctl_Map, this.oRoute.Highlight);
                    await oMap.LoadPolyline(ctl_Map, this.oRoute.Path);
                }
                //MAP - CAMERA POSITION
                await oMap.MoveCamera(ctl_Map, oMap.getFixedPositionMap(oRoute.Path, oRoute.Highlight), true);
            }
            catch (System.Exception ex) { await oMessage.Message_Error(ex); }
        }
        /// <summary>
        /// Fills the summary panel for a pin by finding the highlight whose LAT and LON equal the
        /// pin position exactly. If none matches, First throws and the catch leaves the panel
        /// unchanged. Order is the pin's index in ctl_Map.Pins plus one, so the third pin shows
        /// "3".
        /// </summary>
        void Route_Info(Pin SelectedPin)
        {
            try
            {
                //DATA - PIN SELECTED DATA
                c_Highlight Data = oRoute.Highlight.First(m => m.LAT == SelectedPin.Position.Latitude && m.LON == SelectedPin.Position.Longitude);
                //FRAME - DATA
                ctl_Summary_Route.Title = Data.Title;
                ctl_Summary_Route.Description = Data.Description;
                //FRAME - BASE
                ctl_Summary_Route.Order = (ctl_Map.Pins.IndexOf(SelectedPin) + 1).ToString();
            }
            catch (System.Exception) { }
        }
        /// <summary>
        /// Only hides the panel. Refilling it is left to Map_MapSelectedPinChanged.
        /// </summary>
        async void Map_PinClicked(object sender, PinClickedEventArgs e)
        {
            try
            {
                await Slider_Animation("Hide");
            }
            catch (System.Exception) { }
        }
        async void Map_MapClicked(object sender, MapClickedEventArgs e)
        {
            try
            {
                await Slider_Animation("Hide");
            }
            catch (System.Exception) { }
        }
        /// <summary>
        /// The panel is hidden first so that it slides out before its text is replaced and it
        /// slides back in.
        /// </summary>
        async void Map_MapSelectedPinChanged(object sender, SelectedPinChangedEventArgs e)
        {
            try
            {
                await Slider_Animation("Hide");
                // A cleared selection (a tap on the empty map) leaves the summary hidden.
                if (e.SelectedPin == null)
                    return;
                Route_Info(e.SelectedPin);
                await Slider_Animation("Show");
            }
            catch (System.Exception) { }
        }
        /// <summary>
        /// Slides ctl_Summary_Route vertically over 300 ms, to offset 50 for "Show" and to offset
        /// 450 for "Hide". Any other string does nothing.
        /// </summary>
        async Task Slider_Animation(string Action)
        {
            try
            {
                //SLIDER - SHOW
                if (Action == "Show")
                    await ctl_Summary_Route.TranslateTo(0, 50, 300, Easing.CubicInOut);
                //SLIDER - HIDE
                else if (Action == "Hide")
                    await ctl_Summary_Route.TranslateTo(0, 450, 300, Easing.CubicInOut);
            }
            catch (System.Exception) { }
        }
        #endregion
        #region Event
        async void Location_Tapped(object sender, EventArgs e)
        {
            try
            {
                // With GPS off, an error box is shown instead of moving the camera.
                if (await oFunction.GetGPSEnabled())
                {
                    var Local_Position = await oMap.GetLocation();
                    await oMap.MoveCamera(ctl_Map, new Xamarin.Forms.GoogleMaps.Position(Local_Position.Latitude, Local_Position.Longitude), 1.5, true);
                }
                else
                {
                    //ERROR MESSAGE - GPS DISABLED
                    oMessage.Type = "Error";
                    oMessage.Icon = "Error";
                    oMessage.Title = oFunction.GetTranslation("Msg_System_GPS_Error_Title");
                    oMessage.Message = oFunction.GetTranslation("Msg_System_GPS_Error_Message");
                    oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_GPS_Error_Button_Accept");
                    // The Type, Icon, Title, Message and button text must all be set on oMessage
                    // before Message_Box is called.
                    await oMessage.Message_Box();
                }
            }
            catch (System.Exception) { }
        }
        /// <summary>
        /// Uses the map's current SelectedPin. If no pin is selected or no highlight matches, the
        /// exception is swallowed and no page opens.
        /// </summary>
        async void View_Tapped(object sender, EventArgs e)
        {
            try
            {
                //DATA - PIN SELECTED DATA
                c_Highlight Data = oRoute.Highlight.First(m => m.LAT == ctl_Map.SelectedPin.Position.Latitude && m.LON == ctl_Map.SelectedPin.Position.Longitude);
                //GALLERY PAGE
                await Navigation.PushAsync(new v_Gallery_360(2, (Data.Id).ToString()));
            }
            catch (Exception) { }
        }
        #endregion
    }
}
