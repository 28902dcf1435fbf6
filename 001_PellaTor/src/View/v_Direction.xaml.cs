/*
 * Shows a route from the device's current location to a target pin, for either walking or driving.
 * The constructor stores the pin and starts Configuration, which sets up the map, adds the pin and
 * selects walking mode. Selecting a mode stores the route mode string and the line color, then
 * calls Direction_Load. Direction_Load asks c_Map for directions, takes the first leg of the first
 * route, fills the distance panel, draws the polyline and rebuilds the step list, or shows an
 * error box when no route or leg comes back. The walk and drive buttons reload through the same
 * mode path, and tap handlers move the slider panel up or down.
 */
using PellaTor.Class;
using PellaTor.Control;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Direction : ContentPage
    {
        /// <summary>
        /// Destination pin, set once in Configuration and used as the route end on every
        /// Direction_Load.
        /// </summary>
        private Pin pDirection_Target { get; set; }

        /// <summary>
        /// Sent with the directions request and also used as the distance panel icon; it is
        /// "walking" or "driving" after a known mode is selected, and keeps its previous value for
        /// any other mode name.
        /// </summary>
        private string pDirection_Mode { get; set; }

        private Color pDirection_Color { get; set; }

        /// <summary>
        /// Steps of the first leg from the last successful load; both the polyline and the numbered
        /// list are built from it.
        /// </summary>
        private List<Step> pDirection_Step { get; set; }

        private c_Function oFunction = new c_Function();

        private c_Message oMessage = new c_Message();

        private c_Map oMap = new c_Map();

        public v_Direction(Pin Target)
        {
            InitializeComponent();

            Configuration(Target);
        }

        /// <summary>
        /// Being async void lets the constructor start it without waiting, so the page is created
        /// before the map is configured and the route is loaded; exceptions thrown here end the
        /// setup without any message.
        /// </summary>
        private async void Configuration(Pin Target)
        {
            try
            {
                pDirection_Target = Target;

                // The map is configured before the pin is added and before any route is drawn on
                // it.
                await oMap.ConfigureMap(ctl_Map, true);

                ctl_Map.Pins.Add(pDirection_Target);

                // Selecting walking calls Direction_Load itself, so the first route appears in
                // walking mode.
                await Direction_Change_Mode("Walk");

                await Direction_Load();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Fetches directions from the current location to the target in pDirection_Mode. When
        /// routes or legs come back empty, the translated error box is shown and the map and list
        /// keep their previous content. Scrolling to the top and centering the camera on the origin
        /// run in both cases, and any exception goes to Message_Error.
        /// </summary>
        private async Task Direction_Load()
        {
            try
            {
                Location oLocation = await oMap.GetLocation();

                RootObject oRoot = await oMap.Directions_Root(new Position(oLocation.Latitude, oLocation.Longitude), pDirection_Target.Position, pDirection_Mode);

                if (oRoot.routes.Count > 0)
                {
                    if (oRoot.routes[0].legs.Count > 0)
                    {
                        pDirection_Step = oRoot.routes[0].legs[0].steps;

                        // Old polylines are cleared so that switching mode replaces the drawn
                        // route instead of adding a second one.
                        ctl_Map.Polylines.Clear();

                        // Set the distance and time
                        ctl_Content_Distance.Distance = oRoot.routes[0].legs[0].distance.text;

                        ctl_Content_Distance.Duration = oRoot.routes[0].legs[0].duration.text;

                        ctl_Content_Distance.Icon = pDirection_Mode;

                        // Draw the polyline on the map
                        await oMap.Directions_AddPolyline(ctl_Map, pDirection_Step, pDirection_Color);

                        ctl_List.Children.Clear();

                        // Each step becomes one Item_Direction, numbered from 1, so a leg with 3
                        // steps gives the items "1", "2" and "3"; html_instructions is passed on
                        // unchanged.
                        for (int i = 0; i < pDirection_Step.Count(); i++)
                        {
                            Item_Direction oItem_Direction = new Item_Direction();
                            oItem_Direction.Order = (i + 1).ToString();
                            oItem_Direction.Duration = pDirection_Step[i].duration.text;
                            oItem_Direction.Distance = pDirection_Step[i].distance.text;
                            oItem_Direction.Instruction = pDirection_Step[i].html_instructions;

                            ctl_List.Children.Add(oItem_Direction);
                        }


                        // The slider goes to its hidden position after each successful load.
                        await Slider_Animation("Hide");
                    }
                    else
                    {
                        // Error output
                        oMessage.Type = "Error";
                        oMessage.Icon = "Error";
                        oMessage.Title = oFunction.GetTranslation("Msg_System_Direction_Error_Title");
                        oMessage.Message = oFunction.GetTranslation("Msg_System_Direction_Error_Message");
                        oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_Direction_Error_Button_Accept");

                        await oMessage.Message_Box();
                    }
                }
                else
                {
                    // Error output
                    oMessage.Type = "Error";
                    oMessage.Icon = "Error";
                    oMessage.Title = oFunction.GetTranslation("Msg_System_Direction_Error_Title");
                    oMessage.Message = oFunction.GetTranslation("Msg_System_Direction_Error_Message");
                    oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_Direction_Error_Button_Accept");

                    await oMessage.Message_Box();
                }

                // Scroll back to the top
                await ctl_Scroll.ScrollToAsync(0, 0, true);

                // Focus the camera on the origin
                await oMap.MoveCamera(ctl_Map, new Position(oLocation.Latitude, oLocation.Longitude), 1, true);
            }
            catch (Exception ex)
            {
                await oMessage.Message_Error(ex);
            }
        }

        /// <summary>
        /// Both buttons stay disabled while the reload is awaited, so a tap during loading cannot
        /// start a second mode change.
        /// </summary>
        private async Task Direction_Change_Mode(string Mode)
        {
            // Lock the buttons
            btn_Walk.IsEnabled = false;
            btn_Drive.IsEnabled = false;

            // Any mode name other than "Walk" or "Drive" changes nothing here but still reloads
            // with the previous mode and color.
            if (Mode == "Walk")
            {
                pDirection_Mode = "walking";
                pDirection_Color = Color.FromHex("#34c759");

                btn_Walk.Type = "WalkOn";
                btn_Drive.Type = "DriveOff";
            }
            else if (Mode == "Drive")
            {
                pDirection_Mode = "driving";
                pDirection_Color = Color.FromHex("#ff9500");

                btn_Walk.Type = "WalkOff";
                btn_Drive.Type = "DriveOn";
            }

            await Direction_Load();

            // Unlock the buttons again
            btn_Walk.IsEnabled = true;
            btn_Drive.IsEnabled = true;
        }

        /// <summary>
        /// Moves ctl_Slider vertically over 300 ms: "Show" goes to Y offset 50 and "Hide" to 280,
        /// and any other action does nothing.
        /// </summary>
        private async Task Slider_Animation(string Action)
        {
            try
            {
                if (Action == "Show")
                {
                    await ctl_Slider.TranslateTo(0, 50, 300, Easing.CubicInOut);
                }
                else if (Action == "Hide")
                {
                    await ctl_Slider.TranslateTo(0, 280, 300, Easing.CubicInOut);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Tapping the map hides the slider.
        /// </summary>
        private async void Map_MapClicked(object sender, MapClickedEventArgs e)
        {
            await Slider_Animation("Hide");
        }

        private async void Location_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The camera moves only when GPS is reported as enabled; otherwise the tap does
                // nothing.
                if (await oFunction.GetGPSEnabled() == true)
                {
                    Location oLocation = await oMap.GetLocation();

                    // Kamera auf den Usprung fokusieren
                    await oMap.MoveCamera(ctl_Map, new Position(oLocation.Latitude, oLocation.Longitude), 0.1, true);
                }
            }
            catch (Exception)
            {

            }
        }

        private async void Walk_Tapped(object sender, EventArgs e)
        {
            await Direction_Change_Mode("Walk");
        }

        private async void Drive_Tapped(object sender, EventArgs e)
        {
            await Direction_Change_Mode("Drive");
        }

        private async void Slider_Tapped(object sender, EventArgs e)
        {
            await Slider_Animation("Show");
        }
    }
}
