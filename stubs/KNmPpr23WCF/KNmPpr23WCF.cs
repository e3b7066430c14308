// Stand-in for the application server's IKNmPpr23WCF service: one instance a session; every session shares
// one in-memory SQLite database, where a provider is a table.
namespace KNmPpr23WCF
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using KNmPpr23BD.ServiceReference;
    using Microsoft.Data.Sqlite;

    public class KNmPpr23WCF : IKNmPpr23WCF
    {
        private static readonly SqliteConnection Database = Open();
        private string user;
        private object company;

        private static SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            return connection;
        }

        private static SqliteCommand Command(string sql, object parameters)
        {
            SqliteCommand command = Database.CreateCommand();
            command.CommandText = sql;
            object[] values = parameters as object[] ?? new[] { parameters };
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + (i + 1), values[i] ?? DBNull.Value);
            return command;
        }

        private static object[] Query(string sql, object parameters)
        {
            lock (Database)
            {
                using SqliteCommand command = Command(sql, parameters);
                using SqliteDataReader reader = command.ExecuteReader();
                List<object> rows = new List<object>();
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row.Select(value => value is DBNull ? null : value).ToArray());
                }
                return rows.ToArray();
            }
        }

        private static void Execute(string sql, object parameters)
        {
            lock (Database)
            {
                using SqliteCommand command = Command(sql, parameters);
                command.ExecuteNonQuery();
            }
        }

        private static object[] Columns(string table)
        {
            lock (Database)
            {
                using SqliteCommand command = Command("SELECT * FROM " + table + " LIMIT 0", null);
                using SqliteDataReader reader = command.ExecuteReader();
                return Enumerable.Range(0, reader.FieldCount).Select(i => (object)reader.GetName(i)).ToArray();
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            List<object> errors = new List<object>();
            foreach (object[] row in (object[])Delta)
            {
                try
                {
                    Execute("INSERT INTO " + ProviderName + " VALUES (" + string.Join(", ", row.Select((value, i) => "@p" + (i + 1))) + ")", row);
                }
                catch (SqliteException ex)
                {
                    errors.Add(ex.Message);
                }
            }
            ErrorCount = errors.Count;
            return errors.Count == 0 ? null : errors.ToArray();
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            object[] rows = Query(string.IsNullOrEmpty(CommandText) ? "SELECT * FROM " + ProviderName : CommandText, Params);
            if (Count >= 0) rows = rows.Take(Count).ToArray();
            RecsOut = rows.Length;
            return rows;
        }

        public object AS_DataRequest(string ProviderName, object[] Data) => Data;

        public object AS_GetProviderNames() =>
            string.Join(",", Query("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name", null).Select(row => ((object[])row)[0]));

        public object AS_GetParams(string ProviderName, ref object OwnerData) => Columns(ProviderName);

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) =>
            Query("SELECT * FROM " + ProviderName + " WHERE " + Columns(ProviderName)[0] + " = @p1", Row);

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) => Execute(CommandText, Params);

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            user = pDataIN?.FirstOrDefault()?.ToString();
            if (string.IsNullOrEmpty(user))
            {
                pDataOUT = null;
                pStError = "Usuario no informado";
                return 1;
            }
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return 0;
        }

        public DateTime BuscarFechaServidor() => DateTime.Now;

        public void ActualizarSalidas(string pStCodProg) { }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(program => (object)Path.Combine(Environment.CurrentDirectory, program.ToString())).ToArray();
        }

        public int GenerarRMT(object[] pDataIN) => pDataIN.Length;

        public void AsignaEmpresa(object[] pDataIN)
        {
            company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            try
            {
                pDataOUT = Query(pDataIN[0].ToString(), null);
                pStError = "";
                return 0;
            }
            catch (SqliteException ex)
            {
                pDataOUT = null;
                pStError = ex.Message;
                return 1;
            }
        }
    }
}
