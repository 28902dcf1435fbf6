// Stand-in for the Xamarin.Forms.GoogleMaps package: a map view that draws nothing but keeps
// its pins, polylines, selection and camera; the host drives clicks with SendPinClicked and
// SendMapClicked, and MoveToRegion moves the camera at once.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.GoogleMaps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid,
        Terrain,
        None
    }

    public class UiSettings
    {
        public bool MyLocationButtonEnabled { get; set; }
        public bool ZoomControlsEnabled { get; set; } = true;
        public bool CompassEnabled { get; set; } = true;
    }

    public class CameraIdledEventArgs : EventArgs
    {
        public CameraIdledEventArgs(CameraPosition position)
        {
            Position = position;
        }

        public CameraPosition Position { get; private set; }
    }

    public class PinClickedEventArgs : EventArgs
    {
        public PinClickedEventArgs(Pin pin)
        {
            Pin = pin;
        }

        public Pin Pin { get; private set; }

        // Set by a handler to stop the pin from becoming the selected pin.
        public bool Handled { get; set; }
    }

    public class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Position point)
        {
            Point = point;
        }

        public Position Point { get; private set; }
    }

    public class SelectedPinChangedEventArgs : EventArgs
    {
        public SelectedPinChangedEventArgs(Pin selectedPin)
        {
            SelectedPin = selectedPin;
        }

        public Pin SelectedPin { get; private set; }
    }

    public class Map : View
    {
        private readonly ObservableCollection<Pin> pins = new ObservableCollection<Pin>();
        private readonly ObservableCollection<Polyline> polylines = new ObservableCollection<Polyline>();
        private Pin selectedPin;

        public IList<Pin> Pins
        {
            get { return pins; }
        }

        public IList<Polyline> Polylines
        {
            get { return polylines; }
        }

        // Raises SelectedPinChanged when the value changes.
        public Pin SelectedPin
        {
            get { return selectedPin; }
            set
            {
                if (ReferenceEquals(selectedPin, value))
                    return;
                selectedPin = value;
                SelectedPinChanged?.Invoke(this, new SelectedPinChangedEventArgs(value));
            }
        }

        // Null until the first MoveToRegion, like a map that has not been laid out yet.
        public MapSpan VisibleRegion { get; private set; }
        public MapRegion Region { get; private set; }

        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new Position(0, 0), 0);

        public MapStyle MapStyle { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();
        public bool MyLocationEnabled { get; set; }
        public MapType MapType { get; set; } = MapType.Street;

        public event EventHandler<CameraIdledEventArgs> CameraIdled;
        public event EventHandler<PinClickedEventArgs> PinClicked;
        public event EventHandler<MapClickedEventArgs> MapClicked;
        public event EventHandler<SelectedPinChangedEventArgs> SelectedPinChanged;

        // Moves the camera at once (animate is ignored) and raises CameraIdled.
        public void MoveToRegion(MapSpan span, bool animate = true)
        {
            if (span == null)
                throw new ArgumentNullException(nameof(span));
            VisibleRegion = span;
            Region = MapRegion.FromSpan(span);
            CameraPosition = new CameraPosition(span.Center, span.Zoom);
            CameraIdled?.Invoke(this, new CameraIdledEventArgs(CameraPosition));
        }

        // Host member: a tap on a pin. Raises PinClicked; unless a handler sets Handled,
        // the pin becomes SelectedPin (which raises SelectedPinChanged if it changed).
        public void SendPinClicked(Pin pin)
        {
            var args = new PinClickedEventArgs(pin);
            PinClicked?.Invoke(this, args);
            if (!args.Handled)
                SelectedPin = pin;
        }

        // Host member: a tap on the map away from any pin. Raises MapClicked.
        public void SendMapClicked(Position point)
        {
            MapClicked?.Invoke(this, new MapClickedEventArgs(point));
        }
    }
}
