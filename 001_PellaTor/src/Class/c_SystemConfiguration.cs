/*
 * Holds the app's system settings: the start point, region ids, emergency phone numbers, version
 * and update flag. Api_Index loads them from the server into the properties. Local_InsertAll
 * writes each one as a TSystemConfiguration row whose Id is its e_SystemConfiguration number and
 * whose Value is text, and Local_GetAll reads the rows back, parsing the numeric and boolean ones.
 * Local_CreateTable must have run before any row is written.
 */
using System;
using System.Collections.Generic;
using PellaTor;
using SQLite;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Linq;

namespace PellaTor.Class
{
    public class c_SystemConfiguration
    {
        private c_Local Local;
        private c_Connection Connection;
        private c_Function Func;
        private string oLanguageId;

        public Int32 StartPoint_Id { get; set; }
        public Int32 StartPoint_Type { get; set; }
        public string StartPoint_Title { get; set; }
        public double StartPoint_LAT { get; set; }
        public double StartPoint_LON { get; set; }
        public double StartPoint_Radius { get; set; }
        public Int32 Id_Language { get; set; }
        public Int32 Id_Country { get; set; }
        public Int32 Id_State { get; set; }
        public Int32 Id_City { get; set; }
        public string Phone_Police { get; set; }
        public string Phone_Fireman { get; set; }
        public string Phone_Medical { get; set; }
        public string Phone_Legal { get; set; }
        public string Phone_Panic { get; set; }
        public string Phone_Ambulance { get; set; }
        public string Phone_Medical_Assistance { get; set; }
        public Boolean AudioGuideStatus { get; set; }
        public string Version { get; set; }
        public Boolean Update { get; set; }

        public c_JsonResult Api_Result { get; set; }

        public c_SystemConfiguration()
        {
            Local = new c_Local();
            Connection = new c_Connection();
            Func = new c_Function();
            oLanguageId = Func.GetLocalLanguageId();
        }

