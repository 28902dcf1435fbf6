/*
 * A content view that shows a titled row of gallery thumbnails built from a bound list. Assigning
 * the Gallery bindable property fires Gallery_Changed, which stores the new list in a field and
 * then calls Gallery_Set to rebuild the children of Gallery_List. When the list is empty, a
 * translated message is placed in Gallery_List instead. The section title is set once, in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PellaTor.Class;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Section_Gallery : ContentView
    {
        /// <summary>
        /// Registers Gallery with a null default and one-way binding; Gallery_Changed runs whenever
        /// a new value is assigned.
        /// </summary>
        public static readonly BindableProperty pGallery = BindableProperty.Create("Gallery", typeof(List<PellaTor.Class.c_Gallery>), typeof(Section_Gallery), null, BindingMode.OneWay, null, Gallery_Changed);

        /// <summary>
        /// Holds the most recently bound list, which Gallery_Set reads.
        /// </summary>
        private List<PellaTor.Class.c_Gallery> ppGallery;

        private c_Function oFunction = new c_Function();
        private c_Message oMessage = new c_Message();

        public Section_Gallery()
        {
            InitializeComponent();

            this.Configuration();
        }

        public List<PellaTor.Class.c_Gallery> Gallery
        {
            get { return (List<PellaTor.Class.c_Gallery>)this.GetValue(Section_Gallery.pGallery); }
            set { this.SetValue(Section_Gallery.pGallery, value); }
        }

        static void Gallery_Changed(BindableObject bindable, Object oldValue, Object newValue)
        {
            Section_Gallery oControl = (Section_Gallery)bindable;

            // The field is set before Gallery_Set is called, because Gallery_Set reads the field
            // and not the property.
            oControl.ppGallery = (List<PellaTor.Class.c_Gallery>)newValue;
            oControl.Gallery_Set();
        }

        private void Configuration()
        {
            ctl_Section_Title.Title = oFunction.GetTranslation("Label_Gallery");
        }

        private void Gallery_Set()
        {
            if (ppGallery.Count() > 0)
            {
                // Old thumbnails are removed first, so binding a new list replaces the previous
                // items instead of adding to them.
                Gallery_List.Children.Clear();
                for (int i = 0; i < ppGallery.Count(); i++)
                {
                    Item_Gallery_Thumb oGallery = new Item_Gallery_Thumb();
                    // Each thumbnail gets its index and the whole list. For three images, Order
                    // runs 0, 1, 2.
                    oGallery.Order = i;
                    oGallery.URL_Thumb = ppGallery[i].Gallery_Img_Thumb;
                    oGallery.URL_Large = ppGallery[i].Gallery_Img_Large;
                    oGallery.Type = ppGallery[i].Gallery_Type;
                    oGallery.Gallery = ppGallery;

                    Gallery_List.Children.Add(oGallery);
                }
            }
            else
            {
                // An empty list produces a translated message through Message_List, targeting
                // Gallery_List.
                oMessage.Type = "Light";
                oMessage.Icon = "\ue8cf";
                oMessage.Title = oFunction.GetTranslation("Msg_List_Image_Error_Title");
                oMessage.Message = oFunction.GetTranslation("Msg_List_Image_Error_Message");
                oMessage.Message_List(Gallery_List);
            }
        }
    }
}
