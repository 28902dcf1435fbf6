/*
 * Lists, creates, updates and deletes user reviews of a site through the remote API. Each instance
 * is both a review record that Json.NET fills and the command object whose properties become
 * request parameters. The constructor reads the local user id once. List and insert send that id,
 * while update and delete identify the review by Id alone. Every call awaits the connection
 * helper, and failures come back as an empty list or false rather than an exception.
 */
using PellaTor.Class;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace PellaTor.Class
{
    public class c_Comment
    {

        #region "Properties and Objets"
        c_Connection oConnection = null;
        c_User oUser = null;
        /// <summary>
        /// Set only in the constructor, so it is fixed for the life of the instance; deserialized
        /// items also get it because Json.NET runs this parameterless constructor for each one.
        /// </summary>
        string UserId = null;

        public int Id { get; set; }
        public DateTime Date { get; set; }
        public double Score { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime Visit_Date { get; set; }
        public int Id_User { get; set; }
        public string User_Name { get; set; }
        public string User_LastName { get; set; }
        public string User_Img { get; set; }
        public string User_Img_Thumb { get; set; }
        public int User_Edit { get; set; }
        /// <summary>
        /// Sent as the Site parameter by Api_List and Api_Insert, so set it before calling either.
        /// </summary>
        public int Id_Site { get; set; }


        #endregion

        #region "Events"

        public c_Comment()
        {
            oConnection = new c_Connection();

            oUser = new c_User();

            UserId = oUser.Local_GetValue(e_User.Id);
        }
        /// <summary>
        /// Gets the a list of comments
        /// </summary>
        /// <param name="Page">Current page</param>
        /// <returns>A List of comments</returns>
        public async Task<List<c_Comment>> Api_List(int Page, CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                List<c_KeyValue> oList = new List<c_KeyValue>()
                {
                    new c_KeyValue(){Key="Page",Value=Page.ToString()},
                    new c_KeyValue(){Key="Site",Value=Id_Site.ToString()},
                    new c_KeyValue(){Key="User",Value=UserId},
                    

                };

                c_JsonResult api_result = await oConnection.Response_Get("scoreSite/list", oList, cancellationtoken);

                Api_Result = api_result;

                List<c_Comment> oReturn = new List<c_Comment>();

                // When the API reports failure, the empty list built above is returned without
                // deserializing.
                if (Api_Result.success)
                {
                    oReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<List<c_Comment>>(Api_Result.data.ToString());
                }

                return oReturn;

            }
            catch
            {

                // Any exception, including one from cancellation, is swallowed and surfaces as an
                // empty list.
                return new List<c_Comment>();
            }
        }

        /// <summary>
        /// Inserts the comment
        /// </summary>
        /// <returns>True if the comment was saved</returns>
        public async Task<bool> Api_Insert(CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                // Invariant formatting keeps the decimal point, e.g. 4.5 goes out as "4.5" even
                // where the device culture would write "4,5"; the date is sent with a 24-hour
                // clock. Title and Description must be non-null, since ToString on null throws and
                // the catch then reports false.
                List<c_KeyValue> oList = new List<c_KeyValue>()
                {
                    
                    new c_KeyValue(){Key="Score",Value=Score.ToString(CultureInfo.InvariantCulture)},
                    new c_KeyValue(){Key="Title",Value=Title.ToString()},
                    new c_KeyValue(){Key="Description",Value=Description.ToString()},
                    new c_KeyValue(){Key="Visit_Date",Value=Visit_Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)},
                    new c_KeyValue(){Key="Site",Value=Id_Site.ToString()},
                    new c_KeyValue(){Key="User",Value=UserId}
                };

                c_JsonResult api_result = await oConnection.Response_Post("scoreSite", oList, cancellationtoken);

                Api_Result = api_result;

                // Api_Result keeps the whole reply so callers can inspect more than the success
                // flag.
                return Api_Result.success;

            }
            catch
            {

                return false;
            }
        }

        /// <summary>
        /// Updates the comment
        /// </summary>
        /// <returns>True if the comment was updated</returns>
        public async Task<bool> Api_Update(CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                // Only the review's own fields and its Id are sent; Site and User are not part of
                // an update.
                List<c_KeyValue> oList = new List<c_KeyValue>()
                {
                    new c_KeyValue(){Key="Id",Value=Id.ToString()},
                    new c_KeyValue(){Key="Score",Value=Score.ToString(CultureInfo.InvariantCulture)},
                    new c_KeyValue(){Key="Title",Value=Title.ToString()},
                    new c_KeyValue(){Key="Description",Value=Description.ToString()},
                    new c_KeyValue(){Key="Visit_Date",Value=Visit_Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)}
                };

                c_JsonResult api_result = await oConnection.Response_Put("scoreSite", oList, cancellationtoken);

                Api_Result = api_result;


                return Api_Result.success;

            }
            catch
            {

                return false;
            }
        }

        /// <summary>
        /// Deletes the comment
        /// </summary>
        /// <returns>True if the comment was deleted</returns>
        public async Task<bool> Api_Delete(CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                // The list stays empty because the review Id travels in the path, e.g. Id 7 gives
                // scoreSite/7.
                List<c_KeyValue> oList = new List<c_KeyValue>()
                {

                };


                c_JsonResult api_result = await oConnection.Response_Delete("scoreSite/" + Id.ToString(), oList, cancellationtoken);


                // Unlike the other calls, this one does not store the reply in Api_Result, which
                // keeps whatever the previous call left there.
                return api_result.success;

            }
            catch
            {

                return false;
            }
        }

        public c_JsonResult Api_Result { get; set; }
        #endregion
    }
}
