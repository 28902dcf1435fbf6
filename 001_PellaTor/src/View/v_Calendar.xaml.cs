/*
 * A calendar page for choosing a date range. Each selection change shows the first and last added
 * dates in ctl_Daterange. Tapping select copies the calendar's SelectedRange into Date_Start and
 * Date_End and then pops the page. If SelectedRange is null, both properties keep their earlier
 * values.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfCalendar.XForms;
using SelectionChangedEventArgs = Syncfusion.SfCalendar.XForms.SelectionChangedEventArgs;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Calendar : ContentPage
    {
        private DateTime pDate_Start;
        private DateTime pDate_End;

        public v_Calendar()
        {
            InitializeComponent();
        }

        public DateTime Date_Start
        {
            get { return pDate_Start; }
            set { pDate_Start = value; }
        }

        public DateTime Date_End
        {
            get { return pDate_End; }
            set { pDate_End = value; }
        }

        void Calendar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // When no dates were added, both labels show "--" so that no stale range stays on
            // screen.
            if (e.DateAdded.Count > 0)
            {
                ctl_Daterange.Date_Start = e.DateAdded[0].ToString("dd MMM yyyy");
                // If only one date is added, the start and end labels show the same date.
                ctl_Daterange.Date_End = e.DateAdded[e.DateAdded.Count - 1].ToString("dd MMM yyyy");
            }
            else
            {
                ctl_Daterange.Date_Start = "--";
                ctl_Daterange.Date_End = "--";
            }
        }

        public async void Select_Tapped(object sender, EventArgs e)
        {
            var lSelectedRange = (SelectionRange)ctl_Calendar.SelectedRange;
            if (lSelectedRange != null)
            {
                pDate_Start = lSelectedRange.StartDate;
                pDate_End = lSelectedRange.EndDate;
            }
            // The page pops even when no range was stored.
            await Navigation.PopAsync();
        }
    }
}
