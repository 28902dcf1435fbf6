/*
 * Holds site rating data. c_Score pairs an icon with a value. c_ScoreSummary fetches a site's
 * average score, rating count, the counts per star level from 5 down to 1, and its comments from
 * the REST endpoint "scoreSite/summary". The summary copies the first result into itself, and
 * errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using PellaTor.Class;

using Newtonsoft.Json;


namespace PellaTor.Class
{
    public class c_Score
    {
        public String Icon { get; set; }
        public double Value { get; set; }
    }

    public class c_ScoreSummary
    {
        private c_Connection oConnection;
        private c_User oUser;
        private String UserId;

        public double Score { get; set; }
        public double Score_Count { get; set; }
        public double Score5 { get; set; }
        public double Score4 { get; set; }
        public double Score3 { get; set; }
        public double Score2 { get; set; }
        public double Score1 { get; set; }
        public int Id_Site { get; set; }
        public List<c_Comment> LComment { get; set; }
        public c_JsonResult Api_Result { get; set; }

        #region "Constructor"
        public c_ScoreSummary()
        {
            oConnection = new c_Connection();
            oUser = new c_User();
            // Reads the stored user id once when the object is built.
            UserId = oUser.Local_GetValue(e_User.Id);
        }
        #endregion

        #region "Api Rest"
        /// <summary>
        /// Id_Site must be set first. If the reply is unsuccessful or empty, the current values
        /// stay, but network and parse errors are rethrown.
        /// </summary>
        public async Task Api_Index(CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                var Parameters = new List<c_KeyValue>()
                {
                    new c_KeyValue(){ Key="Site",Value=Id_Site.ToString()}
                };
                Api_Result = await oConnection.Response_Get("scoreSite/summary", Parameters,cancellationtoken);

                var dbresult = new List<c_ScoreSummary>();
                if (Api_Result.success)
                {
                    dbresult = JsonConvert.DeserializeObject<List<c_ScoreSummary>>(Api_Result.data.ToString());
                }

                if(dbresult.Count>0)
                {
                    LoadValues(dbresult[0]);
                }

            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        public void LoadValues(c_ScoreSummary pvalue)
        {
            Score = pvalue.Score;
            Score_Count = pvalue.Score_Count;
            Score5 = pvalue.Score5;
            Score4 = pvalue.Score4;
            Score3 = pvalue.Score3;
            Score2 = pvalue.Score2;
            Score1 = pvalue.Score1;
            // Assigns the same list object, so changes made through either instance show in both.
            LComment = pvalue.LComment;
            Id_Site = pvalue.Id_Site;
        }
    }
}
