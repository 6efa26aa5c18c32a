/*
 * Builds a four-page wizard in code from a tab control, a back button and a next button, whose
 * handlers move between the pages. Load and the link on the last page both hand the form to
 * Program.EstablishLocalEnvironment. The controls carry Names because tests look them up by name,
 * so renaming any of them breaks those lookups.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EC.Activacion
{
    public class FormActivacion : Form
    {
        public FormActivacion()
        {
            Text = "Activacion";
            ClientSize = new Size(400, 240);
            TabControl tabControlActivacion = new TabControl { Name = "tabControlActivacion", Size = new Size(400, 200) };
            Button buttonBack = new Button { Name = "buttonBack", Text = "Atras", Location = new Point(230, 210) };
            Button buttonNext = new Button { Name = "buttonNext", Text = "Siguiente", Location = new Point(320, 210) };
            tabControlActivacion.TabPages.Add("Inicio");
            tabControlActivacion.TabPages.Add("Solicitud");
            tabControlActivacion.TabPages.Add("Codigo 2");
            // This overload sets the page Name to tabPageEnd, which the tests use to recognise the
            // last page.
            tabControlActivacion.TabPages.Add("tabPageEnd", "Fin");
            tabControlActivacion.TabPages[2].Controls.Add(new TextBox { Name = "txtCod2", Width = 200 });
            LinkLabel linkLabelCheckChanges = new LinkLabel { Name = "linkLabelCheckChanges", Text = "Comprobar cambios", AutoSize = true };
            linkLabelCheckChanges.LinkClicked += (sender, e) => Program.EstablishLocalEnvironment(this);
            FlowLayoutPanel panelProducto = new FlowLayoutPanel { Location = new Point(0, 30), Size = new Size(390, 140), FlowDirection = FlowDirection.TopDown };
            panelProducto.Controls.AddRange(new Control[] { new Label { Name = "labelProductDescription", AutoSize = true }, new Label { Name = "labelProductFecVigHasta" }, linkLabelCheckChanges });
            tabControlActivacion.TabPages[3].Controls.AddRange(new Control[] { new Label { Text = "Producto activado" }, panelProducto });
            buttonNext.Click += (sender, e) =>
            {
                int next = tabControlActivacion.SelectedIndex + 1;
                // The text Finalizar is not set here; when it is present, next closes the form
                // instead of moving on.
                if (buttonNext.Text == "Finalizar")
                {
                    Close();
                }
                else if (next < tabControlActivacion.TabCount)
                {
                    // The target page is enabled before it is selected, so pages reached with next
                    // stay enabled after moving back.
                    tabControlActivacion.TabPages[next].Enabled = true;
                    tabControlActivacion.SelectedIndex = next;
                    buttonBack.Enabled = true;
                }
            };
            // The index drops before the test, so going from 1 to 0 disables back, while going
            // from 2 to 1 leaves it enabled.
            buttonBack.Click += (sender, e) => buttonBack.Enabled = --tabControlActivacion.SelectedIndex > 0;
            Load += (sender, e) => Program.EstablishLocalEnvironment(this);
            Controls.AddRange(new Control[] { tabControlActivacion, buttonBack, buttonNext });
        }
    }
}
