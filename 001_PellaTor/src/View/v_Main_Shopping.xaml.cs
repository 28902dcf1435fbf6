/*
 * Sets up the shopping page, then fills a message object with an info type, an icon glyph and
 * translated title and text, and passes it the page's List_Shopping control.
 */
using PellaTor.Class;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Main_Shopping : ContentPage
    {
        c_Function oFunction = new PellaTor.Class.c_Function();
        c_Message oMessage = new c_Message();

        public v_Main_Shopping()
        {
            // This must run first, because List_Shopping is only assigned from the XAML here.
            InitializeComponent();
            oMessage.Type = "Info";
            oMessage.Icon = "\ue81a";
            oMessage.Title = oFunction.GetTranslation("Msg_List_Purchase_Error_Title");
            oMessage.Message = oFunction.GetTranslation("Msg_List_Purchase_Error_Message");
            oMessage.Message_List(List_Shopping);
        }
    }
}
