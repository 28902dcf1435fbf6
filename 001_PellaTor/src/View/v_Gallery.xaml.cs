using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PellaTor.Class;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Gallery : ContentPage
    {
        public v_Gallery(List<c_Gallery> Gallery, int Current)
        {
            InitializeComponent();

            Gallery_List(Gallery, Current);
        }

        private void Gallery_List(List<c_Gallery> pGallery, int pCurrent)
        {
            // Index into the unfiltered list; it is remapped to the filtered list below.
            int intCurrent = pCurrent;
            List<c_Gallery> lstGallery = new List<c_Gallery>();

            for (int i = 0; i < pGallery.Count(); i++)
            {
                if (pGallery[i].Gallery_Type == 1)
                {
                    lstGallery.Add(pGallery[i]);
                }
                else
                {
                    // Each non-picture entry before the tapped one shifts it left by one in the
                    // filtered list. Example: tapped index 3 with one non-picture at index 1 gives
                    // position 2. The tapped index itself is compared, not the shifted one.
                    if (i < pCurrent)
                    {
                        intCurrent--;
                    }
                }
            }

            // Set the items before the position, so the position refers to the filtered pictures.
            ctl_Gallery.ItemsSource = lstGallery;
            ctl_Gallery.Position = intCurrent;
        }
    }
}
