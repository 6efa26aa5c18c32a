/*
 * Starts a single-instance Windows Forms activation window and prepares its local state. Main
 * quits if another process with the same name is running; otherwise it runs FormActivacion.
 * EstablishLocalEnvironment takes that form and sets up local storage in order: folder, database,
 * three tables, state and action loads, then remote values. It then reads the stored activation
 * record, may replace it with the web service's current record, and sets the form's tabs, labels,
 * tooltips and buttons from the result.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using System.Diagnostics;
using System.IO;
using EC.Activacion.Bussiness;
using EC.Activacion.Entity;
using EC.Activacion.Util;

namespace EC.Activacion
{
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            string currentProcessName = Process.GetCurrentProcess().ProcessName;
            // The count includes this process, so with two copies running it is 2 and the new copy
            // returns at once.
            if (Process.GetProcesses().Count(p => p.ProcessName == currentProcessName) > 1) //Check if process already runnig
            {
                return;
            }
            // Both calls must happen before the first window is created. Compatible text rendering
            // throws if it is set later.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormActivacion());
        }

        public static void EstablishLocalEnvironment(FormActivacion formActivacion)
        {
            try
            {
                ManagerBussiness managerBussiness = new ManagerBussiness();
                ManagerWebService managerWebService = new ManagerWebService();
                // The install path is stored in shared ManagerUtil.Variables, and the database
                // folder below is built from it.
                ManagerUtil.Variables.RutaInstalacionHR = ManagerUtil.GetInstallPath();

                string rutaDatabase = ManagerUtil.Variables.RutaInstalacionHR + "\\ECBCONT\\BD\\";
                if (!Directory.Exists(rutaDatabase))
                {
                    Directory.CreateDirectory(rutaDatabase);
                }
                // The database and tables are created before LoadEstados and LoadAcciones run,
                // since those loads come after them.
                managerBussiness.CreateDataBase();
                managerBussiness.CreateLocalEnvironmentTable("sfdc_accion_sw_ecbcont_peru");
                managerBussiness.CreateLocalEnvironmentTable("sfdc_estado_sw_ecbcont_peru");
                managerBussiness.CreateLocalEnvironmentTable("sfdc_activar_det_sw_ecbcont_peru");
                managerBussiness.LoadEstados();
                managerBussiness.LoadAcciones();
                managerBussiness.UpdateRemoteValuesIfNeeded();
                TabControl tabControlActivacion = (TabControl)formActivacion.Controls["tabControlActivacion"];
                ActivationData AD = managerBussiness.GetActivationData();
                // The record is refreshed only if no process with that name runs, a local record
                // exists and the service is reachable. Offline, the local record is kept.
                if (Process.GetProcesses().Count(p => p.ProcessName == "ECB-Cont") == 0 && AD != null && managerWebService.HasConnection())
                {
                    ActivationData UAD = managerWebService.GetActivationCurrent(AD.TAX_NUMBER, AD.HOST);
                    managerBussiness.LoadActivacion(UAD);
                    // AD is read again so the form shows what LoadActivacion stored, not UAD
                    // itself.
                    AD = managerBussiness.GetActivationData();
                }
                if (AD != null)
                {
                    // ESTADO_ID 6 or 7 is handled like having no record: pages 1 to 3 are disabled
                    // and only the first page is usable.
                    if (AD.ESTADO_ID == 6 || AD.ESTADO_ID == 7)
                    {
                        tabControlActivacion.TabPages[1].Enabled = false;
                        tabControlActivacion.TabPages[2].Enabled = false;
                        tabControlActivacion.TabPages[3].Enabled = false;
                        TextBox txtCod2 = (TextBox)tabControlActivacion.TabPages[2].Controls["txtCod2"];
                        ToolTip toolTipCod2 = new ToolTip();
                        toolTipCod2.SetToolTip(txtCod2, "Ingrese aqui el Codigo 2 proporcionado por Soporte!");
                    }
                    else
                    {
                        Button buttonNext = (Button)formActivacion.Controls["buttonNext"];
                        // The lookup goes through child index 1 of page 3. If that order changes,
                        // the name lookup returns null and setting Text throws.
                        Label labelProductDescription = (Label)tabControlActivacion.TabPages[3].Controls[1].Controls["labelProductDescription"];
                        Label labelProductFecVigHasta = (Label)tabControlActivacion.TabPages[3].Controls[1].Controls["labelProductFecVigHasta"];
                        labelProductDescription.Text = AD.PRODUCT_NAME;
                        // A null FECHA_FIN leaves the label with no text.
                        labelProductFecVigHasta.Text = AD.FECHA_FIN?.ToString("dd/MM/yyyy");
                        buttonNext.Text = "Finalizar";
                        tabControlActivacion.TabPages[1].Enabled = false;
                        tabControlActivacion.TabPages[2].Enabled = false;
                        tabControlActivacion.TabPages[3].Enabled = true;
                        tabControlActivacion.SelectTab("tabPageEnd");
                    }
                }
                else
                {
                    tabControlActivacion.TabPages[1].Enabled = false;
                    tabControlActivacion.TabPages[2].Enabled = false;
                    tabControlActivacion.TabPages[3].Enabled = false;
                    TextBox txtCod2 = (TextBox)tabControlActivacion.TabPages[2].Controls["txtCod2"];
                    ToolTip toolTipCod2 = new ToolTip();
                    toolTipCod2.SetToolTip(txtCod2, "Ingrese aqui el Codigo 2 proporcionado por Soporte!");
                }
                // The control is found by its LinkLabel name and cast to Label, its base class.
                Label labelCheckChanges = (Label)tabControlActivacion.TabPages[3].Controls[1].Controls["linkLabelCheckChanges"];
                ToolTip ToolTipCheckChanges = new ToolTip();
                ToolTipCheckChanges.SetToolTip(labelCheckChanges, "Al hacer Click comprobara y registrara si hay un nuevo producto mas vigente que el actual activado!");
                Button buttonBack = (Button)formActivacion.Controls["buttonBack"];
                // Back is disabled on every path that reaches this line.
                buttonBack.Enabled = false;
            }
            catch (Exception)
            {
            }
        }
    }
}
