using System;
using System.IO;

using SQLite;

namespace PellaTor.Class
{
    /// <summary>
    /// Gives access to the app's single SQLite database file in the user's documents folder.
    /// </summary>
    public class c_Local
    {
        static SQLiteConnection pdb;

        /// <summary>
        /// db is the app's one connection, opened on first use and kept open for every caller;
        /// each read of dbAsync makes a new async connection.
        /// </summary>
        public SQLiteConnection db { get { return pdb ?? (pdb = this.GetConnection()); } }
        public SQLiteAsyncConnection dbAsync { get { return this.GetConnectionAsync(); } }

        protected string GetPath() {
            string databaseName = "DBRenreRen.db";
            var path = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), databaseName);
            return path;
        }

        public SQLiteConnection GetConnection() {
            // The second argument stores DateTime values as ticks.
            return new SQLiteConnection(this.GetPath(), true);
        }
        public SQLiteAsyncConnection GetConnectionAsync() {
            return new SQLiteAsyncConnection(this.GetPath(), true);
        }
    }
}
