/*
 * Fetches the categories of one type from the remote API in the device's language and turns the
 * JSON payload into c_Category objects. The constructor builds the connection and reads the
 * language id once. Api_List sends that id as the Lang parameter, stores the raw reply in
 * Api_Result and deserializes its data.
 */
using PellaTor.Class;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PellaTor.Class
{
    public class c_Category
    {

        #region "Properties and Objects"
        

        c_Connection oConnection = null;
        c_Function oFunction = null;
        /// <summary>
        /// Read once in the constructor, so a later language change does not affect this instance's
        /// requests.
        /// </summary>
        string oLanguageId = null;

        public int Id { get; set; }
        public string Img { get; set; }
        public string Img_Thumb { get; set; }
        public string Title { get; set; }
        #endregion

        #region "Events"

        public c_Category()
        {
            oConnection = new c_Connection();
            oFunction = new c_Function();
            oLanguageId = oFunction.GetLocalLanguageId();
        }
        /// <summary>
        /// Gets the a list of categories
        /// </summary>
        /// <param name="Type">Type of the categories</param>
        /// <returns>A List of categories</returns>
        public async Task<List<c_Category>> Api_List(int Type, CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                List<c_KeyValue> oList = new List<c_KeyValue>()
                {
                    new c_KeyValue(){Key="Lang",Value=oLanguageId}
                };

                // The type goes into the path, e.g. Type 2 requests commerceCategory/2.
                c_JsonResult api_result = await oConnection.Response_Get("commerceCategory/" + Type.ToString(), oList, cancellationtoken);

                Api_Result = api_result;

                List<c_Category> oReturn = new List<c_Category>();

                oReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<List<c_Category>>(Api_Result.data.ToString());

                return oReturn;

            }
            catch
            {

                // Unlike the other list calls, failures reach the caller instead of yielding an
                // empty list.
                throw;
            }
        }

        public c_JsonResult Api_Result { get; set; }
        #endregion
    }
}