        /// <summary>
        /// One row per setting, so every setting, numeric or not, is stored as a string.
        /// </summary>
        [SQLite.Table("TSystemConfiguration")]
        public class TSystemConfiguration
        {
            [SQLite.PrimaryKey]
            public Int32 Id { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Unlike the other methods, errors here are not caught and reach the caller.
        /// </summary>
        public void Local_CreateTable()
        {
            Local.db.CreateTable<TSystemConfiguration>();
        }

        /// <summary>
        /// Replaces any existing row with the same Id. Returns false on any error instead of
        /// throwing.
        /// </summary>
        public Boolean Local_Insert(e_SystemConfiguration Conf, string Value)
        {
            try
            {
                TSystemConfiguration item = new TSystemConfiguration();
                item.Id = (Int32)Conf;
                item.Value = Value;

                return Local.db.InsertOrReplace(item) > 0;
            }
            catch (Exception error)
            {
                return false;
            }
        }

        /// <summary>
        /// Clears all rows first, so any setting not written below is lost. Text settings are
        /// stored as they are, so a null one reads back empty and the others are still written.
        /// </summary>
        public Boolean Local_InsertAll(c_SystemConfiguration Conf)
        {
            try
            {
                // Each Local_Insert catches its own errors, so the result is false only when this
                // DeleteAll fails; a setting that fails to write still leaves the result true.
                Local.db.DeleteAll<TSystemConfiguration>();

                // Numbers and the Update flag are written with ToString and parsed back by the
                // Func helpers in Local_GetAll.
                Local_Insert(e_SystemConfiguration.StartPoint_Id, Conf.StartPoint_Id.ToString());
                Local_Insert(e_SystemConfiguration.StartPoint_Type, Conf.StartPoint_Type.ToString());
                Local_Insert(e_SystemConfiguration.StartPoint_Title, Conf.StartPoint_Title);
                Local_Insert(e_SystemConfiguration.StartPoint_LAT, Conf.StartPoint_LAT.ToString());
                Local_Insert(e_SystemConfiguration.StartPoint_LON, Conf.StartPoint_LON.ToString());
                Local_Insert(e_SystemConfiguration.StartPoint_Radius, Conf.StartPoint_Radius.ToString());
                Local_Insert(e_SystemConfiguration.Id_Language, Conf.Id_Language.ToString());
                Local_Insert(e_SystemConfiguration.Id_Country, Conf.Id_Country.ToString());
                Local_Insert(e_SystemConfiguration.Id_State, Conf.Id_State.ToString());
                Local_Insert(e_SystemConfiguration.Id_City, Conf.Id_City.ToString());
                Local_Insert(e_SystemConfiguration.Phone_Police, Conf.Phone_Police);
                Local_Insert(e_SystemConfiguration.Phone_Fireman, Conf.Phone_Fireman);
                Local_Insert(e_SystemConfiguration.Phone_Medical, Conf.Phone_Medical);
                Local_Insert(e_SystemConfiguration.Phone_Legal, Conf.Phone_Legal);
                Local_Insert(e_SystemConfiguration.Phone_Panic, Conf.Phone_Panic);
                Local_Insert(e_SystemConfiguration.Phone_Ambulance, Conf.Phone_Ambulance);
                Local_Insert(e_SystemConfiguration.Phone_Medical_Assistance, Conf.Phone_Medical_Assistance);
                Local_Insert(e_SystemConfiguration.Version, Conf.Version);
                Local_Insert(e_SystemConfiguration.Update, Conf.Update.ToString());

                return true;
            }
            catch (Exception error)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an empty string both when no row has this Id and when the read fails.
        /// </summary>
        public string Local_GetValue(e_SystemConfiguration Conf)
        {
            try
            {
                var _items = Local.db.Query<TSystemConfiguration>("SELECT * FROM [TSystemConfiguration] where Id = ?", (Int32)Conf).ToList();

                if (_items.Count > 0)
                    return _items[0].Value.ToString();
                else
                    return "";
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Reloads properties from the stored rows.
        /// </summary>
        public void Local_GetAll()
        {
            try
            {
                // For numeric and boolean settings, a missing row reaches the parse helpers as an
                // empty string; text settings simply keep that empty string.
                StartPoint_Id = Func.IntTryParse(Local_GetValue(e_SystemConfiguration.StartPoint_Id));
                StartPoint_Type = Func.IntTryParse(Local_GetValue(e_SystemConfiguration.StartPoint_Type));
                StartPoint_Title = Local_GetValue(e_SystemConfiguration.StartPoint_Title);
                StartPoint_LAT = Func.DoubleTryParse(Local_GetValue(e_SystemConfiguration.StartPoint_LAT));
                StartPoint_LON = Func.DoubleTryParse(Local_GetValue(e_SystemConfiguration.StartPoint_LON));
                StartPoint_Radius = Func.DoubleTryParse(Local_GetValue(e_SystemConfiguration.StartPoint_Radius));
                Id_Language = Func.IntTryParse(Local_GetValue(e_SystemConfiguration.Id_Language));
                Id_Country = Func.IntTryParse(Local_GetValue(e_SystemConfiguration.Id_Country));
                Id_State = Func.IntTryParse(Local_GetValue(e_SystemConfiguration.Id_State));
                Id_City = Func.IntTryParse(Local_GetValue(e_SystemConfiguration.Id_City));
                Phone_Police = Local_GetValue(e_SystemConfiguration.Phone_Police);
                Phone_Fireman = Local_GetValue(e_SystemConfiguration.Phone_Fireman);
                Phone_Medical = Local_GetValue(e_SystemConfiguration.Phone_Medical);
                Phone_Legal = Local_GetValue(e_SystemConfiguration.Phone_Legal);
                Phone_Panic = Local_GetValue(e_SystemConfiguration.Phone_Panic);                
                Phone_Ambulance = Local_GetValue(e_SystemConfiguration.Phone_Ambulance);
                Phone_Medical_Assistance = Local_GetValue(e_SystemConfiguration.Phone_Medical_Assistance);
                Version = Local_GetValue(e_SystemConfiguration.Version);
                Update = Func.BoolTryParse(Local_GetValue(e_SystemConfiguration.Update));
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// True only when at least one row was removed; an empty table and an error both give
        /// false.
        /// </summary>
        public Boolean Local_DeleteAll()
        {
            try
            {
                return Local.db.DeleteAll<TSystemConfiguration>() > 0;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes by primary key; false when no row had that Id or on error.
        /// </summary>
        public Boolean Local_Delete(e_SystemConfiguration Conf)
        {
            try
            {
                return Local.db.Delete<TSystemConfiguration>((Int32)Conf) > 0;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Requests the configuration in the phone's language and loads the first element of the
        /// returned data array. An empty array leaves the properties unchanged; exceptions,
        /// including a failed deserialize, reach the caller.
        /// </summary>
        public async Task Api_Index()
        {
            try
            {
                var values = new List<c_KeyValue>()
                {
                      new c_KeyValue() { Key = "Lang", Value = Func.GetPhoneLanguage() },
                };

                Api_Result = await Connection.Response_Get("config", values);

                List<c_SystemConfiguration> _items = new List<c_SystemConfiguration>();

                _items = JsonConvert.DeserializeObject<List<c_SystemConfiguration>>(Api_Result.data.ToString());

                if (_items.Count > 0)
                    LoadValues(_items[0]);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Copies every setting property; Api_Result and the private helpers are left as they are.
        /// </summary>
        public void LoadValues(c_SystemConfiguration pvalue)
        {
            this.StartPoint_Id = pvalue.StartPoint_Id;
            this.StartPoint_Type = pvalue.StartPoint_Type;
            this.StartPoint_Title = pvalue.StartPoint_Title;
            this.StartPoint_LAT = pvalue.StartPoint_LAT;
            this.StartPoint_LON = pvalue.StartPoint_LON;
            this.StartPoint_Radius = pvalue.StartPoint_Radius;
            this.Id_Language = pvalue.Id_Language;
            this.Id_Country = pvalue.Id_Country;
            this.Id_State = pvalue.Id_State;
            this.Id_City = pvalue.Id_City;
            this.Phone_Police = pvalue.Phone_Police;
            this.Phone_Fireman = pvalue.Phone_Fireman;
            this.Phone_Medical = pvalue.Phone_Medical;
            this.Phone_Legal = pvalue.Phone_Legal;
            this.Phone_Panic = pvalue.Phone_Panic;            
            this.Phone_Ambulance = pvalue.Phone_Ambulance;
            this.Phone_Medical_Assistance = pvalue.Phone_Medical_Assistance;
            this.Version = pvalue.Version;
            this.Update = pvalue.Update;
        }

        /// <summary>
        /// These numbers are the stored row Ids, so changing one makes existing values read back
        /// under another setting or not at all. They do not follow declaration order: Version is 16
        /// and Phone_Ambulance is 18.
        /// </summary>
        public enum e_SystemConfiguration
        {
            StartPoint_Id = 1,
            StartPoint_Type = 2,
            StartPoint_Title = 3,
            StartPoint_LAT = 4,
            StartPoint_LON = 5,
            StartPoint_Radius = 6,
            Id_Language = 7,
            Id_Country = 8,
            Id_State = 9,
            Id_City = 10,
            Phone_Police = 11,
            Phone_Fireman = 12,
            Phone_Medical = 13,
            Phone_Legal = 14,
            Phone_Panic = 15,
            Phone_Ambulance = 18,
            Phone_Medical_Assistance = 19,
            Version = 16,
            Update = 17,
        }
    }
}
