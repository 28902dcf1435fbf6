/*
 * XAML markup extension that returns a translated string: Type chooses the resource base name, Key
 * the entry, and the culture comes from c_Function's language setting.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms.Xaml;

namespace PellaTor.Class
{
    [Xamarin.Forms.ContentProperty("Text")]
    internal class c_Term : IMarkupExtension
    {
        c_Function oFunction = new c_Function();

        private string pType;
        public string Type { get { return pType; } set { pType = value; } }
        private string pKey;
        public string Key { get { return pKey; } set { pKey = value; } }

        /// <summary>
        /// Returns null when Key is unset. Otherwise it builds a new ResourceManager over this
        /// assembly and looks up Key under the base name from Type_Get, for the current language
        /// culture.
        /// </summary>
        public object ProvideValue(IServiceProvider oServiceProvider)
        {
            if (pKey == null)
                return null;
            string type = Type_Get();
            string ln = oFunction.GetLanguageCulture();
            ResourceManager _resourcemanager = new ResourceManager(type, typeof(c_Term).GetTypeInfo().Assembly);
            string MyValue = _resourcemanager.GetString(pKey, new CultureInfo(ln));
            return MyValue;
        }

        /// <summary>
        /// Does the same lookup as the overload above, without a service provider.
        /// </summary>
        public object ProvideValue()
        {
            if (pKey == null)
                return null;
            string type = Type_Get();
            string ln = oFunction.GetLanguageCulture();
            ResourceManager _resourcemanager = new ResourceManager(type, typeof(c_Term).GetTypeInfo().Assembly);
            string MyValue = _resourcemanager.GetString(pKey, new CultureInfo(ln));
            return MyValue;
        }

        /// <summary>
        /// Maps each known Type to a base name under PellaTor.Resources.Language; any other or null
        /// Type gives an empty base name.
        /// </summary>
        private string Type_Get()
        {
            string s = "";
            switch (pType)
            {
                case "Term":
                    s = "PellaTor.Resources.Language.Term.";
                    break;
                case "View":
                    s = "PellaTor.Resources.Language.View.";
                    break;
                case "Form":
                    s = "PellaTor.Resources.Language.Form.";
                    break;
                case "Tuto":
                    s = "PellaTor.Resources.Language.Tuto.";
                    break;
                case "Mesg":
                    s = "PellaTor.Resources.Language.Mesg.";
                    break;
                case "Danger":
                    s = "PellaTor.Resources.Language.Danger.";
                    break;
                case "Level":
                    s = "PellaTor.Resources.Language.Level.";
                    break;
                case "Month":
                    s = "PellaTor.Resources.Language.Month.";
                    break;
                case "Menu":
                    s = "PellaTor.Resources.Language.Menu.";
                    break;

            }
            return s;
        }


    }
}
