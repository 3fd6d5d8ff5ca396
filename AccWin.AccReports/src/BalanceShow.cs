/*
 * Sets up and drives a balance report form: on load it applies configuration to the cost-center,
 * project and sell-factor controls, number formats, colours and column widths, then loads the rows
 * and selects the last one. Drilling down from the current row opens one of three views, each
 * filled from the filter settings held in `_BalanceForm`: a cost-center or project balance, a
 * ledger, or a nested balance one level deeper. Every nested form or panel created here has its
 * `ShowDocument` event routed back through this form's own `ShowDocument` event. A subscriber to
 * the outermost form therefore receives document requests from any depth of drill-down.
 */
using System;
using System.Windows.Forms;
using AccWin.AccTools;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace AccWin.AccReports
{
	public partial class BalanceShow : BaseFormRad
	{
		/// <summary>
		/// Builds the form's run-time state, then loads the data. The load has to come after the
		/// formats and widths are set, because the grid and the total labels use them when they are
		/// filled.
		/// </summary>
		private void Balance_Load(object sender, EventArgs e)
		{
			// This runs even in the designer. It enables the goods button only when the source
			// panel has an account selected.
			btnGoods.Enabled = _BalanceForm.acAccount.SelectedRow != null;
			// Everything below runs only at run time, so the designer never reads `SharedData`
			// configuration.
			if (!DesignMode)
			{
				Cursor = Cursors.WaitCursor;
				btnCostCenter.Visible = SharedData.AppConfig.DefDocument.ShowCostCenter;
				miShowCostCenter.Visible = SharedData.AppConfig.DefDocument.ShowCostCenter;
				if (SharedData.AppConfig.DefDocument.ShowCostCenter)
				{
					// The caption joins a shortcut hint to the company's configured label for cost
					// centers. The project caption below is built the same way.
					btnCostCenter.Text = "Ctrl+Enter^: تراز " + SharedData.AppConfig.DefDocument.CostCenterText;
					miShowCostCenter.Text = "نمایش تراز " + SharedData.AppConfig.DefDocument.CostCenterText;
				}
				btnProject.Visible = SharedData.AppConfig.DefDocument.ShowProject;
				miShowProject.Visible = SharedData.AppConfig.DefDocument.ShowProject;
				if (SharedData.AppConfig.DefDocument.ShowProject)
				{
					btnProject.Text = "Ctrl+Enter: تراز " + SharedData.AppConfig.DefDocument.ProjectText;
					miShowProject.Text = "نمایش تراز " + SharedData.AppConfig.DefDocument.ProjectText;
				}
				// The sell-factor options are shown only to users with that system access.
				if (SharedData.HasSystemAccess(SharedData.SystemAccessType.SellFactor))
				{
					cbShowSellfactor.Visible = true;
					btnShowSellfactor.Visible = true;
					// The label's text holds a bit mask. Bit values 1 through 32768 each check
					// list item n+1 for bit n, and 65536 checks item 18. For example, flags 5
					// (1+4) checks items 1 and 3. `ToInteger` throws if the text is not numeric.
					int flags = Conversions.ToInteger(lblShowSellfactorFlags.Text);
					if ((flags & 1) != 0)
						lvShowSellfactor.Items[1].Checked = true;
					if ((flags & 2) != 0)
						lvShowSellfactor.Items[2].Checked = true;
					if ((flags & 4) != 0)
						lvShowSellfactor.Items[3].Checked = true;
					if ((flags & 8) != 0)
						lvShowSellfactor.Items[4].Checked = true;
					if ((flags & 16) != 0)
						lvShowSellfactor.Items[5].Checked = true;
					if ((flags & 32) != 0)
						lvShowSellfactor.Items[6].Checked = true;
					if ((flags & 64) != 0)
						lvShowSellfactor.Items[7].Checked = true;
					if ((flags & 128) != 0)
						lvShowSellfactor.Items[8].Checked = true;
					if ((flags & 256) != 0)
						lvShowSellfactor.Items[9].Checked = true;
					if ((flags & 512) != 0)
						lvShowSellfactor.Items[10].Checked = true;
					if ((flags & 1024) != 0)
						lvShowSellfactor.Items[11].Checked = true;
					if ((flags & 2048) != 0)
						lvShowSellfactor.Items[12].Checked = true;
					if ((flags & 4096) != 0)
						lvShowSellfactor.Items[13].Checked = true;
					if ((flags & 8192) != 0)
						lvShowSellfactor.Items[14].Checked = true;
					if ((flags & 16384) != 0)
						lvShowSellfactor.Items[15].Checked = true;
					if ((flags & 32768) != 0)
						lvShowSellfactor.Items[16].Checked = true;
					if ((flags & 65536) != 0)
						lvShowSellfactor.Items[18].Checked = true;
					// With no bits set, or only the 65536 bit, item 18 is checked as the default.
					// In the zero case, items 0 and 17 are left exactly as the designer set them.
					if (flags == 0 || flags == 65536)
					{
						lvShowSellfactor.Items[18].Checked = true;
					}
					else if (flags == 65535 ||  // All For At document
						 flags == 131071)  // ' All For At document + preview
					{
						// 65535 sets all sixteen low bits, so items 1 through 16 are already
						// checked. Item 0 is then checked and item 17 cleared. 131071 is 65535
						// plus 65536, so item 18 is checked as well. Any other mix clears both
						// items 0 and 17.
						lvShowSellfactor.Items[17].Checked = false;
						lvShowSellfactor.Items[0].Checked = true;
					}
					else
					{
						lvShowSellfactor.Items[17].Checked = false;
						lvShowSellfactor.Items[0].Checked = false;
					}
				}
				else
				{
					// Without access the flags are never read, so the list keeps its designer
					// state.
					cbShowSellfactor.Visible = false;
					btnShowSellfactor.Visible = false;
				}
				// This runs after the flags are applied, whatever the access result. It clears
				// item 18 even when bit 65536 or the zero default checked it.
				if (SharedData.AppConfig.Company.SellFactor.GenFullDoc)
					lvShowSellfactor.Items[18].Checked = false;
				string decFormat;
				// Picks the format from the ledger decimal setting. Rial passes 5, Adjust and None
				// both pass 0, and any other value uses the parameterless overload.
				switch (SharedData.AppConfig.Company.RialDecimalLedger)
				{
					case AccConfigurationValues.CompanyInfo.DecimalCutType.Rial:
						{
							decFormat = Common.NumberFormat(5);
							break;
						}

					case AccConfigurationValues.CompanyInfo.DecimalCutType.Adjust:
						{
							decFormat = Common.NumberFormat(0);
							break;
						}

					case AccConfigurationValues.CompanyInfo.DecimalCutType.None:
						{
							decFormat = Common.NumberFormat(0);
							break;
						}

					default:
						{
							decFormat = Common.NumberFormat();
							break;
						}
				}

				// The same format goes to all six amount columns and all ten total labels, so the
				// grid and the totals show amounts alike.
				dgcDebit.DefaultCellStyle.Format = decFormat;
				dgcCredit.DefaultCellStyle.Format = decFormat;
				dgcFirstDebit.DefaultCellStyle.Format = decFormat;
				dgcFirstCredit.DefaultCellStyle.Format = decFormat;
				dgcRemDebit.DefaultCellStyle.Format = decFormat;
				dgcRemCredit.DefaultCellStyle.Format = decFormat;
				lblDebitRem.Format = decFormat;
				lblCreditRem.Format = decFormat;
				lblDebitSum.Format = decFormat;
				lblCreditSum.Format = decFormat;
				lblDebitRemSum.Format = decFormat;
				lblCreditRemSum.Format = decFormat;
				lblSelDebitRem.Format = decFormat;
				lblSelCreditRem.Format = decFormat;
				lblSelDebitSum.Format = decFormat;
				lblSelCreditSum.Format = decFormat;
				// The tooltip describes the modifier keys that `btnShowDoc_Click` tests. The
				// cost-center and project lines are added under the same configuration flags that
				// gate those tests.
				string tooltip = "با Shift برای نمایش دفتر";
				if (SharedData.AppConfig.DefDocument.ShowCostCenter)
					tooltip += (Constants.vbCrLf + "با Shif+Ctrl برای نمایش " + SharedData.AppConfig.DefDocument.CostCenterText);
				if (SharedData.AppConfig.DefDocument.ShowProject)
					tooltip += (Constants.vbCrLf + "با Ctrl برای نمایش " + SharedData.AppConfig.DefDocument.ProjectText);
				ToolTip1.SetToolTip(btnShowDoc, tooltip);
				// Long titles wrap only when multiline descriptions are enabled globally.
				dgcTitle.DefaultCellStyle.WrapMode = SharedData.AppConfig.Global.UseMultilineDescription ? DataGridViewTriState.True : DataGridViewTriState.False;
				// Layout is suspended until `ResumeLayout` below, so the colour and width changes
				// do not relayout the grid one by one.
				grdMainNoAutoSize.SuspendLayout();
				pnlUp.BackColor = AccToolsSettings.ReportBackColor;
				pnlDown.BackColor = AccToolsSettings.ReportBackColor;
				// The flags label gets the same fore and back colour, so its number blends into
				// the panel while still holding the mask read above.
				lblShowSellfactorFlags.ForeColor = AccToolsSettings.ReportBackColor;
				cbShowSellfactor.ForeColor = AccToolsSettings.ReportLabel;
				Label8.BackColor = AccToolsSettings.ReportBackColor;
				Label9.BackColor = AccToolsSettings.ReportBackColor;
				Label10.BackColor = AccToolsSettings.ReportBackColor;
				lblAccCode.BackColor = AccToolsSettings.ReportBackColor;
				lblAccCodeLabel.BackColor = AccToolsSettings.ReportBackColor;
				lblAccTitle.BackColor = AccToolsSettings.ReportBackColor;
				lblAccType.BackColor = AccToolsSettings.ReportBackColor;
				lblCoName.BackColor = AccToolsSettings.ReportBackColor;
				lblCreditRem.BackColor = AccToolsSettings.ReportBackColor;
				lblCreditRemSum.BackColor = AccToolsSettings.ReportBackColor;
				lblCreditSum.BackColor = AccToolsSettings.ReportBackColor;
				lblDebitRem.BackColor = AccToolsSettings.ReportBackColor;
				lblDebitRemSum.BackColor = AccToolsSettings.ReportBackColor;
				lblDebitSum.BackColor = AccToolsSettings.ReportBackColor;
				lblFrom.BackColor = AccToolsSettings.ReportBackColor;
				lblFromValue.BackColor = AccToolsSettings.ReportBackColor;
				lblItem.BackColor = AccToolsSettings.ReportBackColor;
				lblTitle.BackColor = AccToolsSettings.ReportBackColor;
				lblTo.BackColor = AccToolsSettings.ReportBackColor;
				lblToValue.BackColor = AccToolsSettings.ReportBackColor;
				Label8.ForeColor = AccToolsSettings.ReportLabel;
				Label9.ForeColor = AccToolsSettings.ReportLabel;
				Label10.ForeColor = AccToolsSettings.ReportLabel;
				Label14.ForeColor = AccToolsSettings.ReportLabel;
				lblAccCode.ForeColor = AccToolsSettings.ReportValue;
				lblAccCodeLabel.ForeColor = AccToolsSettings.ReportLabel;
				lblAccTitle.ForeColor = AccToolsSettings.ReportValue;
				lblAccType.ForeColor = AccToolsSettings.ReportLabel;
				lblCoName.ForeColor = AccToolsSettings.ReportValue;
				lblCreditRem.ForeColor = AccToolsSettings.ReportValue;
				lblCreditRemSum.ForeColor = AccToolsSettings.ReportValue;
				lblCreditSum.ForeColor = AccToolsSettings.ReportValue;
				lblDebitRem.ForeColor = AccToolsSettings.ReportValue;
				lblDebitRemSum.ForeColor = AccToolsSettings.ReportValue;
				lblDebitSum.ForeColor = AccToolsSettings.ReportValue;
				lblFrom.ForeColor = AccToolsSettings.ReportLabel;
				lblFromValue.ForeColor = AccToolsSettings.ReportValue;
				lblItem.ForeColor = AccToolsSettings.ReportValue;
				lblTitle.ForeColor = AccToolsSettings.ReportValue;
				lblTo.ForeColor = AccToolsSettings.ReportLabel;
				lblToValue.ForeColor = AccToolsSettings.ReportValue;
				// The checked cast throws `OverflowException` if the stored width does not fit in
				// an int.
				dgcCredit.Width = checked((int)My.MySettingsProperty.Settings.NumberColumnWidth);
				dgcDebit.Width = checked((int)My.MySettingsProperty.Settings.NumberColumnWidth);
				dgcFirstCredit.Width = checked((int)My.MySettingsProperty.Settings.NumberColumnWidth);
				dgcFirstDebit.Width = checked((int)My.MySettingsProperty.Settings.NumberColumnWidth);
				dgcRemCredit.Width = checked((int)My.MySettingsProperty.Settings.NumberColumnWidth);
				dgcRemDebit.Width = checked((int)My.MySettingsProperty.Settings.NumberColumnWidth);
				dgcCode.Width = My.MySettingsProperty.Settings.AccCodeColumnWidth;
				grdMainNoAutoSize.ResumeLayout();
				lblCoName.Text = SharedData.AppConfig.Company.Title;
				lblAccCode.Visible = true;
				lblAccCodeLabel.Visible = true;
				lblAccTitle.Visible = true;
				lblAccType.Visible = true;
				// `LoadData` must run before `MoveLast` so there are rows to move to. `Activated`
				// is then called directly with a null sender and null args.
				LoadData();
				grdMainNoAutoSize.MoveLast();
				Cursor = Cursors.Default;
				WindowState = FormWindowState.Maximized;
				BalanceShow_Activated(null, null);
			}
		}

		/// <summary>
		/// Enter acts as a click on `btnShowDoc` only while that button is enabled. The sender is
		/// the grid, so none of the control comparisons in the click handler match, and the route
		/// is chosen by modifier keys and account code alone.
		/// </summary>
		private void grdMainNoAutoSize_EnterPressed(object sender, KeyEventArgs e)
		{
			if (btnShowDoc.Enabled)
				btnShowDoc_Click(sender, null);
		}

		/// <summary>
		/// Raised only through `frmBalanceShow_ShowDocument`, which every form and panel opened
		/// from this one is subscribed to.
		/// </summary>
		public event LedgerShow.ShowDocHandler ShowDocument;

		/// <summary>
		/// The handler is copied to a local first, so an unsubscribe between the null check and the
		/// call cannot leave a null to invoke.
		/// </summary>
		private void frmBalanceShow_ShowDocument(object sender, LedgerShow.ShowDocEvent e)
		{
			var handler = ShowDocument;
			if (handler != null)
				handler(sender, e);
		}

		/// <summary>
		/// Opens the view for the current row. Buttons, menu items and the Enter key all share this
		/// handler, and the sender together with the Shift/Ctrl state picks the branch.
		/// </summary>
		private void btnShowDoc_Click(object sender, EventArgs e)
		{
			// Nothing happens on an empty view or when no row is current. The index is applied to
			// `DefaultView`, so it follows the view's current sorting and filtering.
			if (dsMain.AccBalanceReport.DefaultView.Count > 0 && grdMainNoAutoSize.CurrentRow != null && grdMainNoAutoSize.CurrentRowIndex >= 0)
			{
				var selectedAcc = (AccWinData.dsReports.AccBalanceReportRow)dsMain.AccBalanceReport.DefaultView[grdMainNoAutoSize.CurrentRowIndex].Row;
				// The cost-center/project branch is taken for Shift+Ctrl with cost centers
				// enabled, for Ctrl with projects enabled, or for any of the four cost-center and
				// project controls. Ctrl alone with projects enabled lands here rather than in the
				// ledger branch.
				if (SharedData.AppConfig.DefDocument.ShowCostCenter && My.MyProject.Computer.Keyboard.ShiftKeyDown && My.MyProject.Computer.Keyboard.CtrlKeyDown || SharedData.AppConfig.DefDocument.ShowProject && My.MyProject.Computer.Keyboard.CtrlKeyDown || sender == btnCostCenter || sender == miShowCostCenter || sender == btnProject || sender == miShowProject)
				{
					// The flag is the view's below: true for the cost-center view (Shift+Ctrl, or
					// either cost-center control), false for the project view.
					var panel = new BalanceCostCenterPanel(My.MyProject.Computer.Keyboard.ShiftKeyDown && My.MyProject.Computer.Keyboard.CtrlKeyDown || sender == btnCostCenter || sender == miShowCostCenter);
					// A new form is created on every call, and its document requests are forwarded
					// through this form.
					var frmBalanceCostCenterShow = new BalanceCostCenterShow();
                    frmBalanceCostCenterShow.ShowDocument += frmBalanceShow_ShowDocument;
                    panel.acAccount.SetSelected(selectedAcc.AccCode);
					// The new form opens in the same MDI parent as this one.
					frmBalanceCostCenterShow.MdiParent = this.MdiParent;
					var form = _BalanceForm;
					// Copies the date, document-number and inclusion settings from the source
					// panel, so the new view covers the same period and options.
					panel.rbByAll.Checked = form.rbByAll.IsChecked;
					panel.rbByDate.Checked = form.rbByDate.IsChecked;
					panel.rbByDocNo.Checked = form.rbByDocNo.IsChecked;
					panel.txtDocFrom.Value = form.txtDocFrom.Value;
					panel.txtDocTo.Value = form.txtDocTo.Value;
					panel.txtDateFrom.DateValue = form.txtDateFrom.DateValue;
					panel.txtDateTo.DateValue = form.txtDateTo.DateValue;
					panel.cbInitial.Checked = form.cbInitial.Checked;
					panel.cbPermanent.Checked = form.cbPermanent.Checked;
					panel.cbNote.Checked = form.cbNote.Checked;
					panel.cbShowAll.Checked = form.cbShowAll.Checked;
					panel.cbShowSum.Checked = form.cbShowSum.Checked;
					panel.cbTerminator.Checked = form.cbTerminator.Checked;
					panel.cb6Col.Checked = form.cb6Col.Checked;
					// The first argument is true for the cost-center view (Shift+Ctrl, or either
					// cost-center control) and false for the project view, as the panel's flag.
					frmBalanceCostCenterShow.Show(My.MyProject.Computer.Keyboard.ShiftKeyDown && My.MyProject.Computer.Keyboard.CtrlKeyDown || sender == btnCostCenter || sender == miShowCostCenter, panel);
				}
				else if (Common.IsAccountLeaf(selectedAcc.AccCode) || My.MyProject.Computer.Keyboard.ShiftKeyDown || sender == btnShowLedger || sender == miShowLedger)
				{
					// The ledger branch is taken for a leaf account, for Shift held, or for the
					// ledger button or menu item. `frmLedgerPanel` is reused across calls and
					// recreated only after it has been disposed, so every field it needs is
					// overwritten here.
					if (frmLedgerPanel.IsDisposed)
						frmLedgerPanel = new LedgerPanel();
					var form = frmLedgerPanel;
					form.Type = _BalanceForm.type;
					form.acAccount.SetSelected(selectedAcc.AccCode);
					form.rbByAll.IsChecked = _BalanceForm.rbByAll.IsChecked;
					form.rbByDate.IsChecked = _BalanceForm.rbByDate.IsChecked;
					form.rbByDocNo.IsChecked = _BalanceForm.rbByDocNo.IsChecked;
					// The bounds are copied ahead of each value, so the number fields carry the
					// same range as the balance panel before their values are set.
					form.txtDocFrom.Maximum = _BalanceForm.txtDocFrom.Maximum;
					form.txtDocFrom.Minimum = _BalanceForm.txtDocFrom.Minimum;
					form.txtDocFrom.Value = _BalanceForm.txtDocFrom.Value;
					form.txtDocTo.Maximum = _BalanceForm.txtDocTo.Maximum;
					form.txtDocTo.Minimum = _BalanceForm.txtDocTo.Minimum;
					form.txtDocTo.Value = _BalanceForm.txtDocTo.Value;
					form.cbInitial.Checked = _BalanceForm.cbInitial.Checked;
					form.cbPermanent.Checked = _BalanceForm.cbPermanent.Checked;
					form.cbNote.Checked = _BalanceForm.cbNote.Checked;
					// The ledger's previous-page-sum option takes the balance panel's show-sum
					// setting.
					form.cbSumOfPreviusePage.Checked = _BalanceForm.cbShowSum.Checked;
					form.cbTerminator.Checked = _BalanceForm.cbTerminator.Checked;
					form.txtDateFrom.DateValue = _BalanceForm.txtDateFrom.DateValue;
					form.txtDateTo.DateValue = _BalanceForm.txtDateTo.DateValue;
					// Each selected cost center goes only as its `DetailID1` in the third
					// argument, with zeros elsewhere. A radio option is set only when it is
					// checked on the source panel.
					if (SharedData.AppConfig.DefDocument.ShowCostCenter)
					{
						if (_BalanceForm.acCostCenterFrom.SelectedRow != null)
							form.acCostCenterFrom.SetSelected(0L, 0L, _BalanceForm.acCostCenterFrom.SelectedAcc.DetailID1, 0L);
						if (_BalanceForm.acCostCenterTo.SelectedRow != null)
							form.acCostCenterTo.SetSelected(0L, 0L, _BalanceForm.acCostCenterTo.SelectedAcc.DetailID1, 0L);
						if (_BalanceForm.rbCostCenterRange.IsChecked)
							form.rbCostCenterRange.IsChecked = true;
						if (_BalanceForm.rbCostCenterDar.IsChecked)
							form.rbCostCenterDar.IsChecked = true;
						if (_BalanceForm.rbCostCenterNaDar.IsChecked)
							form.rbCostCenterNaDar.IsChecked = true;
					}
					if (SharedData.AppConfig.DefDocument.ShowProject)
					{
						if (_BalanceForm.acProjectFrom.SelectedRow != null)
							form.acProjectFrom.SetSelected(0L, 0L, _BalanceForm.acProjectFrom.SelectedAcc.DetailID1, 0L);
						if (_BalanceForm.acProjectTo.SelectedRow != null)
							form.acProjectTo.SetSelected(0L, 0L, _BalanceForm.acProjectTo.SelectedAcc.DetailID1, 0L);
						if (_BalanceForm.rbProjectRange.IsChecked)
							form.rbProjectRange.IsChecked = true;
						if (_BalanceForm.rbProjectDar.IsChecked)
							form.rbProjectDar.IsChecked = true;
						if (_BalanceForm.rbProjectNaDar.IsChecked)
							form.rbProjectNaDar.IsChecked = true;
					}
					// Because Shift also routes into this branch, a Shift drill-down always opens
					// the ledger panel as a free window with no MDI parent. Otherwise it stays in
					// the MDI parent and runs the report at once.
					if (My.MyProject.Computer.Keyboard.ShiftKeyDown)
					{
						form.MdiParent = null;
						form.Show(form.Type, null);
					}
					else
					{
						form.MdiParent = this.MdiParent;
						form.ShowReport();
					}
				}
				else
				{
					// A non-leaf account with no modifier opens a new balance form one level down.
					// Both the form and its panel forward `ShowDocument` here.
					var panel = new BalancePanel();
					var frmBalanceShow = new BalanceShow();
					frmBalanceShow.ShowDocument += frmBalanceShow_ShowDocument;
					panel.ShowDocument += frmBalanceShow_ShowDocument;
					panel.acAccount.SetSelected(selectedAcc.AccCode);
					frmBalanceShow.MdiParent = this.MdiParent;
					var form = _BalanceForm;
					panel.rbByDate.IsChecked = form.rbByDate.IsChecked;
					panel.rbByDocNo.IsChecked = form.rbByDocNo.IsChecked;
					panel.rbByAll.IsChecked = form.rbByAll.IsChecked;
					panel.txtDocFrom.Value = form.txtDocFrom.Value;
					panel.txtDocTo.Value = form.txtDocTo.Value;
					panel.txtDateFrom.DateValue = form.txtDateFrom.DateValue;
					panel.txtDateTo.DateValue = form.txtDateTo.DateValue;
					panel.cbInitial.Checked = form.cbInitial.Checked;
					panel.cbPermanent.Checked = form.cbPermanent.Checked;
					panel.cbNote.Checked = form.cbNote.Checked;
					panel.cbShowAll.Checked = form.cbShowAll.Checked;
					panel.cbShowSum.Checked = form.cbShowSum.Checked;
					panel.cbTerminator.Checked = form.cbTerminator.Checked;
					panel.cb6Col.Checked = form.cb6Col.Checked;
					if (SharedData.AppConfig.DefDocument.ShowCostCenter)
					{
						if (form.acCostCenterFrom.SelectedRow != null)
							panel.acCostCenterFrom.SetSelected(0L, 0L, form.acCostCenterFrom.SelectedAcc.DetailID1, 0L);
						if (form.acCostCenterTo.SelectedRow != null)
							panel.acCostCenterTo.SetSelected(0L, 0L, form.acCostCenterTo.SelectedAcc.DetailID1, 0L);
						if (form.rbCostCenterRange.IsChecked)
							panel.rbCostCenterRange.IsChecked = true;
						if (form.rbCostCenterDar.IsChecked)
							panel.rbCostCenterDar.IsChecked = true;
						if (form.rbCostCenterNaDar.IsChecked)
							panel.rbCostCenterNaDar.IsChecked = true;
					}
					if (SharedData.AppConfig.DefDocument.ShowProject)
					{
						if (form.acProjectFrom.SelectedRow != null)
							panel.acProjectFrom.SetSelected(0L, 0L, form.acProjectFrom.SelectedAcc.DetailID1, 0L);
						if (form.acProjectTo.SelectedRow != null)
							panel.acProjectTo.SetSelected(0L, 0L, form.acProjectTo.SelectedAcc.DetailID1, 0L);
						if (form.rbProjectRange.IsChecked)
							panel.rbProjectRange.IsChecked = true;
						if (form.rbProjectDar.IsChecked)
							panel.rbProjectDar.IsChecked = true;
						if (form.rbProjectNaDar.IsChecked)
							panel.rbProjectNaDar.IsChecked = true;
					}
					// The book type is the account code's dash count plus one. For example, "1-02"
					// has one dash, so the value is 2.
					panel.type = (AccTools.AccTypes.BookType)checked(Common.CountChar(selectedAcc.AccCode, '-') + 1);
					frmBalanceShow.Show(panel);
				}
			}
		}

		/// <summary>
		/// Selection goes through the grid's own key processing, as if Insert had been pressed in
		/// the grid.
		/// </summary>
		private void btnSelect_Click(object sender, EventArgs e)
		{
			grdMainNoAutoSize.ProcessKeyDown(sender, new KeyEventArgs(Keys.Insert), true);
		}
	}
}
