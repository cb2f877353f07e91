/*
 * Shows the progress of a duplicate, junk-contact or similar-contact run and also drives that run.
 * OnPageEnter picks the heading for the mode, resets the display through Init and starts a
 * one-shot timer. The timer's handler, OnAfterPageEnter, calls the search and processing engines
 * and passes them this page as the IWizardProgress. OnChange turns the counters in Wizard.fp into
 * a bar value, a percentage and the texts of the caption and label. DoEvents decides when to pump
 * messages. While the run is active, m_bFormClosingMsgbox makes OnWizardClosing block every close;
 * a confirmed close sets Progress_bCancelling instead, and the run checks that flag after each
 * step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using Redemption;
using DuplicateRemover.Properties;

namespace DuplicateRemover
{
	internal partial class CtlWizardPageProgress: CtlWizardPageBase, IWizardProgress
	{
		const string dbgMODULENAME = "CtlWizardPageProgress";

		public CtlWizardPageProgress(CtlWizardBase wizard, string key)
		: base(wizard, key)
		{
			InitializeComponent();
		    // Clears the placeholder path set in the designer until ctlFolder_Refresh supplies the
		    // real one.
		    ctlFolder.FolderPath = "";
		    // True for OS major version 6 and later; on these systems OnChange sets the bar one
		    // step below its target before setting the target itself.
		    m_bVista = (Environment.OSVersion.Version.Major >= 6);
		    
		    // Both timestamps start out equal, so the interval that DoEvents measures starts at
		    // zero.
		    m_dt1 = DateTime.Now;
		    m_dt2 = m_dt1;
		    picBanner.Cursor = DuplicateRemover.WinApi.CursorHand;
		}

	    public override void OnPageLocalized()
	    {
            // Replaces the banner image chosen in the designer with the one held by
            // CtlWizardPageBase.
            picBanner.Image = CtlWizardPageBase.FreeVersionBanner_784x80;
	    }

		public override void OnPageEnter ()
		{
			try
			{
				// Next and Debug are hidden while the run is active; OnPageLeave shows them again.
				m_wizard.GetWizardButton(EWizardButton.wbNext).Visible = false;
				m_wizard.GetWizardButton(EWizardButton.wbDebug).Visible = false;

				// All five headings sit at the same spot, and at most one of them is visible for
				// the current mode.
				lblFolder.Visible = Wizard.fp.nMode == EWizardMode.Normal;
				lblFolderMC.Visible = Wizard.fp.nMode == EWizardMode.MergeConflicts;
				lblFolderJC.Visible = Wizard.fp.nMode == EWizardMode.JunkContacts;
				lblFolderSC.Visible = Wizard.fp.nMode == EWizardMode.SimilarContacts;
				lblFolderSCSel.Visible = Wizard.fp.nMode == EWizardMode.SimilarContactsSel;

				ctlFolder_Refresh();

			    ((IWizardProgress)this).Init();
			    // The timer has an interval of 1 ms, so OnPageEnter returns before the
			    // long-running work in OnAfterPageEnter begins.
			    tmrOnAfterPageEnter.Enabled = true;
			}
			catch (Exception exc)
			{
				Globals.Log.Error ("CtlWizardPageProgress.OnPageEnter", exc);
			}
		}

		private void CtlWizardPageProgress_Load (object sender, EventArgs e)
		{
			Globals.Log.Info3(dbgMODULENAME, "Load");
		}

		#region IWizardProgress Members

		Form IWizardProgress.GetWizard ()
		{
			return m_wizard;
		}

		void IWizardProgress.Pause ()
		{
		}

		void IWizardProgress.Resume ()
		{
		}

		void IWizardProgress.Init ()
		{
		    m_nProgressPercent = 0;
		    m_bNeedsRedraw = true;
			try
			{
				// A zero result from Globals.Lib.GetRest counts as licensed, and the FV texts are
				// used; any other value selects the TV (trial) texts.
				bool	bLicensed = (Globals.Lib.GetRest() == 0);

                // A Progress_iSearch of 0 or 1 uses the single-pass caption. A higher value uses
                // FormCaption2 with "{2}" replaced by the pass number; for example, 3 turns "{2}"
                // into "3". "{PN}" always becomes the product name.
                if (Wizard.fp.Progress_iSearch <= 1)
                {
                    m_sProgressTitleFmt = lang["FormCaption"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
                }
                else
                {
                    m_sProgressTitleFmt = Replace(lang["FormCaption2"], "{2}",
                                                  Wizard.fp.Progress_iSearch.ToString()).
                                                  Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
                }

                // "%d" is a plain text placeholder swapped for the percentage, not a printf
                // format. The local Replace helper treats a null text as "".
                m_wizard.Text = Replace(m_sProgressTitleFmt, "%d", m_nProgressPercent.ToString());

			    if (bLicensed)
			    {
                    if (Wizard.fp.Progress_iSearch <= 1)
                    {
                        m_sProgressFmt = lang["ProgressFV"];
                    }
                    else
                    {
                        m_sProgressFmt = Replace(lang["ProgressFV2"], "{2}", Wizard.fp.Progress_iSearch.ToString());
                    }
			    }
                else
                {
                    if (Wizard.fp.Progress_iSearch <= 1)
                    {
                        m_sProgressFmt = lang["ProgressTV"];
                    }
                    else
                    {
                        m_sProgressFmt = Replace(lang["ProgressTV2"], "{2}", Wizard.fp.Progress_iSearch.ToString());
                    }
			    }

                // The junk and similar-contact modes override the licensed/trial choice. Junk mode
                // uses ProgressJC2 during processing and ProgressJC1 in every other phase.
                if (Wizard.fp.nMode == EWizardMode.JunkContacts)
                {
                    if (Wizard.fp.Progress_nMode != DuplicateRemover.EProgressMode.epmProcessing)
                    {
                        m_sProgressFmt = lang["ProgressJC1"];
                    }
                    else
                    {
                        m_sProgressFmt = lang["ProgressJC2"];
                    }
                }

                if (Wizard.fp.nMode == EWizardMode.SimilarContacts ||
                    Wizard.fp.nMode == EWizardMode.SimilarContactsSel)
                {
                    m_sProgressFmt = lang["ProgressSC"];
                }

                lblProgress.Text = Replace(m_sProgressFmt, "%d", m_nProgressPercent.ToString());

				// A maximum of 1000 gives the bar a resolution of 0.1 percent, while the texts
				// show whole percents.
				ctlProgress.Maximum = MAX_VALUE;
				ctlProgress.Value = 0;
				m_nProgressValue = 0;
				
				UpdateTrialControls ();

			    // Resets the counters, then calls OnChange to recompute. With the counters at
			    // zero, OnChange normally computes value 0, which matches m_nProgressValue, so the
			    // bar and texts stay unchanged.
			    Wizard.fp.Progress_SearchCur = 0;
			    Wizard.fp.Progress_ProcessCur = 0;
		
			    ((IWizardProgress)this).OnChange();
			}
			catch (Exception exc)
			{
				Globals.Log.Error ("CtlWizardPageProgress.IWizardProgress.Init", exc);
			}
		}

		private void UpdateTrialControls ()
		{
		    m_bNeedsRedraw = true;
			try
			{
				// Repeats the format selection done in Init, so a change of license after
				// activation also updates m_sProgressFmt.
				bool	bLicensed = (Globals.Lib.GetRest() == 0);

				// m_bProgressTrial controls whether OnChange halves the search fraction.
				m_bProgressTrial = ! bLicensed;
				picBanner.Visible = ! bLicensed;

			    if (bLicensed)
			    {
                    if (Wizard.fp.Progress_iSearch <= 1)
                    {
                        m_sProgressFmt = lang["ProgressFV"];
                    }
                    else
                    {
                        m_sProgressFmt = Replace(lang["ProgressFV2"], "{2}", Wizard.fp.Progress_iSearch.ToString());
                    }
			    }
                else
                {
                    if (Wizard.fp.Progress_iSearch <= 1)
                    {
                        m_sProgressFmt = lang["ProgressTV"];
                    }
                    else
                    {
                        m_sProgressFmt = Replace(lang["ProgressTV2"], "{2}", Wizard.fp.Progress_iSearch.ToString());
                    }
			    }

                if (Wizard.fp.nMode == EWizardMode.JunkContacts)
                {
                    if (Wizard.fp.Progress_nMode != DuplicateRemover.EProgressMode.epmProcessing)
                    {
                        m_sProgressFmt = lang["ProgressJC1"];
                    }
                    else
                    {
                        m_sProgressFmt = lang["ProgressJC2"];
                    }
                }

                if (Wizard.fp.nMode == EWizardMode.SimilarContacts ||
                    Wizard.fp.nMode == EWizardMode.SimilarContactsSel)
                {
                    m_sProgressFmt = lang["ProgressSC"];
                }

				lblProgress.Text = Replace (m_sProgressFmt, "%d", m_nProgressPercent.ToString());

				lblNoteFV_Update ();

				// Activate is shown only for trial runs and stays disabled during the run;
				// OnPageLeave enables it again.
				m_wizard.GetWizardButton(EWizardButton.wbActivate).Visible = ! bLicensed;
				m_wizard.GetWizardButton(EWizardButton.wbActivate).Enabled = false;
				m_wizard.UpdateLayout ();
			}
			catch (Exception exc)
			{
				Globals.Log.Error("CtlWizardPageProgress.UpdateTrialControls", exc);
			}
		}

	    private bool IsJunkMode
		{
		    get { return Wizard.fp.nMode == EWizardMode.JunkContacts; }
		}

		private bool IsSimilarMode
		{
            get { return Wizard.fp.nMode == EWizardMode.SimilarContacts ||
                         Wizard.fp.nMode == EWizardMode.SimilarContactsSel; }
		}

		private bool IsOtherMode
		{
			get { return ! IsJunkMode && !IsSimilarMode; }
		}

		private void lblNoteFV_Update()
		{
		    bool bLicensed = (Globals.Lib.GetRest() == 0);
			// With bFreeBackup false, a licensed run shows lblNoteFV in the modes that are neither
			// junk nor similar, and lblNoteFVJC in junk mode. Trial runs and similar-contact runs
			// show no note.
			bool	bFreeBackup = false;	// obsolete
		
            lblNoteFV.Visible   = (bLicensed && IsOtherMode && !bFreeBackup);
			lblNoteFVJC.Visible = (bLicensed && IsJunkMode  && !bFreeBackup);
			lblNoteFVFB.Visible = (bLicensed && bFreeBackup);
		}

		void IWizardProgress.OnChange ()
		{
		    double dPercent;
			// bJunk covers both the junk mode and the two similar-contact modes; in all three,
			// progress uses the full 0–1 range per phase.
			bool	bJunk = (Wizard.fp.nMode == EWizardMode.JunkContacts ||
				Wizard.fp.nMode == EWizardMode.SimilarContacts ||
				Wizard.fp.nMode == EWizardMode.SimilarContactsSel);
			
			try
			{
				switch (Wizard.fp.Progress_nMode)
				{
				case EProgressMode.epmNone:
					dPercent = 0;
					break;

				// The search fraction is Cur/Max; a Max of 0 gives 0. In a licensed duplicate run
				// it is halved, because processing fills the upper half. Example: Cur 30 of Max 60
				// gives 0.5, which becomes 0.25, so the bar value is 250 and the text shows 25%.
				case EProgressMode.epmSearching:
					dPercent = 0;
					if (Wizard.fp.Progress_SearchMax != 0)
					{
						dPercent = ((double) Wizard.fp.Progress_SearchCur) / Wizard.fp.Progress_SearchMax;
					}
					if (! m_bProgressTrial && ! bJunk)
					{
						dPercent *= 0.5;
					}
					break;

				// Outside the bJunk modes, processing maps onto 0.5–1.0. Example: 1 of 4 gives
				// 0.25, then 0.5 + 0.125 = 0.625, so the bar value is 625 and the text shows 62%.
				case EProgressMode.epmProcessing:
					dPercent = 0;
					if (Wizard.fp.Progress_ProcessMax != 0)
					{
						dPercent = (Wizard.fp.Progress_ProcessCur) / ((double) Wizard.fp.Progress_ProcessMax);
					}
					if (! bJunk)
					{
						dPercent = 0.5 + (0.5 * dPercent);
					}
					break;

				default:
					dPercent = 0;
					Globals.Log.Error("CtlWizardPageProgress.IWizardProgress.OnChange", 0, "Unknown Wizard.fp.Progress_nMode", Wizard.fp.Progress_nMode.ToString());
					break;
				}

				// The cast truncates, so 0.6259 becomes a bar value of 625.
				int		nNewProgressValue = (int) (dPercent * MAX_VALUE);
				if (m_nProgressValue != nNewProgressValue)
				{
				    m_nProgressValue = nNewProgressValue;
					// At 0 the bar value is set directly, because value - 1 would be -1 and fall
					// below the bar's default Minimum of 0. For any nonzero value, value - 1 is
					// still in range.
					if (! m_bVista || (0 == m_nProgressValue))
					{
						ctlProgress.Value = m_nProgressValue;
					}
					else
					{
						ctlProgress.Value = m_nProgressValue - 1;
						ctlProgress.Value = m_nProgressValue;
					}

					// The percentage is checked on its own because ten bar steps share one
					// percent. The caption and label are rewritten only when the whole percent
					// changes, and that also marks the page for a redraw.
					int	nNewProgressPercent = (int) (dPercent * 100);
					if (nNewProgressPercent != m_nProgressPercent)
					{
					    m_nProgressPercent = nNewProgressPercent;
						m_wizard.Text = m_sProgressTitleFmt.Replace ("%d", m_nProgressPercent.ToString());
						lblProgress.Text = m_sProgressFmt.Replace ("%d", m_nProgressPercent.ToString());
                        m_bNeedsRedraw = true;
					}
				}
			}
			catch (Exception exc)
			{
				Globals.Log.Error("CtlWizardPageProgress.IWizardProgress.OnChange", exc);
			}
		    // m_dt2 is updated on every call, even after an exception. DoEvents therefore measures
		    // the time from the last pump to the latest change, not to the current moment.
		    m_dt2 = DateTime.Now;
		}

		void IWizardProgress.OnItemProcessed (string itemKey, string groupKey)
		{
		}

        bool IWizardProgress.NeedsRedraw()
        {
            return m_bNeedsRedraw;
        }

		/// <summary>
		/// Pumps messages when a redraw is pending, when nMaxInterval is 0, or when m_dt2 - m_dt1
		/// has reached nMaxInterval ms. Example: with a limit of 200 and the last change 150 ms
		/// after the last pump, it skips; at 250 ms it pumps. A negative span, caused by the clock
		/// going back, also pumps. Each pump resets both timestamps and clears the flag.
		/// </summary>
		void IWizardProgress.DoEvents (int nMaxInterval)
		{
		    bool	doit = false;

		    if (m_bNeedsRedraw || nMaxInterval == 0)
		    {
		        doit = true;
		    }
		    else
		    {
		        TimeSpan interval = m_dt2 - m_dt1;
		        double period = interval.TotalMilliseconds;
                doit = period >= nMaxInterval || period < 0;    // when user changed the system clock (or at the midgnight)
		    }

		    if (doit)
		    {
		        Application.DoEvents();
		        m_dt1 = DateTime.Now;
                m_dt2 = m_dt1;
                m_bNeedsRedraw = false;
		    }
		}

		#endregion

		/// <summary>
		/// The timer is stopped first, so the run starts only once per page entry. From here on,
		/// closing the wizard asks for confirmation instead.
		/// </summary>
		private void OnAfterPageEnter (object sender, EventArgs e)
		{
		    tmrOnAfterPageEnter.Enabled = false;
		    m_bFormClosingMsgbox = true;
			try
			{
				// The duplicate modes repeat a search pass and a process pass while IncSearch
				// returns true. Cancellation is checked after each pass.
				if (Wizard.fp.nMode == EWizardMode.Normal || Wizard.fp.nMode == EWizardMode.MergeConflicts)
				{
					// search & process
					do
					{
					    // search
						Wizard.fp.Progress_nMode = EProgressMode.epmSearching;
						Wizard.DR.Search (this);

					    // the process was cancelled:
						if (Wizard.fp.Progress_bCancelling)
						{
							// The flag is cleared before Close, so OnWizardClosing lets this close
							// through instead of cancelling it.
							m_bFormClosingMsgbox = false;
							m_wizard.Close ();
							return;
						}

					    // search statistics
						Wizard.Tools.PostSearchStats ();

						// The debug dialog opens only in non-silent runs that found groups and
						// only when the DebugButton option is set.
						if (! Wizard.fp.bSilentMode && Wizard.fp.oFoundGroups.Count > 0)
						{
                            if (Globals.Options.DebugButton)
                            {
                                FormDebugDuplicates dialog = new FormDebugDuplicates();
                                dialog.ShowDialog(m_wizard);
                                Application.DoEvents ();
                            }
						}
					
					    // process
						Wizard.fp.Progress_nMode = EProgressMode.epmProcessing;
						Wizard.DR.Process (this);
					
					    // the process was cancelled:
						if (Wizard.fp.Progress_bCancelling)
						{
							m_bFormClosingMsgbox = false;
							m_wizard.Close ();
							return;
						}

					    // processing statistics
						Wizard.Tools.PostProcessStats ();

						Application.DoEvents ();
					} while (Wizard.DR.IncSearch (this));

					// Silent runs close through CloseAsync and skip the finish page.
					if (Wizard.fp.bSilentMode)
					{
						m_bFormClosingMsgbox = false;
						m_wizard.CloseAsync ();
						return;
					}

					m_bFormClosingMsgbox = false;
				    Wizard.fp.Progress_nMode = EProgressMode.epmDone;
					m_wizard.ShowNextPage("finish", true);
				}
				else if (Wizard.fp.nMode == EWizardMode.JunkContacts)
				{
					Globals.Log.Assert (!Wizard.fp.bSilentMode, "CtlWizardPageProgress.OnAfterPageEnter", "!bSilentMode");

					// Junk mode takes two trips through this page. The first trip searches and, if
					// junk was found, sets the mode to epmProcessing before showing the "junks"
					// page. When the page is entered again in that mode, the else branch runs
					// Kill.
					if (Wizard.fp.Progress_nMode != EProgressMode.epmProcessing)
					{
						Wizard.fp.Progress_nMode = EProgressMode.epmSearching;
						Wizard.JC.Search(this);

						// the process was cancelled:
						if (Wizard.fp.Progress_bCancelling)
						{
							m_bFormClosingMsgbox = false;
							m_wizard.Close();
							return;
						}

                        // search statistics
                        Wizard.Tools.PostJunksSearchStats();

						// The junk debug dialog opens only when JunkContact.g_sLog holds text.
						if (JunkContact.g_sLog != null && JunkContact.g_sLog.Length > 0)
						{
                            FormDebugJunkContacts dialog = new FormDebugJunkContacts();
                            dialog.ShowDialog(m_wizard);
                            Application.DoEvents();
						}

                        if (Wizard.fp.oFoundJunks.Items.Count > 0)
						{
						    m_bFormClosingMsgbox = false;
						    Wizard.fp.Progress_nMode = EProgressMode.epmProcessing;
						    m_wizard.ShowNextPage("junks", true);
						}
						else
						{
						    m_bFormClosingMsgbox = false;
						    Wizard.fp.Progress_nMode = EProgressMode.epmDone;
						    m_wizard.ShowNextPage("finish", true);
						}
					}
					else
					{
						Wizard.fp.Progress_nMode = EProgressMode.epmProcessing;
						Wizard.JC.Kill(this);

						// the process was cancelled:
						if (Wizard.fp.Progress_bCancelling)
						{
							m_bFormClosingMsgbox = false;
							m_wizard.Close ();
							return;
						}

                        Wizard.Tools.PostJunksProcessStats();

					    m_bFormClosingMsgbox = false;
						Wizard.fp.Progress_nMode = EProgressMode.epmDone;
						m_wizard.ShowNextPage("finish", true);
					}
				}
				else if (Wizard.fp.nMode == EWizardMode.SimilarContacts || Wizard.fp.nMode == EWizardMode.SimilarContactsSel)
				{
					Globals.Log.Assert (!Wizard.fp.bSilentMode, "CtlWizardPageProgress.OnAfterPageEnter", "!bSilentMode");

					// search similar contacts
                    Wizard.fp.Progress_nMode = EProgressMode.epmSearching;
                    Wizard.SC.SearchFirst(this);

					// the process was cancelled:
					if (Wizard.fp.Progress_bCancelling)
					{
						m_bFormClosingMsgbox = false;
						m_wizard.Close ();
						return;
					}

                    // search statistics
                    if (Wizard.fp.StatsSC_cFound <= 0)
                    {
                        Wizard.Tools.PostSimilarStats();
                    }
					Application.DoEvents ();

					m_bFormClosingMsgbox = false;
				    // With two or more similar contacts, the wizard closes and the merge form
				    // opens with the wizard's old position and size. With fewer, SimilarContacts
				    // mode shows the finish page, and SimilarContactsSel mode shows a message and
				    // closes.
				    if (Wizard.fp.sc.oFoundSimilars.Count >= 2)
				    {
				        Rectangle rectOldWindow = new Rectangle(m_wizard.Location, m_wizard.Size);
				        ((FormWizard) m_wizard).CloseWizard(false);
				        Globals.frmDummy.ShowFormMergeSimilars(rectOldWindow);
				    }
				    else
				    {
				        Wizard.fp.Progress_nMode = EProgressMode.epmDone;
                        if (Wizard.fp.nMode == EWizardMode.SimilarContacts)
				        {
					        m_wizard.ShowNextPage("finish", true);
				        }
				        else
				        {
					        MessageBox.Show(lang["MsgNoSimilar"], Globals.Lang["LID_TITLE"],
						        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					        m_wizard.Close ();
				        }
				    }
				}
				else
				{
					// An unknown mode goes to the catch below, which logs it and closes the wizard
					// without a prompt.
					throw new Exception("unknown mode");
				}
			}
			catch (Exception exc)
			{
				Globals.Log.Error ("CtlWizardPageProgress.OnAfterPageEnter", exc);
				m_bFormClosingMsgbox = false;
				m_wizard.Close ();
			}
		}

		/// <summary>
		/// The buttons are restored only when the page is left without the wizard closing; the
		/// closing prompt is always switched off.
		/// </summary>
		public override void OnPageLeave(bool bWizardClosing)
		{
			if (!bWizardClosing)
			{
				m_wizard.GetWizardButton(EWizardButton.wbNext).Visible = true;
				m_wizard.GetWizardButton(EWizardButton.wbActivate).Enabled = true;
			    m_wizard.GetWizardButton(EWizardButton.wbDebug).Visible = Globals.Options.DebugButton;
            }

			m_bFormClosingMsgbox = false;
		}

		/// <summary>
		/// Reports true only for Next; every other button returns false.
		/// </summary>
		public override bool	OnWizardButtonClick (EWizardButton nBtn)
		{
			switch (nBtn)
			{
			    case EWizardButton.wbNext:
				    return (true);
			}
			
			return (false);
		}

		/// <summary>
		/// While the run is active, every close is cancelled. The first request asks for
		/// confirmation; Yes sets Progress_bCancelling and disables Cancel. Later requests do not
		/// ask again, and the run performs the actual close after its next check of the flag.
		/// </summary>
		public override void	OnWizardClosing (object sender /*FormWizard*/, FormClosingEventArgs ea)
		{
			if (m_bFormClosingMsgbox)
			{
				if (! Wizard.fp.Progress_bCancelling &&
					DialogResult.Yes == MessageBox.Show(Globals.Lang["LID_PROGRESS_CANCELWARNING"], Globals.Lang["LID_TITLE"],
					MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
				{
					Wizard.fp.Progress_bCancelling = true;
					m_wizard.GetWizardButton(EWizardButton.wbCancel).Enabled = false;
				}

				ea.Cancel = true;
			}
		}

		public override void	OnActivateProduct()
		{
			// Re-evaluates the license so the banner, the Activate button, the progress text and
			// the notes follow an activation done during the run.
			UpdateTrialControls ();
		}

		private void ctlFolder_Refresh()
		{
			try
			{
				// Without a folder, the path is empty and the item type is -1.
				string	sFolderPath = Wizard.fp.oFolder == null ? "" : Globals.GetFolderPath (Wizard.fp.oFolder, true);
				int		nDefaultItemType = Wizard.fp.oFolder == null ? -1 : (int) Globals.GetDefaultItemType(Wizard.fp.oFolder);

				// In SimilarContactsSel mode, the contact's display name is appended after a
				// backslash, unless the folder path is empty. The icon is always the contact item
				// type.
				if (Wizard.fp.nMode == EWizardMode.SimilarContactsSel)
				{
					if (Wizard.fp.sc.oSearchByContact == null)
					{
						// When no contact is set, the assert is logged and only the folder path is
						// shown.
						Globals.Log.Assert (false, "CtlWizardPageProgress.ctlFolder_Refresh", "497");
					}
					else
					{
						sFolderPath += (sFolderPath.Length == 0 ? "" : "\\") + PreviewContact.GetDisplayName(Wizard.fp.sc.oSearchByContact, false);
					}

					nDefaultItemType = (int) Redemption.rdoItemType.olContactItem;
				}

				ctlFolder.FolderPath = sFolderPath;
				ctlFolder.ItemType = nDefaultItemType;
			}
			catch (Exception exc)
			{
				Globals.Log.Error ("CtlWizardPageProgress.ctlFolder_Refresh", exc);
			}
		}

	    /// <summary>
	    /// Treats a null text as empty, so a missing language string gives "" instead of an
	    /// exception.
	    /// </summary>
	    private static string Replace(string s, string sOldValue, string sNewValue)
	    {
	        if (s == null) s = "";
	        return s.Replace(sOldValue, sNewValue);
	    }

	    private void picBanner_Click(object sender, EventArgs e)
	    {
	        // Calls Globals.BuyOnline with the UIBanner content value.
	        Globals.BuyOnline(EBuyOnlineUtmContent.UIBanner);
	    }
	}
}
