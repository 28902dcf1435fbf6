/*
 * Shows a purchase web page: the constructor builds the XAML controls, then points the web view at
 * the address c_Purchase returns for the given type and id.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Purchase : ContentPage
    {
        TaskCompletionSource<bool> pResponse;
        public Task<bool> Response { get { return pResponse.Task; } }

        private Class.c_Purchase oPurchase = new Class.c_Purchase();

        string pLang;
        string pURL_Purchase;

        public v_Purchase(int Type, int Id)
        {
            // This must run before Configuration, because it creates ctl_Web.
            InitializeComponent();
            Configuration(Type, Id);
        }

        private void Configuration(int pType, int pId)
        {
            try
            {
                ctl_Web.Source = oPurchase.Get_PurchaseUrl(pType, pId);
            }
            catch (Exception)
            {
                // If getting the address fails, the web view gets no source, but the page still
                // opens.
                return;
            }
        }
    }
}
