/*
 * Plays location-triggered audio while the user moves. A polling loop wakes every 100 ms, but it
 * acts only in the first 150 ms of each second that is a multiple of four. On such a pass it reads
 * the last known GPS fix and collects the points within Radius, either from c_Map or from a
 * supplied highlight list. It then starts the nearest audio that is not in oPlayerList.
 * oPlayerList, with its five-minute expiry, keeps the same track from repeating. Both loops share
 * Running, oPlayerList and the global CrossMediaManager player. Stop or FullStop clears Running to
 * end whichever loop is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using PellaTor.Class;

using MediaManager;
using MediaManager.Player;

using Xamarin.Essentials;

namespace PellaTor.Class
{
    public class c_Radar
    {
        /// <summary>
        /// Provides the GPS-enabled check and the translated texts for the GPS error dialog.
        /// </summary>
        c_Function oFunction = new c_Function();
        /// <summary>
        /// Holds one entry per audio started in the last five minutes, each an object array of
        /// {audio URL, DateTime started, title, large image, thumb image}. Index 0 is matched to
        /// skip repeats, and index 1 is used for expiry.
        /// </summary>
        public List<Object[]> oPlayerList;
        c_Message oMessage = new c_Message();
        /// <summary>
        /// Both radar loops set this to true on entry and check it each pass, and both stop methods
        /// clear it. Because one instance has one flag, starting both loops on it would tie them to
        /// the same flag.
        /// </summary>
        public bool Running { get; set; }
        /// <summary>
        /// The search distance in whatever units c_Map's Radar and Distance use. It is passed
        /// unchanged to both the map query and FilterHL.
        /// </summary>
        public double Radius { get; set; }
        public c_Map oMap;
        public e_MapItem MapType { get; set; }

        public c_Radar()
        {
            oPlayerList = new List<Object[]>();
            oMap = new c_Map();
            // Defaults to attraction points, so AudioMapRadar queries those unless MapType is
            // changed first.
            Radius = 0.020;
            MapType = e_MapItem.ATTRACTION;
        }
        

        #region "LLenado de Coleccion de Audios"

        /// <summary>
        /// Loops until Running turns false and plays at most one new audio per four-second window.
        /// It never interrupts audio that is already playing.
        /// </summary>
        public async Task AudioMapRadar()
        {
            try
            {
                Running = true;
                while (Running)
                {
                    try
                    {
                        // The second must be a multiple of four and the millisecond under 150.
                        // With a 100 ms delay between passes, this lets one or two passes in each
                        // four-second cycle do any work.
                        if (DateTime.Now.Second %4 == 0)
                        {
                            if (DateTime.Now.Millisecond < 150)
                            {
                                //Verificar que GPS este Activo
                                if (await oFunction.GetGPSEnabled())
                                {
                                    System.Console.WriteLine("**** Running Audio Radar ****");
                                    // Expires entries older than five minutes, so a point whose
                                    // audio already played can play again after that time.
                                    oPlayerList.RemoveAll(x => (DateTime)x[1] < DateTime.Now.AddMinutes(-5));
                                    // If no fix is cached, reading Latitude below throws, and the
                                    // inner catch logs it; the loop then retries on the next
                                    // window.
                                    Location cLocation = await Geolocation.GetLastKnownLocationAsync();
                                    List<c_MapItem> dbresult = oMap.Radar(cLocation.Latitude, cLocation.Longitude, Radius, MapType);
                                    if (dbresult.Count > 0)
                                    {
                                        int _j = 0;
                                        bool _ItemPlaying = false;
                                        // Walks the results in the order c_Map returns them. It
                                        // stops after the first item that starts playing, or after
                                        // the list runs out.
                                        while (_j < dbresult.Count & _ItemPlaying == false)
                                        {
                                            // When the player is busy, the loop breaks out so the
                                            // current audio is not cut off. Points found now are
                                            // picked up in a later window.
                                            if (CrossMediaManager.Current.State != MediaPlayerState.Playing)
                                            {
                                                c_MapItem cItem = dbresult[_j];
                                                //Subir informacion a la Coleccion de Las lecturas de Audios {Audio,LastDateofreading,MapItemTitle,Large_Img,Thumb_Img}
                                                Object[] _item = new Object[] { cItem.Audio_Url, DateTime.Now,cItem.Title, cItem.Img_Large, cItem.Img_Thumb};
                                                try
                                                {
                                                    // An item whose URL is still in oPlayerList is
                                                    // skipped, and _j still advances to the next
                                                    // candidate.
                                                    if (oPlayerList.Exists(x => (string)x[0] == cItem.Audio_Url) == false)
                                                    {
                                                        oPlayerList.Add(_item);
                                                        _ItemPlaying = true;
                                                        //Reproducir 
                                                        await CrossMediaManager.Current.Play(cItem.Audio_Url);
                                                    }
                                                    _j++;
                                                }
                                                catch (Exception ex)
                                                {
                                                    Console.WriteLine(ex.Message);
                                                    // The rethrow lands in the catch just inside the
                                                    // while loop, so it logs twice and ends only this
                                                    // pass, not the radar.
                                                    throw;
                                                }

                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    //Informar de le GPS del Usuario no esta Activo
                                    oMessage.Type = "Error";
                                    oMessage.Icon = "Error";
                                    oMessage.Title = oFunction.GetTranslation("Msg_System_GPS_Error_Title");
                                    oMessage.Message = oFunction.GetTranslation("Msg_System_GPS_Error_Message");
                                    oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_GPS_Error_Button_Accept");
                                    // The loop awaits this dialog, so polling pauses until it
                                    // completes. The dialog shows again on the next window if GPS
                                    // is still off.
                                    await oMessage.Message_Box();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    await Task.Delay(100);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Works like AudioMapRadar but searches the given highlights in memory through FilterHL
        /// instead of c_Map. Entries store null for both images, and play errors are logged without
        /// being rethrown.
        /// </summary>
        public async Task AudioHLRadar(List<c_Highlight> lItems)
        {
            try
            {
                Running = true;
                while (Running)
                {
                    try
                    {
                        if (DateTime.Now.Second % 4 == 0)
                        {
                            if (DateTime.Now.Millisecond < 150)
                            {
                                //Verificar que GPS este Activo
                                if (await oFunction.GetGPSEnabled())
                                {
                                    oPlayerList.RemoveAll(x => (DateTime)x[1] < DateTime.Now.AddMinutes(-5));
                                    Location cLocation = await Geolocation.GetLastKnownLocationAsync();
                                    // Returns the highlights within Radius, nearest first, so the
                                    // closest unplayed audio is chosen.
                                    List<c_Highlight> dbresult = await FilterHL(lItems, cLocation, Radius);
                                    if (dbresult.Count > 0)
                                    {
                                        int _j = 0;
                                        bool _ItemPlaying = false;
                                        while (_j < dbresult.Count & _ItemPlaying == false)
                                        {
                                            if (CrossMediaManager.Current.State != MediaPlayerState.Playing)
                                            {
                                                c_Highlight cItem = dbresult[_j];
                                                //Subir informacion a la Coleccion de Las lecturas de Audios {Audio,LastDateofreading,MapItemTitle,Large_Img,Thumb_Img}
                                                Object[] _item = new Object[] { cItem.Audio_URL, DateTime.Now, cItem.Title, null, null };
                                                try
                                                {
                                                    if (oPlayerList.Exists(x => (string)x[0] == cItem.Audio_URL) == false)
                                                    {
                                                        oPlayerList.Add(_item);
                                                        _ItemPlaying = true;
                                                        //Reproducir 
                                                        Console.WriteLine("Archivo de Audio " + cItem.Title);
                                                        await CrossMediaManager.Current.Play(cItem.Audio_URL);
                                                    }
                                                    _j++;
                                                }
                                                catch (Exception ex)
                                                {
                                                    Console.WriteLine(ex.Message);
                                                }

                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    //Informar de le GPS del Usuario no esta Activo
                                    oMessage.Type = "Error";
                                    oMessage.Icon = "Error";
                                    oMessage.Title = oFunction.GetTranslation("Msg_System_GPS_Error_Title");
                                    oMessage.Message = oFunction.GetTranslation("Msg_System_GPS_Error_Message");
                                    oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_GPS_Error_Button_Accept");
                                    await oMessage.Message_Box();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    // Polls every 100 ms, as AudioMapRadar does, so the 150 ms window at a multiple
                    // of four seconds is not missed.
                    await Task.Delay(100);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        #region "Stop Media Radar"
        /// <summary>
        /// Stops polling without stopping the player, so a track already playing runs to its end.
        /// </summary>
        public async Task Stop()
        {
            try
            {
                System.Console.WriteLine("**** Stopping Audio Radar ****");
                Running = false;
                // The 150 ms pause gives a loop sitting in its 100 ms delay time to wake, see
                // Running false and exit before the list is cleared.
                await Task.Delay(150);
                //Eliminar los Elementos de la Coleccion
                this.oPlayerList.Clear();
                System.Console.WriteLine("**** Complete Stop Audio Radar ****");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike Stop, this halts and disposes the shared player before ending the loop, so any
        /// current audio ends at once.
        /// </summary>
        public async Task FullStop()
        {
            try
            {
                System.Console.WriteLine("**** Full Stopping Audio Radar ****");
                CrossMediaManager.Current.Stop();
                CrossMediaManager.Current.Dispose();
                Running = false;
                await Task.Delay(150);
                //Eliminar los Elementos de la Coleccion
                this.oPlayerList.Clear();
                System.Console.WriteLine("**** Full Complete Stop Audio Radar ****");
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region "Metodos de mapas y Localizacion"

        /// <summary>
        /// Keeps the items at distance at most Radius and sorts them nearest first. For example,
        /// with distances 0.015, 0.030 and 0.005 and Radius 0.020, it returns the 0.005 item and
        /// then the 0.015 item. The method contains no await, so it runs synchronously.
        /// </summary>
        public async Task<List<c_Highlight>> FilterHL(List<c_Highlight> lInput, Location Loc, double Radius)
        {
            return lInput.Where(m => oMap.Distance(m.LAT, m.LON, Loc.Latitude, Loc.Longitude) <= Radius).ToList().OrderBy(n => oMap.Distance(n.LAT, n.LON, Loc.Latitude, Loc.Longitude)).ToList();
        }
        #endregion
    }
}
