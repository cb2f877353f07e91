using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace DuplicateRemover
{
    /// <summary>
    /// Debug window of the welcome pages (DebugButton): the current profile as its Profile XML
    /// (CProfile.ToXmlElement, with folders and searches), editable; OK reads the edited XML back
    /// into the same profile (CProfile.FromXmlElement), Cancel leaves it as it was.
    /// </summary>
    internal partial class FormDebugConfigProfile : Form
    {
        private const string dbgMODULENAME = "FormDebugConfigProfile";

        private CProfile m_profile = null;

        public FormDebugConfigProfile()
        {
            InitializeComponent();
        }

        public void Init(CProfile profile)
        {
            m_profile = profile;
            XmlDocument xml = new XmlDocument();
            XmlElement xmlProfile = profile.ToXmlElement(xml, EProfileXmlFlags.WriteHeader | EProfileXmlFlags.WriteCreateEntryID | EProfileXmlFlags.WriteFolder | EProfileXmlFlags.WriteSelected);
            if (xmlProfile == null)
                throw new Exception("CProfile.ToXmlElement failed");
            xml.AppendChild(xmlProfile);

            StringWriter sw = new StringWriter();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(sw, settings))
                xml.Save(writer);
            txtXml.Text = sw.ToString();
            txtXml.Select(0, 0);
        }

        /// <summary>
        /// The window stays open while the text is no XML or no valid profile (the reason is in
        /// the log); the profile is changed only when the whole text was read.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(txtXml.Text);
                if (!m_profile.FromXmlElement(xml.DocumentElement, m_profile.ItemType, EProfileXmlFlags.None))
                {
                    MessageBox.Show(this, "Not a valid profile (see the log)", Text);
                    return;
                }
                DialogResult = DialogResult.OK;
            }
            catch (XmlException ex)
            {
                MessageBox.Show(this, ex.Message, Text);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".btnOK_Click", ex);
            }
        }
    }
}
