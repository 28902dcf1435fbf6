/*
 * Runs an emergency screen that pairs a map of nearby services with an SOS sender. The constructor
 * queues map setup on the main thread, shows a countdown popup, and, if the popup answers true,
 * starts a loop that creates a panic alert and posts the last known location every ten seconds.
 * Slider buttons call Map_Load, which either shows police map items or places an ambulance or
 * medical-assistance call, then sets the button states. Current_Type is shared state: Map_Load and
 * Map_Initialize write it, and camera-idle refreshes and Call_Tapped read it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using PellaTor.Class;
using PellaTor.Popup;
using PellaTor.IService;


namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Main_Panic : ContentPage
    {
        /// <summary>
        /// Source of the emergency phone numbers, read with Local_GetValue when a call is placed.
        /// </summary>
        c_SystemConfiguration oSystem_Configuration = new c_SystemConfiguration();

        c_Preference oPreference = new c_Preference();
        c_Function oFunction = new c_Function();
        c_Message oMessage = new c_Message();

        /// <summary>
        /// Map_Reload replaces this instance on the main thread, and every later map call uses
        /// whichever instance is current at that moment.
        /// </summary>
        c_Map oMap = new c_Map();

        c_Panic oPanic = new c_Panic();
        c_User oUser = new c_User();

        CancellationTokenSource Token_Slider = new CancellationTokenSource();
        /// <summary>
        /// Map_Load and Map_CameraIdled pass this same source by ref to MethodLockedSync, so map
        /// loads and camera-idle refreshes go through one shared token.
        /// </summary>
        CancellationTokenSource Token_Map = new CancellationTokenSource();

        /// <summary>
        /// Map_Initialize starts it at POLICE_STATION, and Map_Load changes it per tapped category.
        /// Map_CameraIdled uses it to pick which items to redraw, and Call_Tapped uses it to pick
        /// which number to dial.
        /// </summary>
        e_MapItem Current_Type;
        Pin Current_Pin;

        double Slider_MinTranslation;
        double Slider_MaxTranslation;

        /// <summary>
        /// Set to true only after the popup confirms, and it is one of the two conditions that keep
        /// the SOS loop running.
        /// </summary>
        bool pSend_SOS;
        #region Configuration

        public v_Main_Panic()
        {
            // Must run first so that ctl_Map and the slider controls exist before the setup calls
            // use them. The three calls after it are async void, so the constructor returns
            // without waiting for any of them.
            InitializeComponent();
            Configuration();
            SOS_Counter();            
            Map_Reload();
        }
        private async void Configuration()
        {
            try
            {
                // Queues Map_Initialize on the main thread. The catch only covers the queuing
                // itself; errors inside Map_Initialize are not caught here.
                Device.BeginInvokeOnMainThread(Map_Initialize);
            }
            catch (Exception) { }
        }
        private async Task Map_Configuration()
        {
            await oMap.ConfigureMap(ctl_Map, true);
        }
        /// <summary>
        /// Builds a fresh c_Map on the main thread and reloads its local data.
        /// </summary>
        private async void Map_Reload()
        {
            try
            {
                Device.BeginInvokeOnMainThread(async() => {
                    oMap = new c_Map();
                    await oMap.Local_ReLoad(default);
                });
            }
            catch (Exception) { }
        }
        private async void Map_Load(string Type)
        {
            try
            {
                // Disables every slider button at once. Each branch below then resets them all to
                // Normal and marks only the chosen button Active.
                Slider_Button_Status("Disabled");

                // The work is passed to MethodLockedSync with a 100 ms value, and the catch below
                // only sees errors raised before the main-thread lambda runs. Example: tapping
                // Police disables all buttons, sets Current_Type to POLICE_STATION, draws those
                // items, then leaves Police Active and the rest Normal.
                oFunction.MethodLockedSync(() => {
                    Device.BeginInvokeOnMainThread(async() => {
                        // Only "Police", "Ambulance" and "Medical_Assistance" are handled; any
                        // other Type only enables the slider buttons again.
                        if (Type == "Police")
                        {
                            ctl_Button_Action_Police.Status = "Loading";

                            Current_Type = e_MapItem.POLICE_STATION;
                            await oMap.Show_MapItemsAsync(ctl_Map, Current_Type, null);

                            Slider_Button_Status("Normal");
                            ctl_Button_Action_Police.Status = "Active";
                        }
                        else if(Type == "Ambulance")
                        {
                            ctl_Button_Action_Ambulance.Status = "Loading";

                            // Only Current_Type changes here and no items are drawn, so the next
                            // camera-idle refresh is what shows AMBULANCE items.
                            Current_Type = e_MapItem.AMBULANCE;
                            if (await oFunction.CheckPermission(e_Permission.CALL_PHONE))
                                oFunction.Call(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.Phone_Ambulance));
                            else
                            {
                                // When permission is missing, it is requested and the call is
                                // still attempted straight away.
                                oFunction.SetPermission(e_Permission.CALL_PHONE);
                                oFunction.Call(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.Phone_Ambulance));
                            }                            
                            Slider_Button_Status("Normal");
                            ctl_Button_Action_Ambulance.Status = "Active";
                        }
                        else if(Type == "Medical_Assistance")
                        {
                            ctl_Button_Action_Medical_Assistance.Status = "Loading";

                            Current_Type = e_MapItem.MEDICAL_ASSISTANCE;
                            if (await oFunction.CheckPermission(e_Permission.CALL_PHONE))
                                oFunction.Call(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.Phone_Medical_Assistance));
                            else
                            {
                                oFunction.SetPermission(e_Permission.CALL_PHONE);
                                oFunction.Call(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.Phone_Medical_Assistance));
                            }
                            Slider_Button_Status("Normal");
                            ctl_Button_Action_Medical_Assistance.Status = "Active";
                        }
                        else
                        {
                            Slider_Button_Status("Normal");
                        }
                    });
                }, 100, ref Token_Map);
            }
            catch (Exception)
            {
                Slider_Button_Status("Normal");
            }
        }
        private async void Map_CameraIdled(object sender, CameraIdledEventArgs e)
        {
            try
            {
                // Uses 750 ms instead of Map_Load's 100 and shares Token_Map with it. The refresh
                // redraws items for the current category.
                oFunction.MethodLockedSync(() => {
                    Device.BeginInvokeOnMainThread(async() => { await oMap.Show_MapItemsAsync(ctl_Map, Current_Type, null); });
                }, 750, ref Token_Map);
            }
            catch (Exception) { }
        }
        #endregion Configuration

        #region SOS
        private async void SOS_Counter()
        {
            try
            {
                // The ten-second countdown popup. Only a true PopUp_Response starts sending; any
                // other answer leaves the page without SOS traffic.
                v_PopUp_Panic vPopUp_Panic = new v_PopUp_Panic(10);
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(vPopUp_Panic, true);
                if (await vPopUp_Panic.PopUp_Response)
                {
                    pSend_SOS = true;
                    // Awaited, so SOS_Counter stays suspended for as long as the send loop runs.
                    await SOS_Sender();
                }
            }
            catch (Exception) { }
        }
        private async Task SOS_Sender()
        {
            try
            {
                string pPhone_Number = "";
                int pId_User = oFunction.IntTryParse(oUser.Local_GetValue(e_User.Id));

                // First attempt to create the alert. A result of 0 counts as not created, and the
                // loop keeps retrying creation.
                int pId_Panic = await oPanic.NewPanicAlert(pPhone_Number, pId_User, default);

                // The loop ends once pSend_SOS is false or the page's navigation stack is empty.
                // Example: if the first create returns 0, round one retries it; once an id is
                // returned, later rounds only post locations.
                while (pSend_SOS && Navigation.NavigationStack.Count > 0)
                {
                    // A failed round is dropped, and the next one is tried after the delay.
                    try
                    {
                        if (oFunction.getInternetAccess())
                        {
                            if (pId_Panic == 0)
                            {
                                pId_Panic = await oPanic.NewPanicAlert(pPhone_Number, pId_User, default);
                                // Uses the last known fix rather than a fresh reading; a null result,
                                // or an alert still not created, skips this round and the loop tries
                                // again after the delay.
                                var location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();
                                if (location != null && pId_Panic != 0)
                                    await oPanic.NewPanicLocation(pId_Panic, location.Latitude, location.Longitude, DateTime.Now, default);
                            }
                            else
                            {
                                var location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();
                                if (location != null)
                                    await oPanic.NewPanicLocation(pId_Panic, location.Latitude, location.Longitude, DateTime.Now, default);
                            }
                        }
                        else
                        {
                            // Offline rounds post nothing. With storage permission the location is
                            // saved to a file; without it, only file access is requested.
                            if (await oFunction.CheckPermission(e_Permission.EXTERNAL_STORAGE))
                                await DependencyService.Get<IFunctionService>().SaveLocationFile();
                            else
                                DependencyService.Get<IFunctionService>().SetFileAccess();
                        }
                    }
                    catch (Exception) { }
                    // The ten-second pause also follows failed and offline rounds.
                    await Task.Delay(10000);
                }
            }
            catch (Exception) { }
        }

        private void Slider_Button_Status(string Status)
        {
            // Every child of ctl_Slider_Menu_Content must be a Button_Action, or the cast in this
            // foreach throws.
            foreach(PellaTor.Control.Button_Action oButton in ctl_Slider_Menu_Content.Children)
            {
                oButton.Status = Status;
            }
        }
        #endregion SOS

        #region Events   

        private async void Location_Tapped(object sender, EventArgs e)
        {
            try
            {
                // When GPS is off, a translated error box is shown instead of moving the camera.
                // Any exception is reported through Message_Error.
                if (await oFunction.GetGPSEnabled())
                {
                    var location = await oMap.GetLocation();
                    await oMap.MoveCamera(ctl_Map, new Position(location.Latitude, location.Longitude), 1.5, true);
                }
                else
                {
                    oMessage.Type = "Error";
                    oMessage.Icon = "Error";
                    oMessage.Title = oFunction.GetTranslation("Msg_System_GPS_Error_Title");
                    oMessage.Message = oFunction.GetTranslation("Msg_System_GPS_Error_Message");
                    oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_GPS_Error_Button_Accept");
                    await oMessage.Message_Box();
                }
            }
            catch (Exception ex) { await oMessage.Message_Error(ex); }
        }
        private async void Call_Tapped(object sender, EventArgs e)
        {
            if (await oFunction.CheckPermission(e_Permission.CALL_PHONE))
            {
                // Only POLICE_STATION and HOSPITAL dial a number. Other categories, or a missing
                // call permission, do nothing.
                switch (Current_Type)
                {
                    case e_MapItem.POLICE_STATION:
                        oFunction.Call(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.Phone_Police));
                        break;
                    case e_MapItem.HOSPITAL:
                        oFunction.Call(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.Phone_Medical));
                        break;
                }
            }
        }
        private async void Police_Tapped(object sender, EventArgs e)
        {
            Map_Load("Police");
        }
        /// <summary>
        /// Hospital, Fireman and Lawyer match no branch in Map_Load, so these taps only disable the
        /// buttons and then return them to Normal.
        /// </summary>
        private async void Hospital_Tapped(object sender, EventArgs e)
        {
            Map_Load("Hospital");
        }
        private async void Fireman_Tapped(object sender, EventArgs e)
        {
            Map_Load("Fireman");
        }
        private async void Lawyer_Tapped(object sender, EventArgs e)
        {
            Map_Load("Lawyer");
        }
        private async void Ambulance_Tapped(object sender, EventArgs e)
        {
            Map_Load("Ambulance");
        }
        private async void Medical_Assistance_Tapped(object sender, EventArgs e)
        {
            Map_Load("Medical_Assistance");
        }
        private async void Map_Initialize()
        {
            // Set before the map is configured, so any camera-idle refresh during setup draws
            // police items.
            Current_Type = e_MapItem.POLICE_STATION;
            await Map_Configuration();
            var location = await oMap.GetLocation();
            // Centres a 2 km radius region on the current location without animation, then loads
            // police items with the Police button marked Active.
            ctl_Map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(location.Latitude, location.Longitude), Distance.FromKilometers(2.0)), false);
            Map_Load("Police");
        }
        #endregion Events        
    }
}
