/*
 * Drives the form against the real SQLite file under the assembly directory. Open resets that
 * folder, can seed one activation row, and shows the form so Load runs. The assertions then read
 * controls by Name and query the database directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EC.Activacion;
using EC.Activacion.Bussiness;
using EC.Activacion.Entity;
using EC.Activacion.Util;
using Mono.Data.Sqlite;
using Xunit;

public class FormActivacionTests
{
    static readonly string Bd = Path.Combine(ManagerUtil.GetInstallPath(), "ECBCONT", "BD");

    static FormActivacion Open(bool stored, DateTime? fechaFin = null)
    {
        // Points ManagerBussiness at the same root that Bd is built from, then deletes the folder
        // so each test starts with no database.
        ManagerUtil.Variables.RutaInstalacionHR = ManagerUtil.GetInstallPath();
        if (Directory.Exists(Bd)) Directory.Delete(Bd, true);
        if (stored)
        {
            Directory.CreateDirectory(Bd);
            ManagerBussiness managerBussiness = new ManagerBussiness();
            managerBussiness.CreateLocalEnvironmentTable("sfdc_activar_det_sw_ecbcont_peru");
            // HOST differs from this machine so the host rewrite can be seen, and ESTADO_ID 4 is
            // Activado in catalog order.
            managerBussiness.LoadActivacion(new ActivationData { TAX_NUMBER = "20123456789", HOST = "OTRA-PC", ESTADO_ID = 4, PRODUCT_NAME = "Contabilidad", FECHA_FIN = fechaFin });
        }
        FormActivacion form = new FormActivacion();
        form.Show();
        return form;
    }

    /// <summary>
    /// Searches nested controls and takes the first match, and a name that matches nothing throws.
    /// </summary>
    static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true)[0];

    static void AssertFirstPageSelected(FormActivacion form, string enabled)
    {
        TabControl tabs = Find<TabControl>(form, "tabControlActivacion");
        // Joins each page's Enabled value with spaces, so a form with only the first page enabled
        // gives "True False False False".
        Assert.Equal(enabled, string.Join(" ", tabs.TabPages.Cast<TabPage>().Select(page => page.Enabled)));
        Assert.Equal(0, tabs.SelectedIndex);
        Assert.False(Find<Button>(form, "buttonBack").Enabled);
    }

    [Fact]
    public void NoRecordFillsTheDatabaseAndNextAndBackMove()
    {
        using (FormActivacion form = Open(false))
        {
            // This is a second run after Load, and a count that stays at 11 shows that seeding
            // adds no duplicate rows.
            Program.EstablishLocalEnvironment(form);
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(Bd, "ecbcont.db")))
            {
                connection.Open();
                // 11 is 7 estados plus 4 acciones plus an empty activation table.
                Assert.Equal(11L, new SqliteCommand("SELECT (SELECT COUNT(*) FROM sfdc_estado_sw_ecbcont_peru) + (SELECT COUNT(*) FROM sfdc_accion_sw_ecbcont_peru) + COUNT(*) FROM sfdc_activar_det_sw_ecbcont_peru", connection).ExecuteScalar());
            }
            AssertFirstPageSelected(form, "True False False False");
            Button next = Find<Button>(form, "buttonNext"), back = Find<Button>(form, "buttonBack");
            // Two clicks move from 0 to 1 to 2 and enable pages 1 and 2, then two back clicks
            // return to 0.
            next.PerformClick();
            next.PerformClick();
            Assert.True(back.Enabled);
            back.PerformClick();
            back.PerformClick();
            AssertFirstPageSelected(form, "True True True False");
        }
    }

    [Theory]
    [InlineData("31/03/2027")]
    [InlineData("")]
    public void ActivatedRecordShowsTheEndPageAndFinalizarCloses(string fechaFin)
    {
        FormActivacion form = Open(true, fechaFin == "" ? (DateTime?)null : new DateTime(2027, 3, 31));
        Assert.Equal("tabPageEnd", Find<TabControl>(form, "tabControlActivacion").SelectedTab.Name);
        Assert.Equal("Contabilidad", Find<Label>(form, "labelProductDescription").Text);
        // The empty data row pairs a null FECHA_FIN with an empty label.
        Assert.Equal(fechaFin, Find<Label>(form, "labelProductFecVigHasta").Text);
        Assert.Equal(Environment.MachineName, new ManagerBussiness().GetActivationData().HOST);
        Button next = Find<Button>(form, "buttonNext");
        Assert.Equal("Finalizar", next.Text);
        next.PerformClick();
        // Calling Close on a shown modeless form disposes it.
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void RefusalOfTheServiceIsStoredAndOnlyTheFirstPageIsLaidOut()
    {
        string stub = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/activation_service.py");
        using (Process service = Process.Start(new ProcessStartInfo("python3", stub) { UseShellExecute = false }))
        {
            try
            {
                // Waits for the stub to answer, trying up to 50 times at 100 ms each, about five
                // seconds.
                for (int i = 0; i < 50 && !new ManagerWebService().HasConnection(); i++) Thread.Sleep(100);
                using (FormActivacion form = Open(true))
                {
                    // The seeded 4 is expected to become 7, which is Rechazado in catalog order.
                    Assert.Equal(7, new ManagerBussiness().GetActivationData().ESTADO_ID);
                    AssertFirstPageSelected(form, "True False False False");
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the stub process does not outlive the
                // test.
                service.Kill();
            }
        }
    }
}
