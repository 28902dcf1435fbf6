/*
 * Gathers app-wide helpers that pages call on an instance. Navigation helpers insert a page
 * beneath the stack's root and then pop to it. ReloadSystemConfiguration and ReloadUser run only
 * when online, fetch from the API and store the result locally. Several methods read the
 * CURRENT_LANGUAGE preference by setting Id, calling Local_Index and using Value, and that value
 * feeds translation and URL building. Platform work such as toasts, permissions, GPS and calls
 * goes through DependencyService lookups. The single c_Message field is shared by SessionExpired
 * and GetTranslation, so each overwrites what the other last set.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PellaTor.IService;
using PellaTor.Translation;
using PellaTor.View; 
using Xamarin.Essentials;
using Xamarin.Forms;
using System.IO;
using Rg.Plugins.Popup.Services;
using System.Net.Mail;

namespace PellaTor.Class
{   
    public class c_Function
    { 
        /// <summary>
        /// Shared by SessionExpired and GetTranslation; each sets all five fields before showing
        /// the box, so whatever the previous call left is replaced.
        /// </summary>
        private c_Message oMessage = new c_Message();
        /// <summary>
        /// Makes Page the only page on the stack: it is inserted beneath the current root, and
        /// PopToRootAsync then removes every page above it. On an empty stack there is no root to
        /// insert before, so the page is pushed instead. Any navigation exception is swallowed.
        /// </summary>
        public async Task ShowViewinRoot(INavigation Navigation, Page Page)
        {
            try
            {
                if (Navigation.NavigationStack.Count > 0)
                {
                    // Example: for the stack [Home, List, Detail], inserting Login before Home
                    // gives [Login, Home, List, Detail], and popping to root then leaves [Login].
                    Navigation.InsertPageBefore(Page, Navigation.NavigationStack[0]);
                    await Navigation.PopToRootAsync(true);
                }
                else
                    await Navigation.PushAsync(Page);
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Opens the store listing for the running platform through Launcher; on any platform other
        /// than iOS or Android it does nothing.
        /// </summary>
        public async Task Store_Open()
        { 
            if (DeviceInfo.Platform == DevicePlatform.iOS)
                await Launcher.OpenAsync(new Uri(@"itms-apps://apps.apple.com/us/app/sample-app/id0000000000"));
            else if (DeviceInfo.Platform == DevicePlatform.Android)
                await Launcher.OpenAsync(new Uri(@"market://details?id=com.example.sampleapp"));
        }
        
         
        /// <summary>
        /// Offline, it returns false without making any call. Online, it fetches the system
        /// configuration, seeds the language preference from it, and returns whether storing the
        /// configuration locally succeeded. Exceptions reach the caller.
        /// </summary>
        public async Task<bool> ReloadSystemConfiguration()
        {
            try
            {
                if (getInternetAccess())
                {
                    //SystemConfiguration
                    c_SystemConfiguration sys = new c_SystemConfiguration();
                    c_Preference pref = new c_Preference();

                    GetPhoneLanguage();
                    await sys.Api_Index();

                    pref.Id = (int)e_Preference.CURRENT_LANGUAGE;
                    pref.Local_Index();
                    // An empty Value means no language is stored yet, so the server's Id_Language
                    // becomes the initial choice. A language that is already stored is left
                    // untouched here.
                    if (pref.Value == "")
                    {
                        pref.Value = sys.Id_Language.ToString();
                        pref.Local_Insert();
                    }
                    return sys.Local_InsertAll(sys);
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Offline, it returns false. Online, it loads user Id from the API and returns whether
        /// storing that user locally succeeded; exceptions reach the caller.
        /// </summary>
        public async Task<bool> ReloadUser(int Id, string NewToken)
        {
            try
            {
                if (getInternetAccess())
                {
                    //RElOAD USER
                    c_User c = new c_User();
                    c_User User = await c.Api_Index(Id);
                    return User.Local_InsertAll(User);
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        
        /// <summary>
        /// True only when Xamarin.Essentials reports full internet access; Local,
        /// ConstrainedInternet, None and Unknown all count as offline here.
        /// </summary>
        public bool getInternetAccess()
            => Connectivity.NetworkAccess == NetworkAccess.Internet;

        public bool ValidEmail(String Email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(Email);
                return addr.Address == Email;
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// Shows the translated session-error box and waits for it to be dismissed. It then clears
        /// the stored user and resets navigation to login. Any error is swallowed.
        /// </summary>
        public async Task SessionExpired()
        {
            try
            {
                //MessageBox
                oMessage.Type = "Error";
                oMessage.Icon = "Error";
                oMessage.Title = GetTranslation("Msg_User_Session_Error_Title");
                oMessage.Message = GetTranslation("Msg_User_Session_Error_Message");
                oMessage.Button_Accept = GetTranslation("Msg_User_Session_Error_Button_Accept");
                await oMessage.Message_Box();
                //Redirige al login nuevametne se valido el usuario
                await RedirectToLogin();
            }
            catch (Exception e)
            {
            }

        }
        
        /// <summary>
        /// Deletes all locally stored users first, then makes a new login page the sole page on the
        /// main page's stack. If anything in the try fails, including the delete, the catch repeats
        /// only the navigation so the user still reaches login; an exception thrown there
        /// propagates.
        /// </summary>
        public async Task RedirectToLogin()
        {
            try
            {
                c_User m = new c_User();
                m.Local_DeleteAll();
                if (Application.Current.MainPage.Navigation.NavigationStack.Count > 0)
                {
                    Application.Current.MainPage.Navigation.InsertPageBefore(new v_User_Login(), Application.Current.MainPage.Navigation.NavigationStack[0]);
                    await Application.Current.MainPage.Navigation.PopToRootAsync(true);
                }
                else
                    await Application.Current.MainPage.Navigation.PushAsync(new v_User_Login());
            }
            catch (Exception e)
            {
                if (Application.Current.MainPage.Navigation.NavigationStack.Count > 0)
                {
                    Application.Current.MainPage.Navigation.InsertPageBefore(new v_User_Login(), Application.Current.MainPage.Navigation.NavigationStack[0]);
                    await Application.Current.MainPage.Navigation.PopToRootAsync(true);
                }
                else
                    await Application.Current.MainPage.Navigation.PushAsync(new v_User_Login());
            }
        }
        
        /// <summary>
        /// Two-letter ISO 639-1 code of the current UI culture, such as "en" or "es".
        /// </summary>
        public string GetPhoneLanguage()
            =>  CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

        /// <summary>
        /// Returns the stored CURRENT_LANGUAGE value, which is a language id kept as text, or "0"
        /// if the lookup throws.
        /// </summary>
        public string GetLocalLanguageId()
        {
            try
            {
                c_Preference m = new c_Preference();
                m.Id = (int)e_Preference.CURRENT_LANGUAGE;
                m.Local_Index();
                return m.Value;
            }
            catch (Exception)
            {
                return "0";
            }
        }

        /// <summary>
        /// Resolves a culture code. A stored language id is looked up in the language table and its
        /// Code is returned. With no stored preference, or when any step throws, it falls back to
        /// the phone's UI language.
        /// </summary>
        public string GetLanguageCulture()
        {
            try
            { 
                c_Preference M = new c_Preference();
                M.Id = (int)e_Preference.CURRENT_LANGUAGE;
                M.Local_Index();
                c_Language l = new c_Language();
                if (M.Value != "")
                {
                    // int.Parse throws on a non-numeric preference; that lands in the catch, which
                    // returns the phone language.
                    l.Id = int.Parse(M.Value);
                    l.Local_Select();
                    return l.Code;
                }
                else
                    return GetPhoneLanguage();
            }
            catch (Exception)
            {
                return GetPhoneLanguage();
            }
        }
         
        /// <summary>
        /// Resolves TextId through c_Translate.ProvideValue. If that throws, it starts an error box
        /// naming the term and returns an empty string, so callers still receive a string.
        /// </summary>
        public string GetTranslation(string TextId)
        {
            try
            {
                return new c_Translate() { Text = TextId }.ProvideValue().ToString();
            }
            catch (Exception e)
            {
                oMessage.Type = "Error";
                oMessage.Icon = "Error";
                oMessage.Title = "Error";
                oMessage.Message = "Term: " + TextId + " not found.";
                oMessage.Button_Accept = "Ok";
                oMessage.Message_Box();
                return "";
            }
        }
        
        /// <summary>
        /// With the default empty CancelLabel the alert has one button and the method returns true;
        /// otherwise it returns DisplayAlert's answer, which is true for Oklabel and false for
        /// CancelLabel.
        /// </summary>
        public async Task<bool> MessageBox(string Title, string Message, string Oklabel, string CancelLabel = "")
        {
            if (CancelLabel == "")
            {
                await Application.Current.MainPage.DisplayAlert(Title, Message, Oklabel);
                return true;
            }
            return await Application.Current.MainPage.DisplayAlert(Title, Message, Oklabel, CancelLabel);
        }

        #region COMMON
        /// <summary>
        /// Asks each model to create its local storage in turn; c_Map uses the plural
        /// Local_CreateTables. There is no catch here, so the first exception stops the sequence
        /// and reaches the caller.
        /// </summary>
        public void CreateAllTables()
        {  
            c_SystemConfiguration m = new c_SystemConfiguration();
            m.Local_CreateTable();

            c_User User = new c_User();
            User.Local_CreateTable();

            c_Map Map = new c_Map();
            Map.Local_CreateTables();

            c_Preference Preference = new c_Preference();
            Preference.Local_CreateTable();

            c_Language Language = new c_Language();
            Language.Local_CreateTable();

            c_Site Site = new c_Site();
            Site.Local_CreateTable();

            c_Route Route = new c_Route();
            Route.Local_CreateTable();

            c_Highlight Highlight = new c_Highlight();
            Highlight.Local_CreateTable();

            c_Path Path = new c_Path();
            Path.Local_CreateTable();
        }

        /// <summary>
        /// TryParse leaves the out value at its default when parsing fails, so null, empty or
        /// invalid text such as "12a" yields 0.
        /// </summary>
        public int IntTryParse(string value)
        {
            int i;
            int.TryParse(value, out i);
            return i;
        }

        /// <summary>
        /// Falls back to 0.0 the same way, and parsing follows the current culture: under en-US,
        /// where the comma is a group separator, "1,5" reads as 15.
        /// </summary>
        public double DoubleTryParse(string value)
        {
            Double i;
            Double.TryParse(value, out i);
            return i;
        }

        /// <summary>
        /// Returns DateTime.MinValue when the text cannot be parsed; the accepted formats follow
        /// the current culture.
        /// </summary>
        public DateTime DatetimeTryParse(string value)
        {
            DateTime i;
            DateTime.TryParse(value, out i);
            return i;
        }

        /// <summary>
        /// Only "true" or "false" parse, in any letter case and with surrounding whitespace
        /// allowed; anything else, including "1", gives false.
        /// </summary>
        public bool BoolTryParse(string value)
        {
            bool i;
            bool.TryParse(value, out i);
            return i;
        }

        #endregion

        #region DEPENDENCY SERVICE

        #region GPS
        /// <summary>
        /// Each wrapper here resolves IFunctionService anew; DependencyService.Get returns null
        /// when no implementation is registered.
        /// </summary>
        public async Task<bool> GetGPSEnabled()
            => await DependencyService.Get<IFunctionService>().IsGPSActive();
        #endregion

        #region Permissions
        public async Task<bool> CheckPermission(e_Permission Perm)
            => await DependencyService.Get<IFunctionService>().CheckAccess(Perm);
               
        /// <summary>
        /// Checks location, then external storage, then phone-call access, and stops at the first
        /// one that fails, skipping the rest; it returns true only when all three are granted.
        /// </summary>
        public async Task<bool> CheckAllPermission()
        {
            if (await CheckPermission(e_Permission.LOCATION))
                if (await CheckPermission(e_Permission.EXTERNAL_STORAGE))
                    if (await CheckPermission(e_Permission.CALL_PHONE))
                        return true;
            return false;
        }

        /// <summary>
        /// Requests one permission through the platform service; any other enum value is ignored.
        /// </summary>
        public void SetPermission(e_Permission Perm)
        {
            switch (Perm)
            {
                case e_Permission.LOCATION:
                    DependencyService.Get<IFunctionService>().SetLocationAccess();
                    break;
                case e_Permission.EXTERNAL_STORAGE:
                    DependencyService.Get<IFunctionService>().SetFileAccess();
                    break;
                case e_Permission.CALL_PHONE:
                    DependencyService.Get<IFunctionService>().SetCallPhoneAccess();
                    break;
                default:
                    break;
            }
        }

        public void SetAllPermission()
            => DependencyService.Get<IFunctionService>().SetAllAccess();
        #endregion

        #region Alert
        /// <summary>
        /// Picks the long or short toast; any failure, including a missing service, is caught so
        /// showing a toast does not throw to the caller.
        /// </summary>
        public void ToastAlert(string Text, bool IsLong = true)
        {
            try
            {
                if (IsLong)
                    DependencyService.Get<IFunctionService>().ToastAlertLong(Text);
                else
                    DependencyService.Get<IFunctionService>().ToastAlertShort(Text);
            }
            catch (Exception e)
            {

            }
        }
        #endregion

        #region Delay
        /// <summary>
        /// Debounce helper: it runs method after timeDelay ms on the caller's synchronization
        /// context, and a cancelled delay skips the run. The caller's token source is exchanged
        /// for a fresh one and the old one is cancelled, so only the last call of a burst runs.
        /// </summary>
        public void MethodLockedSync(Action method, double timeDelay, ref CancellationTokenSource Token)
        {
            // Token is passed by reference, so the caller keeps the new source for its next call.
            Interlocked.Exchange(ref Token, new CancellationTokenSource())?.Cancel();
            // Token already holds the new source here, so the delay listens only to it.
            // TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException on
            // a thread with no synchronization context. Example: calls at 0, 100 and 200 ms with
            // timeDelay 300 cancel the first two delays, so method runs once, near 500 ms.
            Task.Delay(TimeSpan.FromMilliseconds(timeDelay), Token.Token).ContinueWith(_ =>
            {
                method();
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
        }
        #endregion

        #region Call
        /// <summary>
        /// Passes the number unchanged to the registered ICallService; no formatting or checking
        /// happens here.
        /// </summary>
        public void Call(String PhoneNumber)
            => DependencyService.Get<ICallService>().MakePhoneCall(PhoneNumber);
        #endregion

        #region Application
        /// <summary>
        /// Resets navigation to a fresh splash page, using the same insert-before-root and
        /// pop-to-root steps; failures are swallowed.
        /// </summary>
        public async Task RestartApp()
        {
            try
            {
                if (Application.Current.MainPage.Navigation.NavigationStack.Count > 0)
                {
                    Application.Current.MainPage.Navigation.InsertPageBefore(new v_Main_Splash(), Application.Current.MainPage.Navigation.NavigationStack[0]);
                    await Application.Current.MainPage.Navigation.PopToRootAsync(true);
                }
                else
                    await Application.Current.MainPage.Navigation.PushAsync(new v_Main_Splash());

            }
            catch (Exception e)
            {
            }
        }
        #endregion

        #region File Services
        /// <summary>
        /// Creates a new c_Downloader for each call and returns its string result.
        /// </summary>
        public async Task<string> DownloadFileAsync(int Id, string URL, e_MediaType MediaType)
            => await new c_Downloader().DownloadFileAsync(Id, URL, MediaType);
        
        /// <summary>
        /// Zero-pads the id to eight digits: 42 gives "SITE_00000042", -42 gives "SITE_-00000042",
        /// and ids longer than eight digits are kept whole.
        /// </summary>
        public string GetDirectorySite(int Id)
            => "SITE_" + Id.ToString("00000000");
        #endregion

        #endregion
         
        #region FUNCTIONS
        /// <summary>
        /// Maps a rating given in half steps to a row of ♦ marks, counting a half as a whole: 2.5
        /// gives three marks and 2 gives two. Only exact double matches count, so 0, 2.7 or any
        /// value outside 0.5–5 returns an empty string.
        /// </summary>
        public string GetCalificationImage(double value)
        {
            string Calification = "";

            switch (value)
            {
                case 0.5:
                    Calification = "♦";
                    break;
                case 1:
                    Calification = "♦";
                    break;
                case 1.5:
                    Calification = "♦♦";
                    break;
                case 2:
                    Calification = "♦♦";
                    break;

                case 2.5:
                    Calification = "♦♦♦";
                    break;
                case 3:
                    Calification = "♦♦♦";
                    break;

                case 3.5:
                    Calification = "♦♦♦♦";
                    break;
                case 4:
                    Calification = "♦♦♦♦";
                    break;

                case 4.5:
                    Calification = "♦♦♦♦♦";
                    break;
                case 5:
                    Calification = "♦♦♦♦♦";
                    break;
            }
            return Calification;
        }

        /// <summary>
        /// Converts a map item kind to its numeric code. The first group and the site categories
        /// are numbered separately, so codes repeat: ATTRACTION and HOTEL both give 1, and the
        /// number alone does not identify the kind. Kinds not listed give 0.
        /// </summary>
        public int MapItemTypeApiTranslate(e_MapItem MapType)
        {
            switch (MapType)
            {
                #region API
                case e_MapItem.ATTRACTION:
                    return 1;
                case e_MapItem.SITE:
                    return 2;
                case e_MapItem.ATM:
                    return 3;
                case e_MapItem.BATHROOM:
                    return 4;
                case e_MapItem.POLICE_STATION:
                    return 5;
                case e_MapItem.HOSPITAL:
                    return 6;
                #endregion
                #region SITES
                case e_MapItem.HOTEL:
                    return 1;
                case e_MapItem.RESTAURANT:
                    return 2;
                case e_MapItem.TRAVEL_AGENCY:
                    return 3;
                case e_MapItem.TRANSPORT:
                    return 4;
                case e_MapItem.STORE:
                    return 5;
                case e_MapItem.BAR_DISCO:
                    return 6;
                case e_MapItem.CLINIC:
                    return 7;
                case e_MapItem.SUPERMARKET:
                    return 8;
                case e_MapItem.TOUR_GUIDE:
                    return 9;
                case e_MapItem.BOOKSHOP:
                    return 10;
                case e_MapItem.PHARMACY:
                    return 11;
                case e_MapItem.EVENT_PUBLISHER:
                    return 12;
                case e_MapItem.LAWYER:
                    return 13;
                #endregion
                default:
                    return 0; 
            }
        }

        /// <summary>
        /// Builds the 360 URL from c_Config.Api360Url, with Type fixed at 2, the given IdHL and the
        /// stored language value. For example, IdHL 7 with language "2" appends
        /// "?Type=2&amp;Id=7&amp;Lang=2". Values are concatenated without URL encoding, and
        /// exceptions reach the caller.
        /// </summary>
        public string Get360Url(int IdHL = 0)
        {
            try
            {
                c_Preference m = new c_Preference();
                m.Id = (int)e_Preference.CURRENT_LANGUAGE;
                m.Local_Index();
                string Url = c_Config.Api360Url; 
                return Url + "?Type=" + 2 + "&Id=" + IdHL + "&Lang=" + m.Value; 
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the purchase URL from c_Config.PurchaseUrl, appending Type, the stored language,
        /// the locally stored user's Id and Token, and Id as query parameters without URL encoding;
        /// exceptions reach the caller.
        /// </summary>
        public string GetTransactionUrl(int Type, int Id)
        {
            try
            {
                c_User m = new c_User();
                c_Preference p = new c_Preference();
                p.Id = (int)e_Preference.CURRENT_LANGUAGE;
                p.Local_Index();
                string Url = c_Config.PurchaseUrl;
                Url = Url + "?Type=" + Type + "&Lang=" + p.Value + "&User=" + m.Local_GetValue(e_User.Id) + "&Id=" + Id + "&Token=" + m.Local_GetValue(e_User.Token);
                return Url;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        #endregion
    }
}
