/*
 * Keeps one user's profile in two places: a local SQLite key-value table and the server's user
 * API. Locally, each property is a separate TUser row whose primary key is the matching e_User
 * number. Local_InsertAll writes all of them after wiping the table, and Local_GetAll reads them
 * back with one query per key. The Api_ methods build lists of c_KeyValue pairs, send them through
 * the instance's c_Connection and mostly keep the reply in Api_Result. Replies that carry user
 * data become c_User objects through Newtonsoft.Json, and LoadValues copies such an object into
 * this one.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace PellaTor.Class
{
    public class c_User
    {
        /// <summary>
        /// Each constructor call creates new helpers. That includes the instances Newtonsoft.Json
        /// builds while deserializing, because it uses the parameterless constructor.
        /// </summary>
        c_Local Local;
        c_Connection Connection;
        c_Function Func;

        public string Email { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public string FacebookID { get; set; }
        public string Img { get; set; }
        public string Img_Thumb { get; set; }
        public int Id { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// Type is sent on register and copied by LoadValues. Like DOB, it has no e_User key, so
        /// the local table never keeps it.
        /// </summary>
        public int Type { get; set; }
        public DateTime DOB { get; set; } 
        public int Gender { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
        public int Id_Country { get; set; }
        public string Country_Name { get; set; }
        public string Country_Code { get; set; }
        /// <summary>
        /// Holds the reply of the latest Api_Insert, Api_Login, Api_UpdatePassword, Api_Delete,
        /// Api_ResetPassword or Api_Index call. The two update calls keep their reply in a local
        /// variable instead.
        /// </summary>
        public c_JsonResult Api_Result { get; set; }

        public c_User()
        {
            Local = new c_Local();
            Connection = new c_Connection();
            Func = new c_Function();
        }

        /// <summary>
        /// Builds the TUser table from the attributes on the nested class; the other Local_ methods
        /// query this table.
        /// </summary>
        public void Local_CreateTable()
        {
            Local.db.CreateTable<TUser>();
        }

        /// <summary>
        /// Stores one field as a row keyed by the enum's number; for example, e_User.Email becomes
        /// row 1. InsertOrReplace overwrites any earlier row with that key, so each field holds one
        /// value. Returns true when a row was written and false on any exception.
        /// </summary>
        public bool Local_Insert(e_User Id, String Value)
        {
            try
            {
                TUser _result = new TUser();
                _result.Id = (int)Id;
                _result.Value = Value;

                return Local.db.InsertOrReplace(_result) > 0;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool Local_InsertAll(c_User User)
        {
            try
            {
                // Wiping first leaves only the rows written below, so no value from an earlier
                // user remains.
                Local.db.DeleteAll<TUser>();

                // The result of each call is not checked, so true from this method means only that
                // no exception reached the catch below.
                Local_Insert(e_User.Email, User.Email);
                Local_Insert(e_User.Name, User.Name);
                Local_Insert(e_User.LastName, User.LastName);
                // The password is not kept on the device: nothing reads it back.
                Local_Insert(e_User.Password, "");
                Local_Insert(e_User.FacebookId, User.FacebookID);
                Local_Insert(e_User.Img, User.Img);
                Local_Insert(e_User.Img_Thumb, User.Img_Thumb);
                // Numbers are stored as text and are parsed back with Func.IntTryParse in
                // Local_GetAll.
                Local_Insert(e_User.Id, User.Id.ToString());
                Local_Insert(e_User.Token, User.Token);
                Local_Insert(e_User.Gender, User.Gender.ToString());
                Local_Insert(e_User.Phone, User.Phone);
                Local_Insert(e_User.Address, User.Address);
                Local_Insert(e_User.City, User.City);
                Local_Insert(e_User.Zip, User.Zip);
                Local_Insert(e_User.Id_Country, User.Id_Country.ToString());
                Local_Insert(e_User.Country_Name, User.Country_Name);
                Local_Insert(e_User.Country_Code, User.Country_Code);

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Looks up one row by the key's number. Returns an empty string when there is no row or
        /// the query throws, so a missing value looks the same as a stored empty one. A null stored
        /// Value makes ToString throw, and the catch turns that into an empty string as well.
        /// </summary>
        public string Local_GetValue(e_User Key)
        {
            try
            {
                List<TUser> listing = Local.db.Query<TUser>(string.Format("SELECT * FROM [TUser] where Id = {0}", (int)Key));

                if (listing.Count > 0)
                {
                    return listing[0].Value.ToString();
                }

                return "";
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Refills this object from the local table with one query per field. Type and DOB keep
        /// whatever they held before, because they have no stored row. Errors are rethrown, though
        /// Local_GetValue already turns its own failures into empty strings.
        /// </summary>
        public void Local_GetAll()
        {
            try
            {
                this.Email = Local_GetValue(e_User.Email);
                this.Name = Local_GetValue(e_User.Name);
                this.LastName = Local_GetValue(e_User.LastName);
                this.Password = Local_GetValue(e_User.Password);
                this.FacebookID = Local_GetValue(e_User.FacebookId);
                this.Img = Local_GetValue(e_User.Img);
                this.Img_Thumb = Local_GetValue(e_User.Img_Thumb);
                // Numeric fields come back as text and go through Func.IntTryParse, including the
                // empty string returned for a missing row.
                this.Id = Func.IntTryParse(Local_GetValue(e_User.Id));
                this.Token = Local_GetValue(e_User.Token);
                this.Gender = Func.IntTryParse(Local_GetValue(e_User.Gender));
                this.Phone = Local_GetValue(e_User.Phone);
                this.Address = Local_GetValue(e_User.Address);
                this.City = Local_GetValue(e_User.City);
                this.Zip = Local_GetValue(e_User.Zip);
                this.Id_Country = Func.IntTryParse(Local_GetValue(e_User.Id_Country));
                this.Country_Name = Local_GetValue(e_User.Country_Name);
                this.Country_Code = Local_GetValue(e_User.Country_Code);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// True only when at least one row was removed, so an already empty table also gives false.
        /// </summary>
        public bool Local_DeleteAll()
        {
            try
            {
                return Local.db.DeleteAll<TUser>() > 0;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes one field's row by its primary key; gives false when no such row exists or the
        /// delete throws.
        /// </summary>
        public bool Local_Delete(e_User Id)
        {
            try
            {
                return Local.db.Delete<TUser>((int)Id) > 0;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Registers a user from this object's fields. On success the reply's data is parsed into a
        /// new c_User, given the same Api_Result and copied into this object with LoadValues. On
        /// failure only Api_Result changes. Exceptions are rethrown.
        /// </summary>
        public async Task Api_Insert()
        {
            try
            {
                List<c_KeyValue> _params = new List<c_KeyValue>();

                c_KeyValue _item = new c_KeyValue();
                _item.Key = "Name";
                _item.Value = Name;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "LastName";
                _item.Value = LastName;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Email";
                _item.Value = Email;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Password";
                _item.Value = Password;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Type";
                _item.Value = Type.ToString();
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Img";
                _item.Value = Img;
                _params.Add(_item);

                Api_Result = await Connection.Response_Post("user/register", _params);

                // Replaced on success; it only carries the parsed data into LoadValues.
                c_User _userdata = new c_User();

                if (Api_Result.success)
                {
                    _userdata = JsonConvert.DeserializeObject<c_User>(this.Api_Result.data.ToString());
                    _userdata.Api_Result = this.Api_Result;

                    this.LoadValues(_userdata);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike Api_Insert, returns the result instead of loading it: a new c_User built from the
        /// reply on success, or this same object on failure. In both cases the returned object's
        /// Api_Result holds the reply, so the caller checks its success flag. Exceptions are
        /// rethrown.
        /// </summary>
        public async Task<c_User> Api_Login(String user, String password)
        {
            try
            {
                c_User _userdata = new c_User();

                List<c_KeyValue> _params = new List<c_KeyValue>();

                c_KeyValue _item = new c_KeyValue();
                _item.Key = "Email";
                _item.Value = user;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Password";
                _item.Value = password;
                _params.Add(_item);

                Api_Result = await Connection.Response_Post("user/login", _params);

                // Starting from this makes a failed login return the caller's own object with its
                // Api_Result set.
                _userdata = this;
                if (Api_Result.success)
                {
                    _userdata = JsonConvert.DeserializeObject<c_User>(this.Api_Result.data.ToString());
                }

                _userdata.Api_Result = this.Api_Result;
                return _userdata;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the editable profile fields of UserData, not of this object. The reply stays in a
        /// local variable, so Api_Result is unchanged and callers get only the success flag. Any
        /// exception gives false.
        /// </summary>
        public async Task<bool> Api_Update(c_User UserData)
        {
            try
            {
                List<c_KeyValue> _params = new List<c_KeyValue>();

                c_KeyValue _item = new c_KeyValue();
                _item.Key = "Id";
                _item.Value = UserData.Id.ToString();
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Name";
                _item.Value = UserData.Name;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "LastName";
                _item.Value = UserData.LastName;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "DOB";
                // Invariant culture keeps the slash as the separator, so 5 March 1990 is sent as
                // 1990/03/05 whatever the device's culture.
                _item.Value = UserData.DOB.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Gender";
                _item.Value = UserData.Gender.ToString();
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Phone";
                _item.Value = UserData.Phone;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Address";
                _item.Value = UserData.Address;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "City";
                _item.Value = UserData.City;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Zip";
                _item.Value = UserData.Zip;
                _params.Add(_item);

                _item = new c_KeyValue();
                // The server key for the country is Id_UserCountry, not the property name
                // Id_Country.
                _item.Key = "Id_UserCountry";
                _item.Value = UserData.Id_Country.ToString();
                _params.Add(_item);

                c_JsonResult _result = await Connection.Response_Post("user/update", _params);

                return _result.success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the same fields to the same endpoint as Api_Update, but as a multipart request
        /// that also carries the picked media file.
        /// </summary>
        public async Task<bool> Api_Update_Image(c_User UserData, MediaFile _mediafile)
        {
            try
            {
                List<c_KeyValue> _params = new List<c_KeyValue>();

                c_KeyValue _item = new c_KeyValue();
                _item.Key = "Id";
                _item.Value = UserData.Id.ToString();
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Name";
                _item.Value = UserData.Name;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "LastName";
                _item.Value = UserData.LastName;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "DOB";
                _item.Value = UserData.DOB.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Gender";
                _item.Value = UserData.Gender.ToString();
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Phone";
                _item.Value = UserData.Phone;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Address";
                _item.Value = UserData.Address;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "City";
                _item.Value = UserData.City;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Zip";
                _item.Value = UserData.Zip;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Id_UserCountry";
                _item.Value = UserData.Id_Country.ToString();
                _params.Add(_item);

                c_JsonResult _result = await Connection.Response_MultipartPost("user/update", _params, _mediafile);

                return _result.success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the arguments, not this object's properties, to ask for Password to be replaced by
        /// NewPassword for the given email. The reply goes to Api_Result, and any exception gives
        /// false.
        /// </summary>
        public async Task<bool> Api_UpdatePassword(string Email, string Password, string NewPassword)
        {
            try
            {
                List<c_KeyValue> _params = new List<c_KeyValue>();

                c_KeyValue _item = new c_KeyValue();
                _item.Key = "Email";
                _item.Value = Email;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Password";
                _item.Value = Password;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Password_New";
                _item.Value = NewPassword;
                _params.Add(_item);

                Api_Result = await Connection.Response_Post("user/password", _params);

                return Api_Result.success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes by id in the path, with an empty parameter list; for example, Id 42 calls
        /// user/42. The local rows are not touched here.
        /// </summary>
        public async Task<bool> Api_Delete(int Id)
        {
            try
            {
                List<c_KeyValue> _params = new List<c_KeyValue>();

                c_JsonResult _response = await Connection.Response_Delete("user/" + Id.ToString(), _params);

                this.Api_Result = _response;

                if (Api_Result.success)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Requests a password reset for the email, sending the language id from
        /// Func.GetLocalLanguageId with it. Gives false on a failed reply or any exception.
        /// </summary>
        public async Task<bool> Api_ResetPassword(string Email)
        {
            try
            {
                List<c_KeyValue> _params = new List<c_KeyValue>();

                c_KeyValue _item = new c_KeyValue();
                _item.Key = "Email";
                _item.Value = Email;
                _params.Add(_item);

                _item = new c_KeyValue();
                _item.Key = "Lang";
                _item.Value = Func.GetLocalLanguageId();
                _params.Add(_item);

                Api_Result = await Connection.Response_Post("user/reset", _params);

                return Api_Result.success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches one user by id from user/{Id}. Returns a new c_User on success and null on a
        /// failed reply or any exception. The reply is kept in this object's Api_Result, not in the
        /// returned object.
        /// </summary>
        public async Task<c_User> Api_Index(int Id)
        {
            try
            {
                List<c_KeyValue> _params = new List<c_KeyValue>();

                c_JsonResult _response = await Connection.Response_Get("user/" + Id.ToString(), _params);

                this.Api_Result = _response;

                c_User _item = new c_User();

                if (Api_Result.success)
                {
                    _item = JsonConvert.DeserializeObject<c_User>(this.Api_Result.data.ToString());
                    return _item;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Copies every data property from pvalue, including Type and DOB. Api_Result and the
        /// helper objects are not copied; this instance keeps its own.
        /// </summary>
        public void LoadValues(c_User pvalue)
        {
            this.Email = pvalue.Email;
            this.Name = pvalue.Name;
            this.LastName = pvalue.LastName;
            this.Password = pvalue.Password;
            this.FacebookID = pvalue.FacebookID;
            this.Img = pvalue.Img;
            this.Img_Thumb = pvalue.Img_Thumb;
            this.Id = pvalue.Id;
            this.Token = pvalue.Token;
            this.Type = pvalue.Type;
            this.DOB = pvalue.DOB;
            this.Gender = pvalue.Gender;
            this.Phone = pvalue.Phone;
            this.Address = pvalue.Address;
            this.City = pvalue.City;
            this.Zip = pvalue.Zip;
            this.Id_Country = pvalue.Id_Country;
            this.Country_Name = pvalue.Country_Name;
            this.Country_Code = pvalue.Country_Code;
        }

        /// <summary>
        /// Storage row for one field: Id is the e_User number and Value is the field as text, so
        /// the table holds at most one row per enum member.
        /// </summary>
        [SQLite.Table("TUser")]
        public class TUser
        {
            [SQLite.PrimaryKey]
            public int Id { get; set; }
            public string Value { get; set; }
        }
    }
}
