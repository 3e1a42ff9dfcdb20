/*
 * Shows a fixed-size About dialog with the assembly's product name, its version and a fixed line
 * of text, and an OK button that closes it.
 */
using System.Reflection;
using System.Windows.Forms;

namespace CyvaRex.DataViewer
{
    public class AboutDataViewer : Form
    {
        public AboutDataViewer()
        {
            Assembly assembly = typeof(AboutDataViewer).Assembly;
            Label labelAbout = new Label()
            {
                Dock = DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Text = assembly.GetCustomAttribute<AssemblyProductAttribute>().Product
                    + "\nVersion " + assembly.GetName().Version
                    + "\n\nLoads, depth, lateral position, SCoF and contrast along scratch marks."
            };
            Button buttonOk = new Button() { Text = "OK", Dock = DockStyle.Bottom };
            buttonOk.Click += (s, e) => Close();

            // The label is added before the button so the button docks first at the bottom and the
            // label fills only the space above it; reversed, the label would cover the button.
            Controls.Add(labelAbout);
            Controls.Add(buttonOk);
            // Pressing Enter clicks OK and closes the dialog.
            AcceptButton = buttonOk;
            ClientSize = new System.Drawing.Size(320, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            Text = "About";
        }
    }
}
