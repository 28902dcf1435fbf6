// Stand-in for the Syncfusion.SfCalendar.XForms package: a calendar view that draws nothing;
// the host picks a date range with SelectRange.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    public enum SelectionMode
    {
        SingleSelection,
        MultiSelection,
        RangeSelection
    }

    public enum NavigationDirection
    {
        Horizontal,
        Vertical
    }

    public class MonthViewSettings
    {
        public Color TodayBorderColor { get; set; }
        public Color DateSelectionColor { get; set; }
    }

    public class SelectionRange
    {
        public SelectionRange(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(List<DateTime> dateAdded, List<DateTime> dateRemoved)
        {
            DateAdded = dateAdded;
            DateRemoved = dateRemoved;
        }

        public List<DateTime> DateAdded { get; private set; }
        public List<DateTime> DateRemoved { get; private set; }
    }

    public class SfCalendar : View
    {
        private List<DateTime> selectedDates = new List<DateTime>();

        public SelectionMode SelectionMode { get; set; } = SelectionMode.SingleSelection;
        public NavigationDirection NavigationDirection { get; set; } = NavigationDirection.Horizontal;
        public MonthViewSettings MonthViewSettings { get; set; } = new MonthViewSettings();

        // A SelectionRange once a range is picked, otherwise null.
        public object SelectedRange { get; private set; }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        // Host member: picks the range start..end (dates only, in either order) and raises
        // SelectionChanged with every day of it in DateAdded and the old days in DateRemoved.
        public void SelectRange(DateTime start, DateTime end)
        {
            start = start.Date;
            end = end.Date;
            if (end < start)
            {
                DateTime t = start;
                start = end;
                end = t;
            }

            var added = new List<DateTime>();
            for (DateTime d = start; d <= end; d = d.AddDays(1))
                added.Add(d);

            List<DateTime> removed = selectedDates;
            selectedDates = new List<DateTime>(added);
            SelectedRange = new SelectionRange(start, end);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(added, removed));
        }
    }
}
