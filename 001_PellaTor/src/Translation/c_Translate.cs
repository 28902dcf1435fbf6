/*
 * XAML markup extension that looks up the resource string named by Text in the culture given by
 * the app's language setting, so markup can show translated text.
 */
using System;
using System.Globalization;
using System.Reflection;
using PellaTor.Class;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Translation
{
    /// <summary>
    /// ContentProperty lets the key be written positionally in markup without naming Text.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class c_Translate : IMarkupExtension
    {
        const string ResourceId = "PellaTor.Resources.AppResource";
        public c_Function Func;
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return null;

            Func = new c_Function();

            string localizationCulture = "";

            localizationCulture = Func.GetLanguageCulture();

            // A new ResourceManager is built per call; a missing key yields null, and an unknown
            // culture name makes the CultureInfo constructor throw.
            var translated = new System.Resources.ResourceManager(ResourceId, typeof(c_Translate).GetTypeInfo().Assembly).GetString(Text, new CultureInfo(localizationCulture));

            return translated;
        }

        /// <summary>
        /// Same lookup, for use from code where no service provider exists.
        /// </summary>
        public object ProvideValue()
        {
            if (Text == null)
                return null;

            Func = new c_Function();

            string localizationCulture = "";

            localizationCulture = Func.GetLanguageCulture();

            var translated = new System.Resources.ResourceManager(ResourceId, typeof(c_Translate).GetTypeInfo().Assembly).GetString(Text, new CultureInfo(localizationCulture));

            return translated;
        }

    }
}
