/*
 * Shows one place on a Google map inside a titled section, with the map disabled so it cannot be
 * touched, and opens a directions page when the user taps. Four bindable properties copy their
 * values into private fields through change callbacks. Only a Subtitle change triggers centring,
 * which adds a pin built from the current fields and moves the camera to it. The tap handler
 * builds an identical pin from the same fields and pushes v_Direction with it.
 */
using System;
using System.CodeDom.Compiler;
using System.Threading.Tasks;
using PellaTor.Class;
using PellaTor.View;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Section_Map : ContentView
    {
        /// <summary>
        /// Private copies of the bindable values, read by Map_Center and Direction_Tapped.
        /// </summary>
        double ppLat, ppLon;
        string ppTitle, ppSubtitle;
        c_Function oFunction = new c_Function();
        c_Message oMessage = new c_Message();
        c_Map oMap = new c_Map();

        public Section_Map()
        {
            InitializeComponent();

            Configuration();

            Map_Configuration();
        }

        public double Lat
        {
            get { return (double)GetValue(pLat); }
            set { SetValue(pLat, value); }
        }

        public double Lon
        {
            get { return (double)GetValue(pLon); }
            set { SetValue(pLon, value); }
        }

        public string Title
        {
            get { return (string)GetValue(pTitle); }
            set { SetValue(pTitle, value); }
        }

        public string Subtitle
        {
            get { return (string)GetValue(pSubtitle); }
            set { SetValue(pSubtitle, value); }
        }

        /// <summary>
        /// Callbacks run only when a value actually changes, so setting Subtitle to its default
        /// empty string never centres the map.
        /// </summary>
        public static readonly BindableProperty pLat = BindableProperty.Create("Lat", typeof(double), typeof(Section_Map), 0.0, BindingMode.TwoWay, null, Lat_Changed);
        public static readonly BindableProperty pLon = BindableProperty.Create("Lon", typeof(double), typeof(Section_Map), 0.0, BindingMode.TwoWay, null, Lon_Changed);
        public static readonly BindableProperty pTitle = BindableProperty.Create("Title", typeof(string), typeof(Section_Map), string.Empty, BindingMode.TwoWay, null, Title_Changed);
        public static readonly BindableProperty pSubtitle = BindableProperty.Create("Subtitle", typeof(string), typeof(Section_Map), string.Empty, BindingMode.TwoWay, null, Subtitle_Changed);

        private static void Lat_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as Section_Map).ppLat = (double)newValue;
        }

        private static void Lon_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as Section_Map).ppLon = (double)newValue;
        }

        private static void Title_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as Section_Map).ppTitle = (string)newValue;
        }

        private static void Subtitle_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            // A direct cast throws if the bindable is not a Section_Map, while the other callbacks
            // use "as".
            Section_Map page = (Section_Map)bindable;
            page.ppSubtitle = (string)newValue;
            // Only this property triggers centring, so Lat, Lon and Title must be set before
            // Subtitle or within the delay that follows.
            page.Map_Center();
        }

        void Configuration()
        {
            // Definimos los componentes del control
            ctl_Section_Title.Title = "Ubicación";
        }

        /// <summary>
        /// The constructor does not await this, so the map is disabled only once ConfigureMap
        /// completes.
        /// </summary>
        async void Map_Configuration()
        {
            // Configuramos el mapa
            await oMap.ConfigureMap(ctl_Map, false);

            // Impedimos el acceso al mapa
            ctl_Map.IsEnabled = false;
        }

        async void Map_Center()
        {
            // The fields are read after this wait, so values bound during the 2.5 seconds still
            // reach the pin.
            await Task.Delay(2500);

            // Proceso para agregar un punto de referencia en el mapa
            Pin oPin = new Pin()
            {
                Label = ppTitle,
                Address = ppSubtitle,
                Type = PinType.Place,
                Position = new Position(ppLat, ppLon)
            };

            ctl_Map.Pins.Add(oPin);
            // Selecting the pin shows its label and address.
            ctl_Map.SelectedPin = oPin;

            await oMap.MoveCamera(ctl_Map, oPin.Position, 0.1, true);
        }

        async void Direction_Tapped(object sender, EventArgs e)
        {
            // Any failure in building the pin or navigating is swallowed, leaving the user on the
            // current page.
            try
            {
                // Proceso para agregar un punto de referencia en el mapa
                Pin oPin = new Pin()
                {
                    Label = ppTitle,
                    Address = ppSubtitle,
                    Type = PinType.Place,
                    Position = new Position(ppLat, ppLon)
                };

                await Navigation.PushAsync(new v_Direction(oPin));
            }
            catch (Exception)
            {

            }
        }
    }
}
