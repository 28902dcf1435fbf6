using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace PellaTor.Class
{
    /// <summary>
    /// Saves a site's media for offline use, in the site's folder beside the app's database.
    /// </summary>
    public class c_Downloader
    {
        #region "Properties and Objets"

        static readonly HttpClient oClient = new HttpClient();
        c_Function oFunction = new c_Function();

        #endregion

        #region "Events"

        /// <summary>
        /// Downloads URL into the folder of site Id and returns the local path of the file; a
        /// failed download throws.
        /// </summary>
        public async Task<string> DownloadFileAsync(int Id, string URL, e_MediaType MediaType)
        {
            string sFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), oFunction.GetDirectorySite(Id));
            Directory.CreateDirectory(sFolder);

            string sFile = Path.Combine(sFolder, MediaType.ToString() + "_" + Path.GetFileName(new Uri(URL).LocalPath));
            File.WriteAllBytes(sFile, await oClient.GetByteArrayAsync(URL));

            return sFile;
        }

        #endregion
    }
}
