/*
 * Shows a description label that is cut to a word limit, with a toggle that reveals the full text.
 * Setting Text stores the full string, and Text_Cut builds the shortened copy and shows or hides
 * the toggle. Text_Expand then swaps the label text, toggle title and icon on each call, including
 * each tap.
 */
using PellaTor.Class;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Section_Description : ContentView
	{
		c_Function oFunction = new c_Function();
		int ppWord;
		string ppText_Long;
		string ppText_Short;
		/// <summary>
		/// True while the full text is shown; Text_Expand flips it on every call.
		/// </summary>
		bool ppExpanded;

		public Section_Description()
		{
			InitializeComponent();

			// Word limit for the shortened text.
			ppWord = 60;
			ppExpanded = true;
		}

		public static readonly BindableProperty pText = BindableProperty.Create("Text", typeof(string), typeof(Section_Description), string.Empty, propertyChanged: Text_Changed);
		public string Text
		{
			get => (string)GetValue(pText);
			set => SetValue(pText, value);
		}

		static void Text_Changed(BindableObject bindable, object oldValue, object newValue)
		{
			Section_Description oControl = (Section_Description)bindable;
			oControl.ppText_Long = (string)newValue ?? string.Empty;
			oControl.Text_Cut();
		}

		void Text_Cut()
		{
			string[] arrDescription = ppText_Long.Split(' ');
			// With the limit of 60, a 61-word text keeps its first 60 words plus " ...". Empty
			// entries from repeated spaces count as words.
			if (arrDescription.Count() > ppWord)
			{
				ppText_Short = "";
				for (int i = 0; i < ppWord; i++)
					ppText_Short = ppText_Short + " " + arrDescription[i];

				ppText_Short = ppText_Short.Trim() + " ...";
				ctl_More.IsVisible = true;
			}
			else
			{
				ppText_Short = ppText_Long;
				ctl_More.IsVisible = false;
			}

			lbl_Text.Text = ppText_Short;
			// A new text always starts collapsed, whatever state the previous one was left in.
			ppExpanded = true;
			Text_Expand();
		}

		void Text_Expand()
		{
			if (!ppExpanded)
			{
				lbl_Text.Text = ppText_Long;
				ctl_More.Title = oFunction.GetTranslation("Label_View_Less");
				ctl_More.Icon_End = "\uE8BC";
				ppExpanded = true;
			}
			else
			{
				lbl_Text.Text = ppText_Short;
				ctl_More.Title = oFunction.GetTranslation("Label_View_More");
				ctl_More.Icon_End = "\uE800";
				ppExpanded = false;
			}
		}

		async void Expand_Tapped(Object sender, EventArgs args)
		{
			Text_Expand();
		}
	}
}
