/*
 * Sets the About dialog's caption and labels from the executing assembly, using its product
 * attribute or, when that is absent, the assembly's simple name.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Help > About: the program's product name and version, read from its assembly.
    /// </summary>
    public partial class AboutBox : Form
    {
        public AboutBox()
        {
            InitializeComponent();
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
            string productName = product != null ? product.Product : assembly.GetName().Name;
            this.Text = string.Format("About {0}", productName);
            lblProduct.Text = productName;
            lblVersion.Text = string.Format("Version {0}", assembly.GetName().Version);
        }
    }
}
