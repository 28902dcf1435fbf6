/*
 * Shows a tutorial page with seven translated slides and a checkbox that mirrors a stored
 * tutorial-status preference. The constructor builds the slide list and binds it to Lista, then
 * loads the preference into the checkbox. Toggling the checkbox writes its state back through the
 * same c_Preference instance.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PellaTor.Translation;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Main_Tutorial : ContentPage
    {
        /// <summary>
        /// Public so that XAML bindings can reach it once BindingContext is set to the page.
        /// </summary>
        public IList<Class.c_Tutorial> oList { get; private set; }

        // Instancias de Clases
        Class.c_Preference oPreference = new Class.c_Preference();
        Class.c_Function oFunction = new Class.c_Function();
        Class.c_Message oMessage = new Class.c_Message();

        public v_Main_Tutorial()
        {
            InitializeComponent();

            // Each entry pairs an image resource name with a title and description looked up by
            // translation key, and the numeric suffix keeps them matched.
            oList = new List<Class.c_Tutorial>();
            oList.Add(new Class.c_Tutorial { URL_Image = "Tutorial_01", Title = oFunction.GetTranslation("Tutorial_1_Title"), Description = oFunction.GetTranslation("Tutorial_1_Message") });
            oList.Add(new Class.c_Tutorial { URL_Image = "Tutorial_02", Title = oFunction.GetTranslation("Tutorial_2_Title"), Description = oFunction.GetTranslation("Tutorial_2_Message") });
            oList.Add(new Class.c_Tutorial { URL_Image = "Tutorial_03", Title = oFunction.GetTranslation("Tutorial_3_Title"), Description = oFunction.GetTranslation("Tutorial_3_Message") });
            oList.Add(new Class.c_Tutorial { URL_Image = "Tutorial_04", Title = oFunction.GetTranslation("Tutorial_4_Title"), Description = oFunction.GetTranslation("Tutorial_4_Message") });
            oList.Add(new Class.c_Tutorial { URL_Image = "Tutorial_05", Title = oFunction.GetTranslation("Tutorial_5_Title"), Description = oFunction.GetTranslation("Tutorial_5_Message") });
            oList.Add(new Class.c_Tutorial { URL_Image = "Tutorial_06", Title = oFunction.GetTranslation("Tutorial_6_Title"), Description = oFunction.GetTranslation("Tutorial_6_Message") });
            oList.Add(new Class.c_Tutorial { URL_Image = "Tutorial_07", Title = oFunction.GetTranslation("Tutorial_7_Title"), Description = oFunction.GetTranslation("Tutorial_7_Message") });

            BindingContext = this;
            Lista.ItemsSource = oList;

            // Called last, once the list is bound. Being async void, it is not awaited, and its
            // errors are shown by oMessage instead of reaching the constructor.
            Tutorial_Status();
        }

        async void Tutorial_Status()
        {
            try
            {
                // Id chooses which stored preference Local_Index loads into Value.
                oPreference.Id = (int)Class.e_Preference.TUTORIAL_STATUS;
                oPreference.Local_Index();

                // Reads "True" or "False" in any letter case. Any other text throws
                // FormatException, which the catch below reports.
                if (Convert.ToBoolean(oPreference.Value))
                {
                    chk_Tutorial_Show.IsChecked = true;
                }
                else
                {
                    chk_Tutorial_Show.IsChecked = false;
                }

            }
            catch (Exception ex)
            {
                await oMessage.Message_Error(ex);
            }
        }

        async void Tutorial_Set()
        {
            try
            {
                // Id is set again because oPreference is shared with Tutorial_Status.
                oPreference.Id = (int)Class.e_Preference.TUTORIAL_STATUS;
                // bool.ToString gives "True" or "False", which Tutorial_Status reads back.
                oPreference.Value = chk_Tutorial_Show.IsChecked.ToString();
                oPreference.Local_Insert();
            }
            catch (Exception ex)
            {
                await oMessage.Message_Error(ex);
            }
        }

        // CheckBox MARCADO O DESMARCADO
        async void chk_Tutorial_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            // Not awaited; Tutorial_Set reports its own errors.
            Tutorial_Set();
        }
    }
}
