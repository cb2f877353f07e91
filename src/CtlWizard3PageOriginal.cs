using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Redemption;

namespace DuplicateRemover
{
    /// <summary>
    /// Page of the advanced wizard between the properties and the actions: the rule that picks the
    /// original of each group (most filled, oldest, last modified, or the item whose field holds a
    /// given value). The choice goes to CData.OD and CData.OD_FieldValue.
    /// </summary>
    partial class CtlWizard3PageOriginal : CtlWizardPageBase
    {
        private const string dbgMODULENAME = "CtlWizard3PageOriginal";

        /// <summary>
        /// One field of the item type that can hold a compared value, with the value type its MAPI
        /// type gives.
        /// </summary>
        private class CboFieldItem
        {
            public string Key { get; private set; }
            public string Name { get; private set; }
            public EProfileFieldValueType Type { get; private set; }

            public CboFieldItem(CCompareProperty prop, EProfileFieldValueType eType)
            {
                Key = prop.Key;
                Name = prop.Name;
                Type = eType;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        private FormWizard3 Wizard { get { return (FormWizard3)m_wizard; } }
        private FormWizard3Classes.CData Data { get { return Wizard.Data; } }

        public CtlWizard3PageOriginal(FormWizard3 wizard) : base(wizard, FormWizard3.EPageKey.Original.ToString())
        {
            InitializeComponent();
        }

        /// <summary>
        /// The value type of a property from its MAPI type (the tag's low word, or the named
        /// property's type); null for types a field value can't hold (binary and the like).
        /// Multi-valued strings are compared as their joined text.
        /// </summary>
        private static EProfileFieldValueType? GetFieldValueType(CCompareProperty prop)
        {
            int nType = (prop.MAPIPropTag != 0) ? (prop.MAPIPropTag & 0xFFFF) : prop.MAPINamedPropType;
            switch (nType)
            {
                case Props.PT_BOOLEAN: return EProfileFieldValueType.ptBoolean;
                case Props.PT_SHORT: return EProfileFieldValueType.ptShort;
                case Props.PT_LONG: return EProfileFieldValueType.ptLong;
                case Props.PT_DOUBLE: return EProfileFieldValueType.ptDouble;
                case Props.PT_SYSTIME: return EProfileFieldValueType.ptDateTime;
                case Props.PT_STRING8:
                case Props.PT_UNICODE:
                case Props.PT_MV_STRING8:
                case Props.PT_MV_UNICODE:
                    return EProfileFieldValueType.ptString;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Fills the field list with the fields of the current item type, by name.
        /// </summary>
        private void InitFields()
        {
            cboField.Items.Clear();
            CCompareProperties lstAll = Props.GetProperties(Data.ItemType.Value, false);
            List<CboFieldItem> lst = new List<CboFieldItem>();
            for (int i = 1; i <= lstAll.Count; i++)
            {
                CCompareProperty prop = lstAll[i];
                EProfileFieldValueType? eType = GetFieldValueType(prop);
                if (eType != null)
                {
                    lst.Add(new CboFieldItem(prop, eType.Value));
                }
            }
            lst.Sort((x, y) => string.Compare(x.Name, y.Name, true));
            cboField.Items.AddRange(lst.ToArray());
        }

        private CboFieldItem SelectedField
        {
            get { return cboField.SelectedItem as CboFieldItem; }
        }

        private void SelectField(string sKey)
        {
            cboField.SelectedIndex = -1;
            for (int i = 0; i < cboField.Items.Count; i++)
            {
                if (((CboFieldItem)cboField.Items[i]).Key == sKey)
                {
                    cboField.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// The value list offers Yes and No for a yes/no field; other fields take typed text. The
        /// hint tells the form of the value.
        /// </summary>
        private void RefreshValueControls()
        {
            CboFieldItem field = SelectedField;
            bool bFieldValue = optFieldValue.Checked;

            cboField.Enabled = bFieldValue;
            cboValue.Enabled = bFieldValue && field != null;

            cboValue.Items.Clear();
            if (field != null && field.Type == EProfileFieldValueType.ptBoolean)
            {
                cboValue.Items.Add(lang["cboYes"]);
                cboValue.Items.Add(lang["cboNo"]);
            }

            string sHint = string.Empty;
            if (field != null)
            {
                switch (field.Type)
                {
                    case EProfileFieldValueType.ptBoolean: sHint = lang["HintBoolean"]; break;
                    case EProfileFieldValueType.ptShort:
                    case EProfileFieldValueType.ptLong: sHint = lang["HintInteger"]; break;
                    case EProfileFieldValueType.ptDouble: sHint = lang["HintNumber"]; break;
                    case EProfileFieldValueType.ptDateTime: sHint = string.Format(lang["HintDate"], new DateTime(2020, 12, 31, 14, 30, 0).ToString("g", CultureInfo.CurrentCulture)); break;
                    case EProfileFieldValueType.ptString: sHint = lang["HintString"]; break;
                }
            }
            lblValueHint.Text = sHint;
        }

        /// <summary>
        /// The text of a stored value, as the user typed it (DisplayValue) or formatted from the
        /// value.
        /// </summary>
        private string Value2Text(CProfileFieldValue fv)
        {
            if (fv.DisplayValue != null)
                return fv.DisplayValue;
            if (fv.Value == null || fv.Type == null)
                return string.Empty;
            switch (fv.Type.Value)
            {
                case EProfileFieldValueType.ptBoolean: return (bool)fv.Value ? lang["cboYes"] : lang["cboNo"];
                case EProfileFieldValueType.ptDateTime: return ((DateTime)fv.Value).ToString("g", CultureInfo.CurrentCulture);
                default: return Convert.ToString(fv.Value, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Reads the typed text as a value of the field's type. An empty text is allowed only for
        /// a text field (it means "the field is empty").
        /// </summary>
        private bool Text2Value(string sText, EProfileFieldValueType eType, out object value)
        {
            value = null;
            sText = sText.Trim();
            CultureInfo ci = CultureInfo.CurrentCulture;
            switch (eType)
            {
                case EProfileFieldValueType.ptString:
                    value = sText;
                    return true;
                case EProfileFieldValueType.ptBoolean:
                    if (string.Compare(sText, lang["cboYes"], true) == 0 || sText == "1" || string.Compare(sText, bool.TrueString, true) == 0)
                        value = true;
                    else if (string.Compare(sText, lang["cboNo"], true) == 0 || sText == "0" || string.Compare(sText, bool.FalseString, true) == 0)
                        value = false;
                    return value != null;
                case EProfileFieldValueType.ptShort:
                    {
                        short n;
                        if (!short.TryParse(sText, NumberStyles.Integer, ci, out n)) return false;
                        value = n;
                        return true;
                    }
                case EProfileFieldValueType.ptLong:
                    {
                        int n;
                        if (!int.TryParse(sText, NumberStyles.Integer, ci, out n)) return false;
                        value = n;
                        return true;
                    }
                case EProfileFieldValueType.ptDouble:
                    {
                        double d;
                        if (!double.TryParse(sText, NumberStyles.Float | NumberStyles.AllowThousands, ci, out d)) return false;
                        value = d;
                        return true;
                    }
                case EProfileFieldValueType.ptDateTime:
                    {
                        DateTime dt;
                        if (!DateTime.TryParse(sText, ci, DateTimeStyles.AllowWhiteSpaces, out dt)) return false;
                        value = dt;
                        return true;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true if the choice is valid and stored; bOnNext shows the validation messages
        /// (Back stores what is valid without asking).
        /// </summary>
        private bool ApplyData(bool bOnNext)
        {
            try
            {
                EProfileOriginalDefinition eOD;
                if (optMostFilled.Checked)
                    eOD = EProfileOriginalDefinition.MostFilled;
                else if (optOldest.Checked)
                    eOD = EProfileOriginalDefinition.Oldest;
                else if (optLastModified.Checked)
                    eOD = EProfileOriginalDefinition.LastModified;
                else if (optFieldValue.Checked)
                    eOD = EProfileOriginalDefinition.FieldValue;
                else
                {
                    Globals.Log.Assert(false, dbgMODULENAME + ".ApplyData", "opt*.Checked");
                    return false;
                }

                if (eOD == EProfileOriginalDefinition.FieldValue)
                {
                    CboFieldItem field = SelectedField;
                    if (field == null)
                    {
                        if (bOnNext)
                            MessageBox.Show(lang["LID_VALIDATE_FIELD"], Globals.Lang["LID_TITLE"], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    object value;
                    if (!Text2Value(cboValue.Text, field.Type, out value))
                    {
                        if (bOnNext)
                        {
                            MessageBox.Show(string.Format(lang["LID_VALIDATE_VALUE"], field.Name, lblValueHint.Text), Globals.Lang["LID_TITLE"], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            cboValue.Focus();
                        }
                        return false;
                    }
                    CProfileFieldValue fv = new CProfileFieldValue();
                    fv.Key = field.Key;
                    fv.SetValue(value, field.Type);
                    fv.DisplayValue = cboValue.Text.Trim();
                    Data.OD_FieldValue.CopyFrom(fv);
                }
                else
                {
                    Data.OD_FieldValue.Clear();
                }
                Data.OD = eOD;
                return true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".ApplyData", ex);
                return false;
            }
        }

        public override void OnPageEnter()
        {
            try
            {
                Wizard.SetFormText(Data.SearchSeparatly ? 3 : 4, lang["PageCaption"]);

                // The rule is reset when the item type changed since the page stored it (a field
                // belongs to one item type); on the first visit the defaults stay.
                if (Data.OD_ItemType != Data.ItemType)
                {
                    if (Data.OD_ItemType.HasValue)
                    {
                        Data.OD = EProfileOriginalDefinition.MostFilled;
                        Data.OD_FieldValue.Clear();
                    }
                    Data.OD_ItemType = Data.ItemType;
                }

                InitFields();
                SelectField(Data.OD_FieldValue.Key);

                switch (Data.OD)
                {
                    case EProfileOriginalDefinition.Oldest:
                        optOldest.Checked = true;
                        break;
                    case EProfileOriginalDefinition.LastModified:
                        optLastModified.Checked = true;
                        break;
                    case EProfileOriginalDefinition.FieldValue:
                        optFieldValue.Checked = true;
                        break;
                    case EProfileOriginalDefinition.MostFilled:
                        optMostFilled.Checked = true;
                        break;
                    default:
                        // The automatic wizard's rules (Mails2Mails, Appointments) are not offered
                        // here; a profile holding one starts on the default.
                        optMostFilled.Checked = true;
                        break;
                }
                RefreshValueControls();
                cboValue.Text = (Data.OD == EProfileOriginalDefinition.FieldValue) ? Value2Text(Data.OD_FieldValue) : string.Empty;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnPageEnter", ex);
            }
        }

        public override bool OnWizardButtonClick(EWizardButton eBtn)
        {
            try
            {
                switch (eBtn)
                {
                    case EWizardButton.wbNext:
                        if (ApplyData(true))
                        {
                            Wizard.ShowNextPage(FormWizard3.EPageKey.Actions, false);
                        }
                        // Handled either way: an invalid choice keeps the page.
                        return true;
                    case EWizardButton.wbBack:
                        ApplyData(false);
                        return false;
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnWizardButtonClick", ex, eBtn.ToString());
                return false;
            }
        }

        private void opt_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                RadioButton opt = sender as RadioButton;
                if (opt != null)
                {
                    opt.Font = opt.Checked ? lblFontBold_.Font : Font;
                }
                RefreshValueControls();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".opt_CheckedChanged", ex);
            }
        }

        private void cboField_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                RefreshValueControls();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".cboField_SelectedIndexChanged", ex);
            }
        }
    }
}
