/*
 * Shows a glyph in an icon label, picked by a bindable Lock number, and styles the label by a
 * bindable Type string. Each property's change callback copies the new value into a private field
 * and then reapplies the label, so the fields mirror the bound values.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#pragma warning disable CS1591

namespace PellaTor.Control
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Content_Lock : ContentView
	{
		string ppType;
		int ppLock;

		public Content_Lock()
		{
			InitializeComponent();

			// ppLock is still 0 here, so the label starts with the glyph used for any value other
			// than 1.
			Lock_Set();
		}

		public string Type
		{
			set { SetValue(pType, value); }
			get { return (string)GetValue(pType); }
		}

		public static readonly BindableProperty pType =
			BindableProperty.Create("Type", typeof(string), typeof(Content_Lock), default(string),
				BindingMode.TwoWay, propertyChanged: Type_Changed);
		static void Type_Changed(BindableObject bindable, Object oldValue, Object newValue)
		{
			Content_Lock p = (Content_Lock)bindable;
			p.ppType = (string)newValue;
			p.Type_Set();
		}

		public int Lock
		{
			set { SetValue(pLock, value); }
			get { return (int)GetValue(pLock); }
		}

		public static readonly BindableProperty pLock =
			BindableProperty.Create("Lock", typeof(int), typeof(Content_Lock), null,
				BindingMode.TwoWay, propertyChanged: Lock_Changed);
		static void Lock_Changed(BindableObject bindable, Object oldValue, Object newValue)
		{
			Content_Lock p = (Content_Lock)bindable;
			p.ppLock = (int)newValue;
			p.Lock_Set();
		}

		void Type_Set()
		{
			switch (ppType)
			{
				case "Light":
					lbl_Icon.StyleClass = new[] { "Content_Lock_Light" };
					break;
				case "Dark":
					lbl_Icon.StyleClass = new[] { "Content_Lock_Dark" };
					break;
				// Any other Type, null included, leaves the label's current style class as it is.
				default:
					break;
			}
		}

		void Lock_Set()
		{
			switch (ppLock)
			{
				// Only 1 selects this glyph; 0, negatives and every other number fall to the
				// default.
				case 1:
					lbl_Icon.Text = "\uE83C";
					break;
				default:
					lbl_Icon.Text = "\uE83D";
					break;
			}
		}
	}
}
