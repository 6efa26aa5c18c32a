/*
 * Stores the activation state in a local SQLite file whose path is built from
 * ManagerUtil.Variables.RutaInstalacionHR, so that value must be set before any call. Every method
 * runs through Execute, which binds its arguments in order as @p0, @p1 and so on. Catalog tables
 * get their IDs from argument order, while the activation table is read and replaced as a single
 * row.
 */
using System;
using System.Data;
using System.IO;
using EC.Activacion.Entity;
using EC.Activacion.Util;
using Mono.Data.Sqlite;

namespace EC.Activacion.Bussiness
{
    public class ManagerBussiness
    {
        const string Activacion = "sfdc_activar_det_sw_ecbcont_peru";

        /// <summary>
        /// Recomputed on each access, so a later change to RutaInstalacionHR sends every following
        /// call to another file.
        /// </summary>
        string RutaBaseDatos => Path.Combine(ManagerUtil.Variables.RutaInstalacionHR, "ECBCONT", "BD", "ecbcont.db");

        DataRowCollection Execute(string sql, params object[] values)
        {
            using (SqliteCommand command = new SqliteCommand(sql, new SqliteConnection("Data Source=" + RutaBaseDatos)))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                DataTable table = new DataTable();
                // Fill opens the closed connection itself and closes it again, and statements that
                // return no rows leave the table empty.
                new SqliteDataAdapter(command).Fill(table);
                return table.Rows;
            }
        }

        public void CreateDataBase()
        {
            if (!File.Exists(RutaBaseDatos))
            {
                SqliteConnection.CreateFile(RutaBaseDatos);
            }
        }

        public void CreateLocalEnvironmentTable(string table)
        {
            // Any name other than the activation table gets the ID/NOMBRE catalog layout, and IF
            // NOT EXISTS makes repeated calls do nothing.
            Execute("CREATE TABLE IF NOT EXISTS " + table + (table == Activacion
                ? " (TAX_NUMBER TEXT, HOST TEXT, ESTADO_ID INTEGER, PRODUCT_NAME TEXT, FECHA_FIN DATETIME)"
                : " (ID INTEGER PRIMARY KEY, NOMBRE TEXT)"));
        }

        public void LoadEstados()
        {
            // IDs follow argument order, so Activado gets 4 and Rechazado gets 7.
            LoadCatalog("sfdc_estado_sw_ecbcont_peru", "Registrado", "Solicitado", "Aprobado", "Activado", "Renovado", "Vencido", "Rechazado");
        }

        public void LoadAcciones()
        {
            LoadCatalog("sfdc_accion_sw_ecbcont_peru", "Registrar", "Solicitar", "Activar", "Renovar");
        }

        void LoadCatalog(string table, params string[] names)
        {
            for (int i = 0; i < names.Length; i++)
            {
                // ID is the primary key, so a repeated load skips IDs that already exist instead
                // of duplicating or renaming them.
                Execute("INSERT OR IGNORE INTO " + table + " VALUES (@p0, @p1)", i + 1, names[i]);
            }
        }

        public void UpdateRemoteValuesIfNeeded()
        {
            // IS NOT treats NULL as a value, so rows with no host are rewritten too.
            Execute("UPDATE " + Activacion + " SET HOST = @p0 WHERE HOST IS NOT @p0", Environment.MachineName);
        }

        public ActivationData GetActivationData()
        {
            DataRowCollection rows = Execute("SELECT * FROM " + Activacion);
            // Only the first row is read, by column position in CREATE TABLE order, and an empty
            // table yields null.
            return rows.Count == 0 ? null : new ActivationData
            {
                TAX_NUMBER = rows[0][0] as string,
                HOST = rows[0][1] as string,
                ESTADO_ID = Convert.ToInt32(rows[0][2]),
                PRODUCT_NAME = rows[0][3] as string,
                FECHA_FIN = rows[0][4] as DateTime?
            };
        }

        public void LoadActivacion(ActivationData data)
        {
            // Both statements run in one command, so the old rows are dropped before the new row
            // is added.
            Execute("DELETE FROM " + Activacion + "; INSERT INTO " + Activacion + " VALUES (@p0, @p1, @p2, @p3, @p4)",
                data.TAX_NUMBER, data.HOST, data.ESTADO_ID, data.PRODUCT_NAME, data.FECHA_FIN);
        }
    }
}
