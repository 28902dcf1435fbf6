using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;

using PellaTor.Control;
using PellaTor.Class;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_App_Main_Map : ContentPage
    {
        c_SystemConfiguration oSystem_Configuration = new c_SystemConfiguration();
        c_Preference oPreference = new c_Preference();
        c_Function oFunction = new c_Function();
        c_Message oMessage = new c_Message();
        c_Map oMap = new c_Map();

        e_MapItem Current_Type;
        Pin Current_Pin;

        double Slider_MinTranslation;
        double Slider_MaxTranslation;
        double Slider_StartTranslation;

        CancellationTokenSource Token_Slider = new CancellationTokenSource();
        CancellationTokenSource Token_Map = new CancellationTokenSource();

        public v_App_Main_Map()
        {
            InitializeComponent();

            Configuration();                // Configura el mapa y el menu de navegación

            Map_Reload();
        }

        async void Configuration() 
        {
            try 
            {
                // Inicia la configuracion en un Hilo del Sistema
                Device.BeginInvokeOnMainThread(async () => 
                {
                    // Sites are set as the default before Radar_Configuration reads Current_Type.
                    // Map_Load("Atractive") below then switches the map and the radar to
                    // attractions.
                    Current_Type = e_MapItem.SITE;          // Visualiza los Sitios por defecto

                    // The floating buttons are pushed down by the status bar height plus 10, so
                    // they sit below it.
                    Spacer_Left.HeightRequest = App.StatusBarHeight + 10;
                    Spacer_Center.HeightRequest = App.StatusBarHeight + 10;
                    Spacer_Right.HeightRequest = App.StatusBarHeight + 10;

                    await Map_Configuration();
                    await Slider_Summary_Animation("Hide");

                    btn_State.Title = oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.StartPoint_Title);

                    // Posicion Inicial del Slider de Navegación ( Atracciones, Sitios, Comercios )
                    double Height = 310;
                    double Preview = 140;

                    // 310 - 140 = 170, so the menu starts collapsed with 140 units visible. That
                    // value becomes the lower bound of the drag, and 40 is the open bound.
                    double Position = Height - Preview;
                    Slider_Menu.TranslationY = Position;
                    Slider_MaxTranslation = 40;
                    Slider_MinTranslation = Position;

                    await Radar_Configuration();                                        // Configura el Radar de Eventos

                    // Obtener el StartPoint del Usuario
                    double Start_LAT = Convert.ToDouble(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.StartPoint_LAT));
                    double Start_LON = Convert.ToDouble(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.StartPoint_LON));
                    double Start_Radius = Convert.ToDouble(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.StartPoint_Radius));

                    Map_Load("Atractive");

                    Tutorial_Load();
                });
            }
            catch (Exception) { } 
        }

        async Task Map_Configuration() 
        {
            await oMap.ConfigureMap(ctl_Map, true);
        }

        async void Map_Reload() 
        {
            try 
            {
                Device.BeginInvokeOnMainThread(async () =>  
                { 
                    // A new c_Map replaces the current one before its local data is reloaded.
                    oMap = new c_Map(); 
                    await oMap.Local_ReLoad();
                });                
            }
            catch (Exception) { }
        }

        async void Map_Load(string Type) 
        {
            try 
            {
                // Every category button is disabled until the pins and camera for the chosen type
                // are in place, so a second tap cannot start another load mid-way. Each case sets
                // them back to Normal and then marks its own button Active.
                Slider_Button_Status("Disabled");  // Aplica el Estado Desactivado a todos los Botones del Menu Flotante

                // Obtener el StartPoint del Usuario
                double Start_LAT = Convert.ToDouble(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.StartPoint_LAT));
                double Start_LON = Convert.ToDouble(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.StartPoint_LON));

                Xamarin.Forms.GoogleMaps.Position Position = new Xamarin.Forms.GoogleMaps.Position(Start_LAT, Start_LON);

                // Carga el Tipo de Elemento del Mapa
                oFunction.MethodLockedSync(() => 
                {
                    Device.BeginInvokeOnMainThread(async () => 
                    {
                        switch (Type)
                        {
                            case "Site":
                                btn_Site.Status = "Loading";
                                Current_Type = e_MapItem.SITE;
                                // The radar is told the new type so that its audio follows the
                                // category shown on the map.
                                App.oRadar.MapType = Current_Type;

                                await oMap.Show_MapItemsAsync(ctl_Map, Current_Type);              // Lee los pines en el mapa para Desplegarlos
                                // The last MoveCamera argument differs by category: 60 for sites,
                                // 0.5 for attractions, and 1 for the rest.
                                await oMap.MoveCamera(ctl_Map, Position, 60);                      // Coloca la Camara en el Centro del Munipio

                                Slider_Button_Status("Normal");  // Aplica el Estado Normal a todos los Botones del Menu Flotante
                                btn_Site.Status = "Active";
                                break;

                            case "Atractive":
                                btn_Atractive.Status = "Loading";
                                Current_Type = e_MapItem.ATTRACTION;
                                App.oRadar.MapType = Current_Type;

                                await oMap.Show_MapItemsAsync(ctl_Map, Current_Type);              // Lee los pines en el mapa para Desplegarlos
                                await oMap.MoveCamera(ctl_Map, Position, 0.5);                     // Coloca la Camara en el Centro del Munipio

                                Slider_Button_Status("Normal");  // Aplica el Estado Normal a todos los Botones del Menu Flotante
                                btn_Atractive.Status = "Active";
                                break;      

                            case "Atm":
                                btn_Atm.Status = "Loading";
                                Current_Type = e_MapItem.ATM;
                                App.oRadar.MapType = Current_Type;

                                await oMap.Show_MapItemsAsync(ctl_Map, Current_Type);              // Lee los pines en el mapa para Desplegarlos
                                await oMap.MoveCamera(ctl_Map, Position, 1);                       // Coloca la Camara en el Centro del Munipio

                                Slider_Button_Status("Normal");  // Aplica el Estado Normal a todos los Botones del Menu Flotante
                                btn_Atm.Status = "Active";
                                break;                      

                            case "Bathroom":
                                btn_Bathroom.Status = "Loading";
                                Current_Type = e_MapItem.BATHROOM;
                                App.oRadar.MapType = Current_Type;

                                await oMap.Show_MapItemsAsync(ctl_Map, Current_Type);              // Lee los pines en el mapa para Desplegarlos
                                await oMap.MoveCamera(ctl_Map, Position, 1);                       // Coloca la Camara en el Centro del Munipio

                                Slider_Button_Status("Normal");  // Aplica el Estado Normal a todos los Botones del Menu Flotante
                                btn_Bathroom.Status = "Active";
                                break;     

                            case "Restaurant":
                                btn_Restaurant.Status = "Loading";
                                Current_Type = e_MapItem.RESTAURANT;
                                App.oRadar.MapType = Current_Type;

                                await oMap.Show_MapItemsAsync(ctl_Map, Current_Type);              // Lee los pines en el mapa para Desplegarlos
                                await oMap.MoveCamera(ctl_Map, Position, 1);                       // Coloca la Camara en el Centro del Munipio

                                Slider_Button_Status("Normal");  // Aplica el Estado Normal a todos los Botones del Menu Flotante
                                btn_Restaurant.Status = "Active";
                                break;             

                            case "Hotel":
                                btn_Hotel.Status = "Loading";
                                Current_Type = e_MapItem.HOTEL;
                                App.oRadar.MapType = Current_Type;

                                await oMap.Show_MapItemsAsync(ctl_Map, Current_Type);              // Lee los pines en el mapa para Desplegarlos
                                await oMap.MoveCamera(ctl_Map, Position, 1);                       // Coloca la Camara en el Centro del Munipio

                                Slider_Button_Status("Normal");  // Aplica el Estado Normal a todos los Botones del Menu Flotante
                                btn_Hotel.Status = "Active";
                                break;             

                            case "BarDisco":
                                btn_BarDisco.Status = "Loading";
                                Current_Type = e_MapItem.BAR_DISCO;
                                App.oRadar.MapType = Current_Type;

                                await oMap.Show_MapItemsAsync(ctl_Map, Current_Type);              // Lee los pines en el mapa para Desplegarlos
                                await oMap.MoveCamera(ctl_Map, Position, 1);                       // Coloca la Camara en el Centro del Munipio

                                Slider_Button_Status("Normal");  // Aplica el Estado Normal a todos los Botones del Menu Flotante
                                btn_BarDisco.Status = "Active";
                                break;               



                        }                        
                    });
                }, 100, ref Token_Map);
            }
            catch (Exception) { Slider_Button_Status("Normal"); }
        }

        async void Map_CameraIdled(object sender, CameraIdledEventArgs e)
        {
            try
            {
                // Each time the camera stops, the pins for the current type are reloaded, with 750
                // passed to MethodLockedSync on the shared Token_Map.
                oFunction.MethodLockedSync(() => 
                {
                    Device.BeginInvokeOnMainThread(async () => 
                    {
                        await oMap.Show_MapItemsAsync(ctl_Map, Current_Type);
                    });            

                }, 750, ref Token_Map);
            }
            catch (Exception) { }
        }       

        async void Map_PinClicked(object sender, PinClickedEventArgs e)
        {
            try
            {
                // Ejecuta el Cambio en el hilo principal
                _ = Device.InvokeOnMainThreadAsync(async() => 
                {
                    // When a pin was already selected, the card is shown again before the pin and
                    // its data are swapped.
                    if (Current_Pin != null) { await Slider_Summary_Animation("Show"); }

                    Current_Pin = e.Pin;                                                    // Define el Pin Actual
                    // Slider_MaxTranslation + 100 = 140 is past the middle (105), so the snap
                    // logic collapses the menu to 170 and leaves room for the summary card.
                    await Menu_Slider_Animation(Slider_MaxTranslation + 100);
                    Slider_Summary_Set(Current_Pin);                                        // Define los datos del Pin Actual
                    await Slider_Summary_Animation("Show");                                 // Visualiza el Resumen del Pin Actual
                });
            }
            catch (Exception) { }
        }

        async void Map_MapClicked(object sender, MapClickedEventArgs e)
        {
            try 
            {
                Device.InvokeOnMainThreadAsync(async () => 
                {
                    // Clearing the pin makes Slider_Summary_Tapped do nothing until another pin is
                    // tapped.
                    Current_Pin = null;
                    await Slider_Summary_Animation("Hide");      // Oculta el resumen del sitio actual
                    await Menu_Slider_Animation(Slider_MinTranslation);
                });
            }
            catch (Exception) { }
        }

        async Task Radar_Configuration() 
        {
            oPreference.Id = (int)e_Preference.AUDIOGUIDE_STATUS;
            oPreference.Local_Index();

            // Preference 2 holds the radar state as the exact string "true" or "false", which
            // Radar_Tapped writes. Any other value leaves the radar off.
            if (oPreference.Value == "true")
            {
                App.oRadar.Radius = 0.02;
                App.oRadar.MapType = Current_Type;
                App.oRadar.AudioMapRadar();

                btn_Radar.Type = "RadarOn";
            }
            else { btn_Radar.Type = "RadarOff"; }
        }

        async void Tutorial_Load() 
        {
            try
            {
                oPreference.Id = (int)e_Preference.TUTORIAL_STATUS;
                oPreference.Local_Index();
                // Preference 3 is parsed with Convert.ToBoolean, so the tutorial opens only when
                // the stored value reads as true.
                if (Convert.ToBoolean(oPreference.Value))
                {
                    await this.Navigation.PushAsync(new v_Main_Tutorial());
                }
            }
            catch (Exception) { }      
        }

        void Slider_Button_Status(string Status) 
        {
            // Every child of both rows is cast to Button_Action, so these rows must hold only
            // Button_Action controls.
            foreach (Button_Action oButton in ctl_Slider_Menu_Content_1.Children) { oButton.Status = Status; }
            foreach (Button_Action oButton in ctl_Slider_Menu_Content_2.Children) { oButton.Status = Status; }
        }

        #region MENU
        #region EVENT

        async void Menu_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Oculta el Botton mientras Muestra el Menu Lateral
                var MainPage = Application.Current.MainPage as NavigationPage;
                if (MainPage != null)
                {
                  // Opening the master-detail page's menu requires the current page of the root
                  // NavigationPage to be a MasterDetailPage.
                  var MasterDetailPage = MainPage.CurrentPage as MasterDetailPage;
                  MasterDetailPage.IsPresented = true;
                }
            }
            catch(Exception) { }
        }

        async void Panic_Tapped(object sender, EventArgs e) 
        {
            await this.Navigation.PushAsync(new v_Main_Panic());
        }

        async void More_Tapped(object sender, EventArgs e)
        {
            // Only attractions, sites, hotels, restaurants and bars have a list page. Other types
            // do nothing.
            switch (Current_Type)
            {
                case e_MapItem.ATTRACTION:
                    await this.Navigation.PushAsync(new v_Site_List(e_MapItem.ATTRACTION));
                    break;

                case e_MapItem.SITE:
                    await this.Navigation.PushAsync(new v_Site_List(e_MapItem.SITE));
                    break;

                case e_MapItem.HOTEL:
                    await this.Navigation.PushAsync(new v_Commerce_List(e_MapItem.HOTEL));
                    break;

                case e_MapItem.RESTAURANT:
                    await this.Navigation.PushAsync(new v_Commerce_List(e_MapItem.RESTAURANT));
                    break;

                case e_MapItem.BAR_DISCO:
                    await this.Navigation.PushAsync(new v_Commerce_List(e_MapItem.BAR_DISCO));
                    break;
                    
            }
        }

        async void Radar_Tapped(object sender, EventArgs e)
        {
            try 
            {
                // The radar button stays disabled while the state is saved and the radar is
                // started or stopped, so repeated taps cannot toggle it twice.
                btn_Radar.IsEnabled = false;

                // The toggle is based on whether the radar is actually running, not on the
                // button's icon.
                if (App.oRadar.Running)
                {
                    // Aplica el nuevo Estado
                    oPreference.Id = (int)e_Preference.AUDIOGUIDE_STATUS;
                    oPreference.Value = "false";
                    oPreference.Local_Insert();

                    await App.oRadar.FullStop();
                    btn_Radar.Type = "RadarOff";
                }
                else
                {
                    // Aplica el nuevo Estado
                    oPreference.Id = (int)e_Preference.AUDIOGUIDE_STATUS;
                    oPreference.Value = "true";
                    oPreference.Local_Insert();

                    App.oRadar.MapType = Current_Type;
                    App.oRadar.AudioMapRadar();
                    btn_Radar.Type = "RadarOn";
                }

                btn_Radar.IsEnabled = true;
            }
            catch (Exception) { }
        }

        async void Location_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The location is read only when GPS is on. Otherwise a translated error message
                // is shown instead.
                if (await oFunction.GetGPSEnabled())
                {
                    Location location = await oMap.GetLocation();
                    Xamarin.Forms.GoogleMaps.Position Position = new Xamarin.Forms.GoogleMaps.Position(location.Latitude, location.Longitude);

                    // 0.1 is passed as the camera value for the user's own position, the smallest
                    // used on this screen.
                    await oMap.MoveCamera(ctl_Map, Position, 0.1);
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
            catch (Exception ex)
            {
                await oMessage.Message_Error(ex);
            }
        }

        async void DorvaRix_Tapped(object sender, EventArgs e)
        {
            try
            {
              await this.Navigation.PushAsync(new v_Site(250));
            }
            catch (Exception ex)
            {
                await oMessage.Message_Error(ex);
            }

        }
        #endregion

        #region BUTTON
        async void Atractive_Tapped(object sender, EventArgs e)
        {
            // Cambiar el Tipo de Elemento del Mapa
            Map_Load("Atractive");
        }

        async void Site_Tapped(object sender, EventArgs e)
        {
            // Cambiar el Tipo de Elemento del Mapa
            Map_Load("Site");
        }

        async void Atm_Tapped(object sender, EventArgs e)
        {
            // Cambiar el Tipo de Elemento del Mapa
            Map_Load("Atm");
        }

        async void Bathroom_Tapped(object sender, EventArgs e)
        {
            // Cambiar el Tipo de Elemento del Mapa
            Map_Load("Bathroom");
        }

        async void Hotel_Tapped(object sender, EventArgs e)
        {
            // Cambiar el Tipo de Elemento del Mapa
            Map_Load("Hotel");
        }

        async void Restaurant_Tapped(object sender, EventArgs e)
        {
            // Cambiar el Tipo de Elemento del Mapa
            Map_Load("Restaurant");
        }

        async void BarDisco_Tapped(object sender, EventArgs e)
        {
            // Cambiar el Tipo de Elemento del Mapa
            Map_Load("BarDisco");
        }

        async void Store_Tapped(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new v_Product_List());
        }

        async void Event_Tapped(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new v_Event_List());
        }
        #endregion
        #endregion

        #region SLIDER
        #region EVENT
        /// <summary>
        /// Handles drags both on the menu frame and on each category button, because every button
        /// forwards its pan to this method.
        /// </summary>
        void Menu_Slider_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            double OldPosition = Slider_Menu.TranslationY;
            double New_Y = OldPosition + e.TotalY;

            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    Slider_StartTranslation = OldPosition;
                    break;

                case GestureStatus.Running:
                    // TotalY is the drag since the gesture started, so it is added to the position
                    // the menu had then, not to where the last update left it.
                    New_Y = Slider_StartTranslation + e.TotalY;
                    // Drag updates use their own token, Token_Slider, so they never share a lock
                    // with map loads on Token_Map.
                    oFunction.MethodLockedSync(() => 
                    {
                        Device.BeginInvokeOnMainThread(async () =>  
                        {
                            // Clamps the drag between 40 (open) and 170 (collapsed). Math.Min
                            // keeps the menu from going below the preview position, and Math.Max
                            // keeps it from going above the open position.
                            Slider_Menu.TranslationY = Math.Max(Math.Min(Slider_MinTranslation, New_Y), Slider_MaxTranslation);  
                        });  

                    }, 5, ref Token_Slider);

                    break;

                case GestureStatus.Completed:

                    // On release the menu is not left where the finger stopped. It snaps to open
                    // or collapsed.
                    _ = Menu_Slider_Animation(New_Y);

                    break;
            }
        }
        #endregion

        #region METHOD
        /// <summary>
        /// Snaps the menu to whichever end is nearer. TranslationY grows downward, so
        /// Slider_MinTranslation (170) is the collapsed preview and Slider_MaxTranslation (40) is
        /// fully open. The middle is (170 + 40) / 2 = 105. A position up to 105, even one above 40,
        /// opens the menu, and any position below 105 collapses it.
        /// </summary>
        async Task Menu_Slider_Animation(double PositionY)
        {
            double Y_Min = Slider_MinTranslation;
            double Y_Max = Slider_MaxTranslation;

            double Middle_Position    = (Y_Min + Y_Max) / 2;           // Valores Medios del Drager
            double NewPosition        = 0;

            // Calcula la posicion mas Cercana del Drager
            if (PositionY <= Middle_Position) { NewPosition = Y_Max; }
            else if (PositionY >= Middle_Position && PositionY <= Y_Min) { NewPosition = Y_Min; }
            else { NewPosition = Y_Min; }

            // Animacion del Slider lateral Menu
            await Task.WhenAll(Slider_Menu.TranslateTo(0, NewPosition, 300, Easing.CubicInOut));
        }
        #endregion
        #endregion

        #region SUMMARY
        void Slider_Summary_Set(Pin oPin) 
        {
            try 
            {
                // The item is found by the current type and the pin's position. Current_Type must
                // therefore still be the type whose pins are on the map, or the lookup can return
                // the wrong item or none.
                var oMapItem = oMap.Local_GetMapItem(Current_Type, oPin.Position);             // Obtenemos la información de Pin del mapa

                ctl_Menu_Summary.URL_Image      = oMapItem.Img_Large;
                ctl_Menu_Summary.Title          = oMapItem.Title;
                ctl_Menu_Summary.Subtitle       = oMapItem.Category_Title;
                ctl_Menu_Summary.Score          = oMapItem.Score;
                ctl_Menu_Summary.Danger         = oMapItem.Danger;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Moves the summary card between its shown and hidden positions.
        /// </summary>
        async Task Slider_Summary_Animation(string Action)
        {
            try 
            {
                if (Action == "Show")
                {
                    // 90 is the visible position of the summary card and 290 is its hidden
                    // position. These are the only two Action values handled, and any other string
                    // leaves the card where it is.
                    await Task.WhenAll(Slider_Summary.TranslateTo(0, 90, 300, Easing.CubicInOut));
                }
                else if(Action == "Hide")
                {
                    await Task.WhenAll(Slider_Summary.TranslateTo(0, 290, 300, Easing.CubicInOut));
                }
            }
            catch (Exception) { }
        }

        async void Slider_Summary_Tapped(object sender, EventArgs e) 
        {
            try 
            {
                if (Current_Pin != null)
                {
                    c_MapItem oMapItem = oMap.Local_GetMapItem(Current_Type, Current_Pin.Position);             // Obtenemos la información de Pin del mapa

                    // Lock 0 opens the detail page. Any other value sends the user to the purchase
                    // page for the state stored in Id_State.
                    if (oMapItem.Lock == 0)
                    {
                        // Types without a case here, such as ATM, bathroom and bar, do nothing
                        // when the card is tapped.
                        switch (Current_Type)
                        {
                            case e_MapItem.ATTRACTION:

                                await this.Navigation.PushAsync(new v_Site(oMapItem.Id));      // Envia a la los datos de la Atracción

                                break;
                            case e_MapItem.SITE:                                               // Envia a la los datos del Sitio

                                await this.Navigation.PushAsync(new v_Site(oMapItem.Id));

                                break;
                            case e_MapItem.HOTEL:

                                await this.Navigation.PushAsync(new v_Commerce_Hotel(oMapItem.Id));

                                break;
                            case e_MapItem.RESTAURANT:

                                await this.Navigation.PushAsync(new v_Commerce_Restaurant(oMapItem.Id));

                                break;

                        }
                    }
                    else 
                    {
                        // Id_State is stored as text and converted to an int here.
                        var Id_Map_Purchase = Convert.ToInt32(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.Id_State));

                        await this.Navigation.PushAsync(new v_Purchase(2, Id_Map_Purchase));
                    }
                }
            }
            catch (Exception) { }
        }
        #endregion
    }
}
