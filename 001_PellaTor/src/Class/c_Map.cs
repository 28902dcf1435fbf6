/*
 * Keeps a local SQLite copy of map points of interest and draws them as pins on a Google map.
 * Local_ReLoad downloads sites, places and commerces from the API in parallel and upserts each
 * list into its own table (TSite, TPlace, TCommerce), keyed by Id. The display methods
 * Show_MapItems, Show_MapItemsAsync and Region read one table by item type. They filter it by
 * distance or by visible bounds, and by a relevance tier that tightens as the view widens. The
 * Show methods then bring the map's pins in line with the result. The remaining methods build
 * marker icons, load the map style, move the camera, configure the map and draw routes, decoding
 * Google Directions encoded polylines into positions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms.GoogleMaps;

namespace PellaTor.Class
{
    /// <summary>
    /// Each instance holds its own connection, local database wrapper, helper and message objects,
    /// plus the language id read at construction. Directions_DecodePolyline is the only static
    /// method, so every other call needs an instance.
    /// </summary>
    public class c_Map
    {
        /// <summary>
        /// Language id from GetLocalLanguageId, read once when the instance is built. Local_ReLoad
        /// parses it with Int32.Parse, so a non-numeric value makes the reload fail, and that
        /// failure is swallowed there.
        /// </summary>
        private string oLanguageId;

        /// <summary>
        /// Row shape for the TSite table, which stores site and attraction items. It holds the
        /// twenty c_MapItem fields that the transform methods copy. Id is the primary key, so
        /// upserting an item whose Id is already stored replaces that row.
        /// </summary>
        [Table("TSite")]
        public class TSite
        {
            [PrimaryKey, Column("Id")]
            public int Id { get; set; }

            [MaxLength(100)]
            public string Img { get; set; }

            [MaxLength(250)]
            public string Img_Thumb { get; set; }

            [MaxLength(250)]
            public string Img_Large { get; set; }

            /// <summary>
            /// Latitude in degrees. Pins are placed from this value, and the position lookup
            /// matches it by exact equality.
            /// </summary>
            public double LAT { get; set; }

            public double LON { get; set; }

            public double Score { get; set; }

            [MaxLength(100)]
            public string Title { get; set; }

            public int Danger { get; set; }

            [MaxLength(100)]
            public string Danger_Title { get; set; }

            public int Category { get; set; }

            [MaxLength(100)]
            public string Category_Title { get; set; }

            public string Description { get; set; }

            public double Distance { get; set; }

            [MaxLength(100)]
            public string Audio { get; set; }

            [MaxLength(250)]
            public string Audio_Url { get; set; }

            /// <summary>
            /// Compared with the zoom tiers in RelevanceFactor; only 10 passes at the widest views.
            /// </summary>
            public int Relevance { get; set; }

            /// <summary>
            /// Holds the API type code. Every query in this class filters on it after translating
            /// the enum with MapItemTypeApiTranslate.
            /// </summary>
            public int Type { get; set; }

            [MaxLength(100)]
            public string Type_Title { get; set; }

            /// <summary>
            /// Zero selects the enabled marker icon when pins are built; any other value selects
            /// the disabled icon.
            /// </summary>
            public int Lock { get; set; }
        }

        /// <summary>
        /// Same columns as TSite, for ATM, bathroom, police station and hospital items.
        /// </summary>
        [Table("TPlace")]
        public class TPlace
        {
            [PrimaryKey, Column("Id")]
            public int Id { get; set; }

            [MaxLength(100)]
            public string Img { get; set; }

            [MaxLength(250)]
            public string Img_Thumb { get; set; }

            [MaxLength(250)]
            public string Img_Large { get; set; }

            public double LAT { get; set; }

            public double LON { get; set; }

            public double Score { get; set; }

            [MaxLength(100)]
            public string Title { get; set; }

            public int Danger { get; set; }

            [MaxLength(100)]
            public string Danger_Title { get; set; }

            public int Category { get; set; }

            [MaxLength(100)]
            public string Category_Title { get; set; }

            public string Description { get; set; }

            public double Distance { get; set; }

            [MaxLength(100)]
            public string Audio { get; set; }

            [MaxLength(250)]
            public string Audio_Url { get; set; }

            public int Relevance { get; set; }

            public int Type { get; set; }

            [MaxLength(100)]
            public string Type_Title { get; set; }

            public int Lock { get; set; }
        }

        /// <summary>
        /// Same columns as TSite, for hotel and restaurant items; Radar also reads this table for
        /// BAR_DISCO.
        /// </summary>
        [Table("TCommerce")]
        public class TCommerce
        {
            [PrimaryKey, Column("Id")]
            public int Id { get; set; }

            [MaxLength(100)]
            public string Img { get; set; }

            [MaxLength(250)]
            public string Img_Thumb { get; set; }

            [MaxLength(250)]
            public string Img_Large { get; set; }

            public double LAT { get; set; }

            public double LON { get; set; }

            public double Score { get; set; }

            [MaxLength(100)]
            public string Title { get; set; }

            public int Danger { get; set; }

            [MaxLength(100)]
            public string Danger_Title { get; set; }

            public int Category { get; set; }

            [MaxLength(100)]
            public string Category_Title { get; set; }

            public string Description { get; set; }

            public double Distance { get; set; }

            [MaxLength(100)]
            public string Audio { get; set; }

            [MaxLength(250)]
            public string Audio_Url { get; set; }

            public int Relevance { get; set; }

            public int Type { get; set; }

            [MaxLength(100)]
            public string Type_Title { get; set; }

            public int Lock { get; set; }
        }

        public c_JsonResult Api_Result { get; set; }

        private c_Connection oConnection = new c_Connection();

        private c_Local oLocal = new c_Local();

        private c_Function oFunction = new c_Function();

        /// <summary>
        /// One message object is reused for every dialog this class shows. Each use sets Type,
        /// Icon, Title, Message and Button_Accept again before calling Message_Box.
        /// </summary>
        private c_Message oMessage = new c_Message();

        public c_Map()
        {
            oLanguageId = oFunction.GetLocalLanguageId();
        }

        /// <summary>
        /// Creates the three tables that the inserts and queries below work on. sqlite-net's
        /// CreateTable leaves an existing table and its rows in place, so calling this again does
        /// not lose data.
        /// </summary>
        public void Local_CreateTables()
        {
            oLocal.db.CreateTable<TSite>();
            oLocal.db.CreateTable<TPlace>();
            oLocal.db.CreateTable<TCommerce>();
        }

        /// <summary>
        /// Stores a downloaded site list one item at a time. The first failing insert ends the loop
        /// and its exception is swallowed, so earlier items stay stored and later ones are skipped.
        /// An empty list does nothing.
        /// </summary>
        public void Local_InsertSiteList(List<c_MapItem> SiteList)
        {
            try
            {
                foreach (c_MapItem oMapItem in SiteList)
                {
                    Local_InsertSite(oMapItem);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Converts the item to a TSite row and upserts it by Id, so a repeated Id overwrites the
        /// stored row. Failures propagate to the list method.
        /// </summary>
        public void Local_InsertSite(c_MapItem Site)
        {
            try
            {
                TSite oSite = Site_Transform(Site);
                oLocal.db.InsertOrReplace(oSite);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Returns every TSite row of the given type, copied into new c_MapItem objects. No
        /// matching rows gives an empty list. Exceptions propagate to Radar or Region.
        /// </summary>
        public List<c_MapItem> Local_SelecAllSite(e_MapItem Type)
        {
            try
            {
                List<c_MapItem> lMapItem = new List<c_MapItem>();

                // Rows carry the Type code sent by the API, so the enum is translated to that code
                // before comparing.
                var items = oLocal.db.Query<TSite>("SELECT * FROM [TSite] where Type = ?", oFunction.MapItemTypeApiTranslate(Type));

                foreach (var item in items)
                {
                    // Fields are copied inline here; this is the same twenty-field copy that
                    // Site_ReTransform does.
                    c_MapItem oMapItem = new c_MapItem();

                    oMapItem.Id = item.Id;
                    oMapItem.Img = item.Img;
                    oMapItem.Img_Thumb = item.Img_Thumb;
                    oMapItem.Img_Large = item.Img_Large;
                    oMapItem.LAT = item.LAT;
                    oMapItem.LON = item.LON;
                    oMapItem.Score = item.Score;
                    oMapItem.Title = item.Title;
                    oMapItem.Danger = item.Danger;
                    oMapItem.Danger_Title = item.Danger_Title;
                    oMapItem.Category = item.Category;
                    oMapItem.Category_Title = item.Category_Title;
                    oMapItem.Description = item.Description;
                    oMapItem.Distance = item.Distance;
                    oMapItem.Audio = item.Audio;
                    oMapItem.Audio_Url = item.Audio_Url;
                    oMapItem.Relevance = item.Relevance;
                    oMapItem.Type = item.Type;
                    oMapItem.Type_Title = item.Type_Title;
                    oMapItem.Lock = item.Lock;

                    lMapItem.Add(oMapItem);
                }

                return lMapItem;
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Same as Local_InsertSiteList for places: a failing insert stops the rest of the list
        /// without reporting an error.
        /// </summary>
        public void Local_InsertPlaceList(List<c_MapItem> PlaceList)
        {
            try
            {
                foreach (c_MapItem oMapItem in PlaceList)
                {
                    Local_InsertPlace(oMapItem);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Upserts one place row by Id, replacing any row with the same Id.
        /// </summary>
        public void Local_InsertPlace(c_MapItem Place)
        {
            try
            {
                TPlace oPlace = Place_Transform(Place);
                oLocal.db.InsertOrReplace(oPlace);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Same read as Local_SelecAllSite, against the TPlace table.
        /// </summary>
        public List<c_MapItem> Local_SelecAllPlace(e_MapItem Type)
        {
            try
            {
                List<c_MapItem> lMapItem = new List<c_MapItem>();

                var items = oLocal.db.Query<TPlace>("SELECT * FROM [TPlace] where Type = ?", oFunction.MapItemTypeApiTranslate(Type));

                foreach (var item in items)
                {
                    c_MapItem oMapItem = new c_MapItem();

                    oMapItem.Id = item.Id;
                    oMapItem.Img = item.Img;
                    oMapItem.Img_Thumb = item.Img_Thumb;
                    oMapItem.Img_Large = item.Img_Large;
                    oMapItem.LAT = item.LAT;
                    oMapItem.LON = item.LON;
                    oMapItem.Score = item.Score;
                    oMapItem.Title = item.Title;
                    oMapItem.Danger = item.Danger;
                    oMapItem.Danger_Title = item.Danger_Title;
                    oMapItem.Category = item.Category;
                    oMapItem.Category_Title = item.Category_Title;
                    oMapItem.Description = item.Description;
                    oMapItem.Distance = item.Distance;
                    oMapItem.Audio = item.Audio;
                    oMapItem.Audio_Url = item.Audio_Url;
                    oMapItem.Relevance = item.Relevance;
                    oMapItem.Type = item.Type;
                    oMapItem.Type_Title = item.Type_Title;
                    oMapItem.Lock = item.Lock;

                    lMapItem.Add(oMapItem);
                }

                return lMapItem;
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Same as Local_InsertSiteList for commerces: a failing insert stops the rest of the list
        /// without reporting an error.
        /// </summary>
        public void Local_InsertCommerceList(List<c_MapItem> CommerceList)
        {
            try
            {
                foreach (c_MapItem oMapItem in CommerceList)
                {
                    Local_InsertCommerce(oMapItem);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Upserts one commerce row by Id, replacing any row with the same Id.
        /// </summary>
        public void Local_InsertCommerce(c_MapItem Commerce)
        {
            try
            {
                TCommerce oCommerce = Commerce_Transform(Commerce);
                oLocal.db.InsertOrReplace(oCommerce);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Same read as Local_SelecAllSite, against the TCommerce table.
        /// </summary>
        public List<c_MapItem> Local_SelecAllCommerce(e_MapItem Type)
        {
            try
            {
                List<c_MapItem> lMapItem = new List<c_MapItem>();

                var items = oLocal.db.Query<TCommerce>("SELECT * FROM [TCommerce] where Type = ?", oFunction.MapItemTypeApiTranslate(Type));

                foreach (var item in items)
                {
                    c_MapItem oMapItem = new c_MapItem();

                    oMapItem.Id = item.Id;
                    oMapItem.Img = item.Img;
                    oMapItem.Img_Thumb = item.Img_Thumb;
                    oMapItem.Img_Large = item.Img_Large;
                    oMapItem.LAT = item.LAT;
                    oMapItem.LON = item.LON;
                    oMapItem.Score = item.Score;
                    oMapItem.Title = item.Title;
                    oMapItem.Danger = item.Danger;
                    oMapItem.Danger_Title = item.Danger_Title;
                    oMapItem.Category = item.Category;
                    oMapItem.Category_Title = item.Category_Title;
                    oMapItem.Description = item.Description;
                    oMapItem.Distance = item.Distance;
                    oMapItem.Audio = item.Audio;
                    oMapItem.Audio_Url = item.Audio_Url;
                    oMapItem.Relevance = item.Relevance;
                    oMapItem.Type = item.Type;
                    oMapItem.Type_Title = item.Type_Title;
                    oMapItem.Lock = item.Lock;

                    lMapItem.Add(oMapItem);
                }

                return lMapItem;
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Empties all three tables in order: sites, places, commerces. If one delete throws, the
        /// tables after it are left as they are and the error is swallowed.
        /// </summary>
        public void Local_Clean()
        {
            try
            {
                oLocal.db.DeleteAll<TSite>();
                oLocal.db.DeleteAll<TPlace>();
                oLocal.db.DeleteAll<TCommerce>();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Finds the stored item at an exact position, choosing the table from the type. Sites and
        /// attractions come from TSite, hotels and restaurants from TCommerce, and the four service
        /// types from TPlace. Any other type, a miss or an exception returns null. If several rows
        /// share the point, only the first is returned.
        /// </summary>
        public c_MapItem Local_GetMapItem(e_MapItem Type, Position Pos)
        {
            try
            {
                switch (Type)
                {
                    case e_MapItem.ATTRACTION:
                    case e_MapItem.SITE:

                        // Coordinates are passed as invariant-culture strings, so the decimal
                        // separator is a dot under any device locale. The comparison is exact, so
                        // Pos must carry the stored LAT and LON values, as pins built in the Show
                        // methods do.
                        List<TSite> lSite = oLocal.db.Query<TSite>("SELECT * FROM [TSite] where Type = ? and LAT = ? and LON = ?;", oFunction.MapItemTypeApiTranslate(Type), Pos.Latitude.ToString(CultureInfo.InvariantCulture), Pos.Longitude.ToString(CultureInfo.InvariantCulture));

                        if (lSite.Count > 0)
                        {
                            return Site_ReTransform(lSite[0]);
                        }
                        else
                        {
                            return null;
                        }

                    case e_MapItem.HOTEL:
                    case e_MapItem.RESTAURANT:

                        List<TCommerce> lCommerce = oLocal.db.Query<TCommerce>("SELECT * FROM [TCommerce] where Type = ? and LAT = ? and LON = ?;", oFunction.MapItemTypeApiTranslate(Type), Pos.Latitude.ToString(CultureInfo.InvariantCulture), Pos.Longitude.ToString(CultureInfo.InvariantCulture));

                        if (lCommerce.Count > 0)
                        {
                            return Commerce_ReTransform(lCommerce[0]);
                        }
                        else
                        {
                            return null;
                        }

                    case e_MapItem.BATHROOM:
                    case e_MapItem.ATM:
                    case e_MapItem.POLICE_STATION:
                    case e_MapItem.HOSPITAL:

                        List<TPlace> lPlace = oLocal.db.Query<TPlace>("SELECT * FROM [TPlace] where Type = ? and LAT = ? and LON = ?;", oFunction.MapItemTypeApiTranslate(Type), Pos.Latitude.ToString(CultureInfo.InvariantCulture), Pos.Longitude.ToString(CultureInfo.InvariantCulture));

                        if (lPlace.Count > 0)
                        {
                            return Place_ReTransform(lPlace[0]);
                        }
                        else
                        {
                            return null;
                        }

                    default:

                        return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up a site row by primary key alone, with no type filter. Returns null when the row
        /// is absent or on any error.
        /// </summary>
        public c_MapItem Local_GetMapItem_Site(int Id)
        {
            try
            {
                List<TSite> lSite = oLocal.db.Query<TSite>("SELECT * FROM [TSite] where Id = ?;", Id);

                if (lSite.Count > 0)
                {
                    return Site_ReTransform(lSite[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads TCommerce by Id but maps the rows into TSite objects. The two classes have the
        /// same column names, so every field carries over through Site_ReTransform. Returns null
        /// when absent or on error.
        /// </summary>
        public c_MapItem Local_GetMapItem_Commerce(int Id)
        {
            try
            {
                List<TSite> lCommerce = oLocal.db.Query<TSite>("SELECT * FROM [TCommerce] where Id = ?;", Id);

                if (lCommerce.Count > 0)
                {
                    return Site_ReTransform(lCommerce[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads TPlace by Id through the TSite mapping; the columns match, so every field carries
        /// over. Returns null when absent or on error.
        /// </summary>
        public c_MapItem Local_GetMapItem_Place(int Id)
        {
            try
            {
                List<TSite> lPlace = oLocal.db.Query<TSite>("SELECT * FROM [TPlace] where Id = ?;", Id);

                if (lPlace.Count > 0)
                {
                    return Site_ReTransform(lPlace[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same table choice as the position overload, keyed by type and Id. Because each query
        /// filters on both, an Id stored under another type in the same table is not returned.
        /// BAR_DISCO and other unlisted types give null, and so does any exception.
        /// </summary>
        public c_MapItem Local_GetMapItem(e_MapItem Type, int Id)
        {
            try
            {
                switch (Type)
                {
                    case e_MapItem.ATTRACTION:

                        List<TSite> lMSiteItem = oLocal.db.Query<TSite>("SELECT * FROM [TSite] where Type = ? and Id = ?;", oFunction.MapItemTypeApiTranslate(Type), Id);

                        if (lMSiteItem.Count > 0)
                        {
                            return Site_ReTransform(lMSiteItem[0]);
                        }
                        else
                        {
                            return null;
                        }

                    case e_MapItem.SITE:

                        List<TSite> lSite = oLocal.db.Query<TSite>("SELECT * FROM [TSite] where Type = ? and Id = ?;", oFunction.MapItemTypeApiTranslate(Type), Id);

                        if (lSite.Count > 0)
                        {
                            return Site_ReTransform(lSite[0]);
                        }
                        else
                        {
                            return null;
                        }

                    case e_MapItem.HOTEL:

                        List<TCommerce> lMCommerceItem = oLocal.db.Query<TCommerce>("SELECT * FROM [TCommerce] where Type = ? and Id = ?;", oFunction.MapItemTypeApiTranslate(Type), Id);

                        if (lMCommerceItem.Count > 0)
                        {
                            return Commerce_ReTransform(lMCommerceItem[0]);
                        }
                        else
                        {
                            return null;
                        }

                    case e_MapItem.RESTAURANT:

                        List<TCommerce> lCommerce = oLocal.db.Query<TCommerce>("SELECT * FROM [TCommerce] where Type = ? and Id = ?;", oFunction.MapItemTypeApiTranslate(Type), Id);

                        if (lCommerce.Count > 0)
                        {
                            return Commerce_ReTransform(lCommerce[0]);
                        }
                        else
                        {
                            return null;
                        }

                    case e_MapItem.BATHROOM:

                        List<TPlace> lMPlaceItem = oLocal.db.Query<TPlace>("SELECT * FROM [TPlace] where Type = ? and Id = ?;", oFunction.MapItemTypeApiTranslate(Type), Id);

                        if (lMPlaceItem.Count > 0)
                        {
                            return Place_ReTransform(lMPlaceItem[0]);
                        }
                        else
                        {
                            return null;
                        }

                    case e_MapItem.ATM:

                        List<TPlace> lATM = oLocal.db.Query<TPlace>("SELECT * FROM [TPlace] where Type = ? and Id = ?;", oFunction.MapItemTypeApiTranslate(Type), Id);

                        if (lATM.Count > 0)
                        {
                            return Place_ReTransform(lATM[0]);
                        }
                        else
                        {
                            return null;
                        }

                    case e_MapItem.POLICE_STATION:

                        List<TPlace> lPolice = oLocal.db.Query<TPlace>("SELECT * FROM [TPlace] where Type = ? and Id = ?;", oFunction.MapItemTypeApiTranslate(Type), Id);

                        if (lPolice.Count > 0)
                        {
                            return Place_ReTransform(lPolice[0]);
                        }
                        else
                        {
                            return null;
                        }

                    case e_MapItem.HOSPITAL:

                        List<TPlace> lHospital = oLocal.db.Query<TPlace>("SELECT * FROM [TPlace] where Type = ? and Id = ?;", oFunction.MapItemTypeApiTranslate(Type), Id);

                        if (lHospital.Count > 0)
                        {
                            return Place_ReTransform(lHospital[0]);
                        }
                        else
                        {
                            return null;
                        }

                    default:

                        return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches the site list for a state and language, sent as the State and Lang parameters.
        /// An unsuccessful response gives an empty list. Any exception, including cancellation
        /// through the token, also gives an empty list instead of propagating.
        /// </summary>
        public async Task<List<c_MapItem>> Api_GetSiteList(int IdState, int Lang, CancellationToken cancellationtoken = default)
        {
            try
            {
                List<c_KeyValue> lParameters = new List<c_KeyValue> {
                    new c_KeyValue() { Key = "State", Value = IdState.ToString() },
                    new c_KeyValue() { Key = "Lang", Value = Lang.ToString() } };

                // The three lists are fetched at the same time, so each reads its own result
                // rather than the shared Api_Result.
                c_JsonResult oResult = await oConnection.Response_Get("site/map", lParameters, cancellationtoken);

                List<c_MapItem> lMapItem = new List<c_MapItem>();

                if (oResult.success)
                {
                    // The payload is turned back into text and read as a JSON array of c_MapItem.
                    lMapItem = JsonConvert.DeserializeObject<List<c_MapItem>>(oResult.data.ToString());
                }

                return lMapItem;
            }
            catch (Exception)
            {
                return new List<c_MapItem>();
            }
        }

        /// <summary>
        /// Fetches places the same way as sites. The difference is that exceptions, including
        /// cancellation, propagate to the caller rather than becoming an empty list.
        /// </summary>
        public async Task<List<c_MapItem>> Api_GetPlaceList(int StateId, int Lang, CancellationToken cancellationtoken = default)
        {
            try
            {
                List<c_KeyValue> lParameters = new List<c_KeyValue> {
                    new c_KeyValue() { Key = "State", Value = StateId.ToString() },
                    new c_KeyValue() { Key = "Lang", Value = Lang.ToString() } };

                c_JsonResult oResult = await oConnection.Response_Get("place/map", lParameters, cancellationtoken);

                var lMapItem = new List<c_MapItem>();

                // As for sites, a failed call gives an empty list.
                if (oResult.success)
                    lMapItem = JsonConvert.DeserializeObject<List<c_MapItem>>(oResult.data.ToString());

                return lMapItem;
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Fetches commerces with the same request shape as places; exceptions propagate to the
        /// caller.
        /// </summary>
        public async Task<List<c_MapItem>> Api_GetCommerceList(int StateId, int Lang, CancellationToken cancellationtoken = default)
        {
            try
            {
                List<c_KeyValue> lParameters = new List<c_KeyValue> {
                    new c_KeyValue() { Key = "State", Value = StateId.ToString() },
                    new c_KeyValue() { Key = "Lang", Value = Lang.ToString() } };

                c_JsonResult oResult = await oConnection.Response_Get("commerce/map", lParameters, cancellationtoken);

                var lMapItem = new List<c_MapItem>();

                if (oResult.success)
                    lMapItem = JsonConvert.DeserializeObject<List<c_MapItem>>(oResult.data.ToString());

                return lMapItem;
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Refreshes the three tables from the API, but only when internet access is available;
        /// otherwise it does nothing. Rows are upserted by Id and the tables are not cleared first,
        /// so items the API no longer returns stay until Local_Clean runs. Any exception is
        /// swallowed, whether from a download, parsing the language id or cancellation.
        /// </summary>
        public async Task Local_ReLoad(CancellationToken cancellationtoken = default)
        {
            try
            {
                if (oFunction.getInternetAccess())
                {
                    // The stored system configuration supplies the state id sent with all three
                    // requests.
                    c_SystemConfiguration SystemConfiguration = new c_SystemConfiguration();
                    SystemConfiguration.Local_GetAll();

                    var SiteList = new List<c_MapItem>();
                    var PlaceList = new List<c_MapItem>();
                    var CommerceList = new List<c_MapItem>();

                    // The three downloads run in parallel and are awaited in order. A failed call
                    // returns an empty list, so the other lists are still inserted below.
                    Task<List<c_MapItem>> TaskSiteList = Task.Run(() => Api_GetSiteList(SystemConfiguration.Id_State, Int32.Parse(oLanguageId), cancellationtoken));

                    Task<List<c_MapItem>> TaskPlaceList = Task.Run(() => Api_GetPlaceList(SystemConfiguration.Id_State, Int32.Parse(oLanguageId), cancellationtoken));

                    Task<List<c_MapItem>> TaskCommerceList = Task.Run(() => Api_GetCommerceList(SystemConfiguration.Id_State, Int32.Parse(oLanguageId), cancellationtoken));

                    SiteList = await TaskSiteList;
                    PlaceList = await TaskPlaceList;
                    CommerceList = await TaskCommerceList;

                    // Inserts start only after all three downloads have finished. A download that
                    // throws therefore reaches the catch first and leaves every table untouched.
                    Local_InsertSiteList(SiteList);
                    Local_InsertPlaceList(PlaceList);
                    Local_InsertCommerceList(CommerceList);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Brings the map's pins in line with the items of one type near the camera. It keeps items
        /// within the visible diameter around the camera target that pass the relevance tier,
        /// removes pins that match none of them, then adds pins for the results. AddPin is started
        /// without being awaited, so fades overlap, with a 2 ms pause between pins.
        /// </summary>
        public async Task Show_MapItemsAsync(Xamarin.Forms.GoogleMaps.Map CurrentMap, e_MapItem Type, CancellationTokenSource Token = null)
        {
            try
            {
                Position CameraTargetPos = CurrentMap.CameraPosition.Target;

                // Fallback size of 1 km, used only while VisibleRegion is null.
                Double CameraDistance = 1;

                if (CurrentMap.VisibleRegion != null)
                {
                    // Doubles the radius to the visible diameter. For example, a 0.6 km radius
                    // gives 1.2 km, so Radar keeps items within 1.2 km whose Relevance is above 7.
                    CameraDistance = CurrentMap.VisibleRegion.Radius.Kilometers * 2;
                }

                List<c_MapItem> Result = Radar(CameraTargetPos.Latitude, CameraTargetPos.Longitude, CameraDistance, Type);

                if (CurrentMap.Pins.Count > 0)
                {
                    // The index advances only when a pin is kept, because Remove shifts the next
                    // pin into slot i.
                    for (int i = 0; i < CurrentMap.Pins.Count;)
                    {
                        Pin currPin = CurrentMap.Pins[i];

                        // A pin survives only if some result has exactly its latitude and
                        // longitude. Pins of any other type therefore match nothing here and are
                        // removed.
                        bool result = Result.Exists(b => (b.LAT == currPin.Position.Latitude && b.LON == currPin.Position.Longitude));

                        if (!result)
                        {
                            CurrentMap.Pins.Remove(currPin);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }

                // Both icons are built once per call and shared by every pin created below.
                var iconEnabled = getMarker(Type, true);

                var iconDisabled = getMarker(Type, false);

                for (int i = 0; i < Result.Count; i++)
                {
                    // The awaited pause lets the loop yield between items.
                    await Task.Delay(2);

                    c_MapItem oMapItem = Result[i];

                    Pin newPin = new Pin
                    {
                        Label = oMapItem.Title,
                        Position = new Position(oMapItem.LAT, oMapItem.LON),
                        Transparency = 0,
                        Icon = oMapItem.Lock == 0 ? iconEnabled : iconDisabled
                    };

                    if (CurrentMap.Pins.IndexOf(newPin) < 0)
                    {
                        AddPin(CurrentMap, newPin, Token);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same sync as Show_MapItemsAsync, with a 1 ms pause, but each AddPin is awaited. Pins
        /// therefore fade in one after another, roughly a quarter of a second per added pin.
        /// </summary>
        public async Task Show_MapItems(Xamarin.Forms.GoogleMaps.Map CurrentMap, e_MapItem Type, CancellationTokenSource Token = null)
        {
            try
            {
                Position CameraTargetPos = CurrentMap.CameraPosition.Target;

                Double CameraDistance = 1;

                if (CurrentMap.VisibleRegion != null)
                {
                    CameraDistance = CurrentMap.VisibleRegion.Radius.Kilometers * 2;
                }

                List<c_MapItem> Result = Radar(CameraTargetPos.Latitude, CameraTargetPos.Longitude, CameraDistance, Type);

                if (CurrentMap.Pins.Count > 0)
                {
                    for (int i = 0; i < CurrentMap.Pins.Count;)
                    {
                        Pin currPin = CurrentMap.Pins[i];

                        bool result = Result.Exists(b => (b.LAT == currPin.Position.Latitude && b.LON == currPin.Position.Longitude));

                        if (!result)
                        {
                            CurrentMap.Pins.Remove(currPin);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }

                var iconEnabled = getMarker(Type, true);

                var iconDisabled = getMarker(Type, false);

                for (int i = 0; i < Result.Count; i++)
                {
                    await Task.Delay(1);

                    c_MapItem oMapItem = Result[i];

                    Pin newPin = new Pin
                    {
                        Label = oMapItem.Title,
                        Position = new Position(oMapItem.LAT, oMapItem.LON),
                        Transparency = 0,
                        Icon = oMapItem.Lock == 0 ? iconEnabled : iconDisabled
                    };

                    if (CurrentMap.Pins.IndexOf(newPin) < 0)
                    {
                        await AddPin(CurrentMap, newPin, Token);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds the pin fully transparent and fades it in, lowering Transparency from 1 toward 0 in
        /// 0.1 steps every 25 ms, about ten steps. Each step finds the pin again by position in a
        /// copy of the collection. If the pin is removed meanwhile, Find returns null, the step
        /// throws, and the catch ends the fade without an error.
        /// </summary>
        public async Task AddPin(Xamarin.Forms.GoogleMaps.Map CurrentMap, Pin Pin, CancellationTokenSource Token)
        {
            try
            {
                Pin.Transparency = 1;

                CurrentMap.Pins.Add(Pin);

                for (float i = 1; i >= 0; i = i - 0.1f)
                {
                    await Task.Delay(25);

                    var pin = CurrentMap.Pins.ToList().Find(p => p.Position == Pin.Position);

                    pin.Transparency = i;
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// The six transform methods copy the same twenty fields one to one between c_MapItem and a
        /// table row. A field added to c_MapItem is stored only if it is also added to the row
        /// class and to both directions of the copy.
        /// </summary>
        public TSite Site_Transform(c_MapItem item)
        {
            return new TSite
            {
                Id = item.Id,
                Img = item.Img,
                Img_Thumb = item.Img_Thumb,
                Img_Large = item.Img_Large,
                LAT = item.LAT,
                LON = item.LON,
                Score = item.Score,
                Title = item.Title,
                Danger = item.Danger,
                Danger_Title = item.Danger_Title,
                Category = item.Category,
                Category_Title = item.Category_Title,
                Description = item.Description,
                Distance = item.Distance,
                Audio = item.Audio,
                Audio_Url = item.Audio_Url,
                Relevance = item.Relevance,
                Type = item.Type,
                Type_Title = item.Type_Title,
                Lock = item.Lock
            };
        }

        /// <summary>
        /// Inverse of Site_Transform, used by the lookups to return stored rows as c_MapItem.
        /// </summary>
        public c_MapItem Site_ReTransform(TSite item)
        {
            return new c_MapItem
            {
                Id = item.Id,
                Img = item.Img,
                Img_Thumb = item.Img_Thumb,
                Img_Large = item.Img_Large,
                LAT = item.LAT,
                LON = item.LON,
                Score = item.Score,
                Title = item.Title,
                Danger = item.Danger,
                Danger_Title = item.Danger_Title,
                Category = item.Category,
                Category_Title = item.Category_Title,
                Description = item.Description,
                Distance = item.Distance,
                Audio = item.Audio,
                Audio_Url = item.Audio_Url,
                Relevance = item.Relevance,
                Type = item.Type,
                Type_Title = item.Type_Title,
                Lock = item.Lock
            };
        }

        /// <summary>
        /// Builds the TPlace row that Local_InsertPlace upserts.
        /// </summary>
        public TPlace Place_Transform(c_MapItem item)
        {
            return new TPlace
            {
                Id = item.Id,
                Img = item.Img,
                Img_Thumb = item.Img_Thumb,
                Img_Large = item.Img_Large,
                LAT = item.LAT,
                LON = item.LON,
                Score = item.Score,
                Title = item.Title,
                Danger = item.Danger,
                Danger_Title = item.Danger_Title,
                Category = item.Category,
                Category_Title = item.Category_Title,
                Description = item.Description,
                Distance = item.Distance,
                Audio = item.Audio,
                Audio_Url = item.Audio_Url,
                Relevance = item.Relevance,
                Type = item.Type,
                Type_Title = item.Type_Title,
                Lock = item.Lock
            };
        }

        /// <summary>
        /// Inverse of Place_Transform, used by the place lookups.
        /// </summary>
        public c_MapItem Place_ReTransform(TPlace item)
        {
            return new c_MapItem
            {
                Id = item.Id,
                Img = item.Img,
                Img_Thumb = item.Img_Thumb,
                Img_Large = item.Img_Large,
                LAT = item.LAT,
                LON = item.LON,
                Score = item.Score,
                Title = item.Title,
                Danger = item.Danger,
                Danger_Title = item.Danger_Title,
                Category = item.Category,
                Category_Title = item.Category_Title,
                Description = item.Description,
                Distance = item.Distance,
                Audio = item.Audio,
                Audio_Url = item.Audio_Url,
                Relevance = item.Relevance,
                Type = item.Type,
                Type_Title = item.Type_Title,
                Lock = item.Lock
            };
        }

        /// <summary>
        /// Builds the TCommerce row that Local_InsertCommerce upserts.
        /// </summary>
        public TCommerce Commerce_Transform(c_MapItem item)
        {
            return new TCommerce
            {
                Id = item.Id,
                Img = item.Img,
                Img_Thumb = item.Img_Thumb,
                Img_Large = item.Img_Large,
                LAT = item.LAT,
                LON = item.LON,
                Score = item.Score,
                Title = item.Title,
                Danger = item.Danger,
                Danger_Title = item.Danger_Title,
                Category = item.Category,
                Category_Title = item.Category_Title,
                Description = item.Description,
                Distance = item.Distance,
                Audio = item.Audio,
                Audio_Url = item.Audio_Url,
                Relevance = item.Relevance,
                Type = item.Type,
                Type_Title = item.Type_Title,
                Lock = item.Lock
            };
        }

        /// <summary>
        /// Inverse of Commerce_Transform, used by the hotel and restaurant lookups.
        /// </summary>
        public c_MapItem Commerce_ReTransform(TCommerce item)
        {
            return new c_MapItem
            {
                Id = item.Id,
                Img = item.Img,
                Img_Thumb = item.Img_Thumb,
                Img_Large = item.Img_Large,
                LAT = item.LAT,
                LON = item.LON,
                Score = item.Score,
                Title = item.Title,
                Danger = item.Danger,
                Danger_Title = item.Danger_Title,
                Category = item.Category,
                Category_Title = item.Category_Title,
                Description = item.Description,
                Distance = item.Distance,
                Audio = item.Audio,
                Audio_Url = item.Audio_Url,
                Relevance = item.Relevance,
                Type = item.Type,
                Type_Title = item.Type_Title,
                Lock = item.Lock
            };
        }

        /// <summary>
        /// Radius is in kilometres and is measured from (Lat, Lon). A type with no branch below
        /// leaves lMapItem empty, so it returns an empty list.
        /// </summary>
        public List<c_MapItem> Radar(double Lat, double Lon, double Radius, e_MapItem SelectedType)
        {
            try
            {
                List<c_MapItem> lMapItem = new List<c_MapItem> { };

                if (SelectedType == e_MapItem.SITE | SelectedType == e_MapItem.ATTRACTION)
                {
                    lMapItem = Local_SelecAllSite(SelectedType);
                }
                else if (SelectedType == e_MapItem.ATM | SelectedType == e_MapItem.BATHROOM | SelectedType == e_MapItem.POLICE_STATION | SelectedType == e_MapItem.HOSPITAL)
                {
                    lMapItem = Local_SelecAllPlace(SelectedType);
                }
                else if (SelectedType == e_MapItem.HOTEL | SelectedType == e_MapItem.RESTAURANT | SelectedType == e_MapItem.BAR_DISCO)
                {
                    lMapItem = Local_SelecAllCommerce(SelectedType);
                }

                // Filters by distance, then by the relevance tier for the same Radius, then sorts
                // nearest first; each kept item is measured twice. For example, a Radius of 3 km
                // keeps items up to 3 km away whose Relevance is above 9.
                return lMapItem
                    .Where(m => (Distance(m.LAT, m.LON, Lat, Lon) <= Radius))
                    .Where(m => RelevanceFactor(Radius, m.Relevance)).ToList()
                    .OrderBy(m => Distance(m.LAT, m.LON, Lat, Lon)).ToList();
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Works like Radar, but keeps items inside the map's visible box instead of a circle. The
        /// relevance tier uses the visible radius without doubling it, unlike the Show methods, and
        /// the result is sorted by distance from the camera target. BAR_DISCO has no branch here,
        /// so it gives an empty list. A null VisibleRegion throws, and the exception is rethrown.
        /// </summary>
        public List<c_MapItem> Region(Xamarin.Forms.GoogleMaps.Map CurrentMap, e_MapItem SelectedType)
        {
            try
            {
                List<c_MapItem> lMapItem = new List<c_MapItem> { };

                // Visible radius in kilometres, used only for the relevance tier.
                Double Radius = CurrentMap.VisibleRegion.Radius.Kilometers;

                var MapCameraPosition = CurrentMap.CameraPosition.Target;

                if (SelectedType == e_MapItem.SITE | SelectedType == e_MapItem.ATTRACTION)
                {
                    lMapItem = Local_SelecAllSite(SelectedType);
                }
                else if (SelectedType == e_MapItem.ATM | SelectedType == e_MapItem.BATHROOM | SelectedType == e_MapItem.POLICE_STATION | SelectedType == e_MapItem.HOSPITAL)
                {
                    lMapItem = Local_SelecAllPlace(SelectedType);
                }
                else if (SelectedType == e_MapItem.HOTEL | SelectedType == e_MapItem.RESTAURANT)
                {
                    lMapItem = Local_SelecAllCommerce(SelectedType);
                }

                // The bounds test and the relevance test must both pass before the distance sort.
                return lMapItem
                    .Where(m => ValidRegionBounds(CurrentMap, m.LAT, m.LON) && RelevanceFactor(Radius, m.Relevance)).ToList()
                    .OrderBy(m => Distance(m.LAT, m.LON, MapCameraPosition.Latitude, MapCameraPosition.Longitude)).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Great-circle distance in kilometres between two latitude/longitude points, computed by
        /// Xamarin.Essentials. Swapping the two points gives the same result.
        /// </summary>
        public double Distance(double latA, double longA, double latB, double longB)
        {
            Location u = new Location(latA, longA);
            Location v = new Location(latB, longB);
            return Location.CalculateDistance(u, v, DistanceUnits.Kilometers);
        }

        /// <summary>
        /// Decides whether an item shows at a given view size in km. Below 0.25 every item passes.
        /// Below 0.5 Relevance must exceed 2, below 1 exceed 4, below 2 exceed 7, and below 4
        /// exceed 9; from 4 on, only exactly 10 passes. A boundary value falls into the stricter
        /// tier, so exactly 1 km needs Relevance above 7.
        /// </summary>
        public bool RelevanceFactor(double CameraDistance, int Relevance)
        {
            if (CameraDistance < 0.25)
            {
                return true;
            }
            else if (CameraDistance < 0.5)
            {
                return Relevance > 2;
            }
            else if (CameraDistance < 1)
            {
                return Relevance > 4;
            }
            else if (CameraDistance < 2)
            {
                return Relevance > 7;
            }
            else if (CameraDistance < 4)
            {
                return Relevance > 9;
            }
            else
            {
                return Relevance == 10;
            }
        }

        /// <summary>
        /// Builds the marker icon for a type: enabled picks the _enabled image, otherwise
        /// _disabled. Types without a case, such as HOSPITAL, get null.
        /// </summary>
        public BitmapDescriptor getMarker(e_MapItem type, bool enabled)
        {
            BitmapDescriptor res = null;

            var status = enabled == true ? "enabled" : "disabled";

            switch (type)
            {
                case e_MapItem.SITE:
                    res = getMarkerStream("marker_site_" + status);
                    break;

                case e_MapItem.ATTRACTION:
                    res = getMarkerStream("marker_attractive_" + status);
                    break;

                case e_MapItem.HOTEL:
                    res = getMarkerStream("marker_hotel_" + status);
                    break;

                case e_MapItem.RESTAURANT:
                    res = getMarkerStream("marker_restaurant_" + status);
                    break;

                case e_MapItem.ATM:
                    res = getMarkerStream("marker_atm_" + status);
                    break;

                case e_MapItem.BATHROOM:
                    res = getMarkerStream("marker_bathroom_" + status);
                    break;

                case e_MapItem.POLICE_STATION:
                    res = getMarkerStream("marker_police_" + status);
                    break;
            }

            return res;
        }

        /// <summary>
        /// Numbered route marker. LoadHL passes 1-based positions, so the third highlight uses the
        /// marker_route_3 image in the size chosen by getMarkerStream.
        /// </summary>
        public BitmapDescriptor getHLMarker(int Index)
        {
            return getMarkerStream("marker_route_" + Index);
        }

        /// <summary>
        /// Picks the _small image variant when the display is narrower than 1080 pixels, and _large
        /// otherwise. For example, "marker_site_enabled" becomes the resource
        /// "PellaTor.Marker.marker_site_enabled_small.png". A missing resource gives a
        /// null stream.
        /// </summary>
        public BitmapDescriptor getMarkerStream(string embeddedResource)
        {
            var res_name = embeddedResource;

            if (c_Config.DisplayWidth < 1080)
            {
                res_name = embeddedResource + "_small";
            }
            else
            {
                res_name = embeddedResource + "_large";
            }

            res_name = res_name + ".png";

            var resource_id = "PellaTor.Marker." + res_name;

            // Images are read from the assembly that defines App, so markers must be embedded
            // there under the PellaTor.Marker prefix.
            var assembly = typeof(App).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream(resource_id);

            return BitmapDescriptorFactory.FromStream(stream);
        }

        /// <summary>
        /// True when the point lies in the box spanned by the region's NearLeft and FarRight
        /// corners. Latitude counts from NearLeft inclusive up to FarRight exclusive, and longitude
        /// must lie strictly between them. For corners (10, 20) and (11, 21), the point (10, 20.5)
        /// passes but (11, 20.5) does not.
        /// </summary>
        public bool ValidRegionBounds(Xamarin.Forms.GoogleMaps.Map CurrentMap, double Lat, double Lon)
        {
            var FarLeft = CurrentMap.Region.FarLeft;
            var FarRight = CurrentMap.Region.FarRight;
            var NearLeft = CurrentMap.Region.NearLeft;
            var NearRight = CurrentMap.Region.NearRight;

            if (Lat >= NearLeft.Latitude && Lat < FarRight.Latitude && Lon > NearLeft.Longitude && Lon < FarRight.Longitude)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the map style from embedded resources by checking every resource name for
        /// Map_Style.json. If several names match, each is parsed in turn and the last one wins; if
        /// none matches, the result is null.
        /// </summary>
        public MapStyle GetMapStyle()
        {
            MapStyle Result = null;

            String mapTheme = String.Empty;

            var assembly = typeof(App).GetTypeInfo().Assembly;

            foreach (var res in assembly.GetManifestResourceNames())
            {
                if (res.Contains("Map_Style.json"))
                {
                    System.IO.Stream stream = assembly.GetManifestResourceStream(res);
                    using (var reader = new System.IO.StreamReader(stream))
                    {
                        mapTheme = reader.ReadToEnd();
                    }

                    Result = MapStyle.FromJson(mapTheme);
                }
            }

            return Result;
        }

        /// <summary>
        /// Returns the device's cached last known location without requesting a new fix;
        /// Xamarin.Essentials gives null when nothing is cached. For each failure type, it shows a
        /// dialog with a fixed English text and then rethrows the exception to the caller.
        /// </summary>
        public async Task<Location> GetLocation()
        {
            try
            {
                var tLocation = await Geolocation.GetLastKnownLocationAsync();

                return tLocation;
            }
            catch (FeatureNotSupportedException ex)
            {
                _ = ex;  // Handle not supported on device exception

                oMessage.Type = "Error";
                oMessage.Icon = "Error";
                oMessage.Title = "Error";
                oMessage.Message = "Handle not supported on device exception.";
                oMessage.Button_Accept = "Ok";
                await oMessage.Message_Box();

                throw;
            }
            catch (FeatureNotEnabledException ex)
            {
                _ = ex;  // Handle not enabled on device exception

                oMessage.Type = "Error";
                oMessage.Icon = "Error";
                oMessage.Title = "Error";
                oMessage.Message = "Handle not enabled on device exception.";
                oMessage.Button_Accept = "Ok";
                await oMessage.Message_Box();

                throw;
            }
            catch (PermissionException ex)
            {
                _ = ex;  // Handle permission exception

                oMessage.Type = "Error";
                oMessage.Icon = "Error";
                oMessage.Title = "Error";
                oMessage.Message = "Handle permission exception.";
                oMessage.Button_Accept = "Ok";
                await oMessage.Message_Box();

                throw;
            }
            catch (Exception ex)
            {
                _ = ex;  // Unable to get location

                oMessage.Type = "Error";
                oMessage.Icon = "Error";
                oMessage.Title = "Error";
                oMessage.Message = "Unable to get location.";
                oMessage.Button_Accept = "Ok";
                await oMessage.Message_Box();

                throw;
            }
        }

        /// <summary>
        /// Waits half a second, then moves the camera to a circle of Radius km around Pos, but only
        /// if GPS is enabled. Otherwise it shows the translated GPS error dialog and leaves the
        /// camera where it is.
        /// </summary>
        public async Task MoveCamera(Xamarin.Forms.GoogleMaps.Map CurrentMap, Position Pos, double Radius, bool Animation = true)
        {
            try
            {
                await Task.Delay(500);

                if (await oFunction.GetGPSEnabled())
                {
                    CurrentMap.MoveToRegion(MapSpan.FromCenterAndRadius(Pos, Xamarin.Forms.GoogleMaps.Distance.FromKilometers(Radius)), Animation);
                }
                else
                {
                    oMessage.Type = "Error";
                    oMessage.Icon = "Error";
                    oMessage.Title = oFunction.GetTranslation("Msg_System_GPS_Error_Title");
                    oMessage.Message = oFunction.GetTranslation("Msg_System_GPS_Error_Message");
                    oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_GPS_Error_Button_Accept");
                    await oMessage.Message_Box();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same as the overload above, but takes a ready-made MapSpan.
        /// </summary>
        public async Task MoveCamera(Xamarin.Forms.GoogleMaps.Map CurrentMap, MapSpan MapSpan, bool Animation)
        {
            try
            {
                await Task.Delay(500);

                if (await oFunction.GetGPSEnabled())
                {
                    CurrentMap.MoveToRegion(MapSpan, Animation);
                }
                else
                {
                    oMessage.Type = "Error";
                    oMessage.Icon = "Error";
                    oMessage.Title = oFunction.GetTranslation("Msg_System_GPS_Error_Title");
                    oMessage.Message = oFunction.GetTranslation("Msg_System_GPS_Error_Message");
                    oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_GPS_Error_Button_Accept");
                    await oMessage.Message_Box();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Draws the path as one blue line of width 5 through its points in list order; an empty
        /// list adds nothing. There is no await inside, so the task completes before the method
        /// returns.
        /// </summary>
        public async Task LoadPolyline(Xamarin.Forms.GoogleMaps.Map CurrentMap, List<c_Path> lPath)
        {
            try
            {
                if (lPath.Count > 0)
                {
                    var oPolyline = new Xamarin.Forms.GoogleMaps.Polyline
                    {
                        StrokeColor = Xamarin.Forms.Color.FromHex("#007aff"),
                        StrokeWidth = 5,
                    };

                    foreach (c_Path item in lPath)
                    {
                        oPolyline.Positions.Add(new Position(item.LAT, item.LON));
                    }

                    CurrentMap.Polylines.Add(oPolyline);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds one numbered pin per highlight, numbered from 1 in list order. It then selects the
        /// first pin in the collection, which is the first highlight only if the map had no pins
        /// before.
        /// </summary>
        public async Task LoadHL(Xamarin.Forms.GoogleMaps.Map CurrentMap, List<c_Highlight> lHL)
        {
            try
            {
                if (lHL.Count > 0)
                {
                    for (int i = 0; i < lHL.Count; i++)
                    {
                        c_Highlight item = lHL[i];

                        Pin newPin = new Pin
                        {
                            Position = new Position(item.LAT, item.LON),
                            Label = item.Title,
                            Icon = getHLMarker(i + 1)
                        };

                        CurrentMap.Pins.Add(newPin);
                    }
                    if (CurrentMap.Pins.Count > 0)
                    {
                        CurrentMap.SelectedPin = CurrentMap.Pins[0];
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a camera span covering every path and highlight point. The centre is the middle
        /// of their bounding box, and the radius is 0.8 of the distance between its corners, which
        /// is more than the half-diagonal, so the box fits with a margin. For example, points from
        /// (0, 0) to (0.01, 0.01) give centre (0.005, 0.005) and a diagonal near 1.57 km, so the
        /// radius is near 1.26 km. If both lists are empty, Min throws InvalidOperationException.
        /// </summary>
        public Xamarin.Forms.GoogleMaps.MapSpan getFixedPositionMap(List<c_Path> lPath, List<c_Highlight> lHL)
        {
            List<double> lLatitudes = new List<double>();
            List<double> lLongitudes = new List<double>();

            double MinLatitude = 0;
            double MaxLatitude = 0;

            double MinLongitude = 0;
            double MaxLongitude = 0;

            if (lPath.Count > 0)
            {
                foreach (c_Path item in lPath)
                {
                    lLatitudes.Add(item.LAT);
                    lLongitudes.Add(item.LON);
                }
            }

            if (lHL.Count > 0)
            {
                foreach (c_Highlight item in lHL)
                {
                    lLatitudes.Add(item.LAT);
                    lLongitudes.Add(item.LON);
                }
            }

            MinLatitude = lLatitudes.Min();
            MaxLatitude = lLatitudes.Max();

            MinLongitude = lLongitudes.Min();
            MaxLongitude = lLongitudes.Max();

            var PosLatitude = (MinLatitude + MaxLatitude) / 2;
            var PosLongitude = (MinLongitude + MaxLongitude) / 2;
            var PosDistance = Distance(MinLatitude, MinLongitude, MaxLatitude, MaxLongitude);
            return Xamarin.Forms.GoogleMaps.MapSpan.FromCenterAndRadius(new Position(PosLatitude, PosLongitude), Xamarin.Forms.GoogleMaps.Distance.FromKilometers(PosDistance * 0.8));
        }

        /// <summary>
        /// Sets the start camera, map style and UI controls. When MyLocationEnabled is set, it asks
        /// for location permission and then polls once a second until permission is granted and GPS
        /// is on, before turning on MyLocationEnabled. That loop has no other exit, so while either
        /// check keeps failing the task never completes. Errors are swallowed.
        /// </summary>
        public async Task ConfigureMap(Xamarin.Forms.GoogleMaps.Map CurrentMap, bool MyLocationEnabled = false)
        {
            try
            {
                Position FirstMapPosition = c_Config.FirstMapPosition;
                Double DistanceFactor = c_Config.DistanceFactor;

                // Moves to the configured start position without animation. Because MoveCamera
                // checks GPS first, a disabled GPS shows the error dialog here instead of moving.
                await MoveCamera(CurrentMap, FirstMapPosition, DistanceFactor, false);

                CurrentMap.MapStyle = GetMapStyle();
                CurrentMap.UiSettings.MyLocationButtonEnabled = false;
                CurrentMap.UiSettings.ZoomControlsEnabled = false;
                CurrentMap.UiSettings.CompassEnabled = false;

                if (MyLocationEnabled)
                {
                    oFunction.SetPermission(e_Permission.LOCATION);

                    bool flagPermissionRequested = true;

                    while (flagPermissionRequested)
                    {
                        var Resp = await oFunction.CheckPermission(e_Permission.LOCATION);

                        if (Resp)
                        {
                            Resp = await oFunction.GetGPSEnabled();
                        }

                        if (Resp)
                        {
                            CurrentMap.MyLocationEnabled = true;
                            flagPermissionRequested = false;
                        }

                        // The delay also runs after success, so the method returns about one
                        // second after both checks pass.
                        await Task.Delay(1000);
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Requests directions from posA to posB with the given travel mode, passing the app's
        /// current language code. That code comes from the CURRENT_LANGUAGE preference, whose value
        /// must parse as an integer language id. Otherwise Int32.Parse throws and the exception
        /// propagates.
        /// </summary>
        public async Task<RootObject> Directions_Root(Xamarin.Forms.GoogleMaps.Position posA, Xamarin.Forms.GoogleMaps.Position posB, String TravelMode, CancellationToken cancellationtoken = default)
        {
            try
            {
                c_Preference Pref = new c_Preference();
                Pref.Id = (int)e_Preference.CURRENT_LANGUAGE;
                Pref.Local_Index();

                c_Language Lang = new c_Language();
                Lang.Id = Int32.Parse(Pref.Value);
                Lang.Local_Select();

                // Coordinates are written as "lat,lng" with invariant culture, for example
                // "10.5,-20.25". This keeps a comma decimal separator from breaking the pair.
                List<c_KeyValue> lParameters = new List<c_KeyValue> {
                    new c_KeyValue() { Key = "origin", Value = $"{posA.Latitude.ToString(CultureInfo.InvariantCulture)},{posA.Longitude.ToString(CultureInfo.InvariantCulture)}" },
                    new c_KeyValue() { Key = "destination", Value = $"{posB.Latitude.ToString(CultureInfo.InvariantCulture)},{posB.Longitude.ToString(CultureInfo.InvariantCulture)}" },
                    new c_KeyValue() { Key = "key", Value = c_Config.MapsApiKey },
                    new c_KeyValue() { Key = "mode", Value = TravelMode },
                    new c_KeyValue() { Key = "language", Value = Lang.Code } };

                RootObject oRootObject = await oConnection.Response_Get_Directions("json", lParameters, cancellationtoken);

                return oRootObject;
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Decodes Google's encoded polyline format into positions. Each value is a run of
        /// characters: subtract 63 from each, keep its low 5 bits, and keep reading while bit 0x20
        /// is set. The low bit of the assembled number gives the sign. Values are deltas added to a
        /// running latitude and longitude in units of 0.00001 degrees. Null or empty input throws
        /// ArgumentNullException.
        /// </summary>
        public static List<Xamarin.Forms.GoogleMaps.Position> Directions_DecodePolyline(string encodedPoints)
        {
            try
            {
                if (string.IsNullOrEmpty(encodedPoints))
                {
                    throw new ArgumentNullException("encodedPoints");
                }

                char[] polylineChars = encodedPoints.ToCharArray();
                int index = 0;

                int currentLat = 0;
                int currentLng = 0;

                int next5bits;
                int sum;
                int shifter;

                List<Position> result = new List<Position>();

                // Each pass reads one latitude/longitude pair until the characters run out.
                while (index < polylineChars.Length)
                {
                    // calculate next latitude
                    sum = 0;
                    shifter = 0;
                    do
                    {
                        // For example, 'A' is 65; minus 63 gives 2, which is below 32, so the
                        // value ends here. '@' gives 1, and a chunk of 32 or more means more
                        // chunks follow.
                        next5bits = polylineChars[index++] - 63;
                        // Each chunk lands 5 bits above the previous one, least significant chunk
                        // first.
                        sum |= (next5bits & 0x1f) << shifter;
                        shifter += 5;
                    }
                    while (next5bits >= 32 && index < polylineChars.Length);

                    // If the latitude used up the last character, there is no longitude to pair
                    // with it, so that latitude is dropped.
                    if (index >= polylineChars.Length)
                        break;

                    // Odd sums are negative. For example, sum 2 gives +1, sum 1 gives ~0 = -1, and
                    // sum 3 gives ~1 = -2.
                    currentLat += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);

                    //calculate next longitude
                    sum = 0;
                    shifter = 0;
                    do
                    {
                        next5bits = polylineChars[index++] - 63;
                        sum |= (next5bits & 0x1f) << shifter;
                        shifter += 5;
                    } while (next5bits >= 32 && index < polylineChars.Length);

                    // Stops only when the text ended in the middle of a longitude. A longitude
                    // that ends exactly at the last character still yields its point.
                    if (index >= polylineChars.Length && next5bits >= 32)
                        break;

                    currentLng += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);

                    // The running totals are scaled back to degrees, so the text "AA" alone
                    // decodes to (0.00001, 0.00001).
                    Position p = new Position
                    (
                        Convert.ToDouble(currentLat) / 100000d,
                        Convert.ToDouble(currentLng) / 100000d
                    );

                    result.Add(p);
                }

                return result;
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Fetches directions and joins the decoded points of every step of leg Index in the first
        /// route, in step order. A response with no route, or an Index beyond its legs, throws and
        /// the exception propagates. A step with empty points also throws, from the decoder.
        /// </summary>
        public async Task<List<Position>> Directions_Polyline(Position posA, Position posB, String TravelMode, int Index, CancellationToken Token = default)
        {
            try
            {
                List<Position> result = new List<Position> { };

                RootObject res = await Directions_Root(posA, posB, TravelMode, Token);

                foreach (Step item in res.routes[0].legs[Index].steps)
                {
                    List<Position> aux_Step = Directions_DecodePolyline(item.polyline.points);

                    result.AddRange(aux_Step);
                }

                return result;
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Draws the given steps as one line of width 8 in the given colour, appending each step's
        /// decoded points in order. The line is added only after every step decodes, so a step with
        /// empty points throws before anything reaches the map.
        /// </summary>
        public async Task Directions_AddPolyline(Xamarin.Forms.GoogleMaps.Map CurrentMap, List<Step> lSteps, Xamarin.Forms.Color pColor)
        {
            try
            {
                var oPolyline = new Xamarin.Forms.GoogleMaps.Polyline
                {
                    StrokeColor = pColor,
                    StrokeWidth = 8,
                };

                foreach (Step item in lSteps)
                {
                    var res = Directions_DecodePolyline(item.polyline.points);

                    foreach (Position pos in res)
                    {
                        oPolyline.Positions.Add(pos);
                    }
                }

                CurrentMap.Polylines.Add(oPolyline);
            }
            catch (Exception)
            { throw; }
        }
    }
}
