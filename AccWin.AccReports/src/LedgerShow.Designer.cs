using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using Telerik.WinControls.UI;
using AccWin.AccTools;
using DorraTia;
using Telerik.WinControls;
using System.Drawing;

namespace AccWin.AccReports
{
    public partial class LedgerShow : BaseFormRad
    {
        private void Ledger_Load(object sender, EventArgs e)
        {
            if (!base.DesignMode)
            {
                this.Cursor = Cursors.WaitCursor;
                if (SharedData.HasSystemAccess(SharedData.SystemAccessType.SalesAccess))
                {
                    this.cbShowSellfactor.Visible = true;
                    this.btnShowSellfactor.Visible = true;
                    bool flag = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 1) != 0;
                    if (flag)
                    {
                        this.lvShowSellfactor.Items[1].Checked = true;
                    }

                    bool flag2 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 2) != 0;
                    if (flag2)
                    {
                        this.lvShowSellfactor.Items[2].Checked = true;
                    }

                    bool flag3 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 4) != 0;
                    if (flag3)
                    {
                        this.lvShowSellfactor.Items[3].Checked = true;
                    }

                    bool flag4 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 8) != 0;
                    if (flag4)
                    {
                        this.lvShowSellfactor.Items[4].Checked = true;
                    }

                    bool flag5 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 16) != 0;
                    if (flag5)
                    {
                        this.lvShowSellfactor.Items[5].Checked = true;
                    }

                    bool flag6 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 32) != 0;
                    if (flag6)
                    {
                        this.lvShowSellfactor.Items[6].Checked = true;
                    }

                    bool flag7 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 64) != 0;
                    if (flag7)
                    {
                        this.lvShowSellfactor.Items[7].Checked = true;
                    }

                    bool flag8 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 128) != 0;
                    if (flag8)
                    {
                        this.lvShowSellfactor.Items[8].Checked = true;
                    }

                    bool flag9 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 256) != 0;
                    if (flag9)
                    {
                        this.lvShowSellfactor.Items[9].Checked = true;
                    }

                    bool flag10 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 512) != 0;
                    if (flag10)
                    {
                        this.lvShowSellfactor.Items[10].Checked = true;
                    }

                    bool flag11 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 1024) != 0;
                    if (flag11)
                    {
                        this.lvShowSellfactor.Items[11].Checked = true;
                    }

                    bool flag12 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 2048) != 0;
                    if (flag12)
                    {
                        this.lvShowSellfactor.Items[12].Checked = true;
                    }

                    bool flag13 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 4096) != 0;
                    if (flag13)
                    {
                        this.lvShowSellfactor.Items[13].Checked = true;
                    }

                    bool flag14 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 8192) != 0;
                    if (flag14)
                    {
                        this.lvShowSellfactor.Items[14].Checked = true;
                    }

                    bool flag15 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 16384) != 0;
                    if (flag15)
                    {
                        this.lvShowSellfactor.Items[15].Checked = true;
                    }

                    bool flag16 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 32768) != 0;
                    if (flag16)
                    {
                        this.lvShowSellfactor.Items[16].Checked = true;
                    }

                    bool flag17 = (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 65536) != 0;
                    if (flag17)
                    {
                        this.lvShowSellfactor.Items[18].Checked = true;
                    }

                    bool flag18 = Conversions.ToInteger(this.lblShowSellfactorFlags.Text) == 0 || Conversions.ToInteger(this.lblShowSellfactorFlags.Text) == 65536;
                    if (flag18)
                    {
                        this.lvShowSellfactor.Items[18].Checked = true;
                    }
                    else
                    {
                        bool flag19 = Conversions.ToInteger(this.lblShowSellfactorFlags.Text) == 65535 || Conversions.ToInteger(this.lblShowSellfactorFlags.Text) == 131071;
                        if (flag19)
                        {
                            this.lvShowSellfactor.Items[17].Checked = false;
                            this.lvShowSellfactor.Items[0].Checked = true;
                        }
                        else
                        {
                            this.lvShowSellfactor.Items[17].Checked = false;
                            this.lvShowSellfactor.Items[0].Checked = false;
                        }
                    }
                }
                else
                {
                    this.cbShowSellfactor.Visible = false;
                    this.btnShowSellfactor.Visible = false;
                }

                bool genFullDoc = SharedData.AppConfig.Company.SellFactor.GenFullDoc;
                if (genFullDoc)
                {
                    this.lvShowSellfactor.Items[18].Checked = false;
                }

                this.btnChangeAccount.Enabled = My.MyProject.User.IsInRole(Microsoft.VisualBasic.ApplicationServices.BuiltInRole.Administrator);
                bool useMultilineDescription = SharedData.AppConfig.Global.UseMultilineDescription;
                if (useMultilineDescription)
                {
                    this.dgcDescription.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                }
                else
                {
                    this.dgcDescription.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
                }

                string text;
                switch (SharedData.AppConfig.Company.RialDecimalLedger)
                {
                    case AccConfigurationValues.CompanyInfo.DecimalCutType.NoDecimal:
                        text = Common.NumberFormat(5);
                        break;

                    case AccConfigurationValues.CompanyInfo.DecimalCutType.MillYear:
                        text = Common.NumberFormat(0);
                        break;

                    case AccConfigurationValues.CompanyInfo.DecimalCutType.MillSel:
                        text = Common.NumberFormat(0);
                        break;

                    default:
                        text = Common.NumberFormat();
                        break;
                }

                this.dgcDebit.DefaultCellStyle.Format = text;
                this.dgcCredit.DefaultCellStyle.Format = text;
                this.dgcDebitPrev.DefaultCellStyle.Format = text;
                this.dgcCreditPrev.DefaultCellStyle.Format = text;
                this.dgcRemain.DefaultCellStyle.Format = text;
                this.dgcDebit.DefaultCellStyle.NullValue = "--";
                this.dgcCredit.DefaultCellStyle.NullValue = "--";
                this.dgcDebitPrev.DefaultCellStyle.NullValue = "--";
                this.dgcCreditPrev.DefaultCellStyle.NullValue = "--";
                this.dgcRemain.DefaultCellStyle.NullValue = "--";
                this.dgcDebitMil.DefaultCellStyle.Format = text;
                this.dgcCreditMil.DefaultCellStyle.Format = text;
                this.lblDebitRem.Format = text;
                this.lblCreditRem.Format = text;
                this.lblDebitSum.Format = text;
                this.lblCreditSum.Format = text;
                this.lblSelDebitRem.Format = text;
                this.lblSelCreditRem.Format = text;
                this.lblSelDebitSum.Format = text;
                this.lblSelCreditSum.Format = text;
                this.dgcRemain.Visible = false;
                bool flag20 = this._LedgerForm == null || !this._LedgerForm.rbBriefByDate.IsChecked;
                if (flag20)
                {
                    this.dgcDebitPrev.Visible = false;
                    this.dgcCreditPrev.Visible = false;
                }
                else
                {
                    this.dgcDebitPrev.Visible = true;
                    this.dgcCreditPrev.Visible = true;
                }

                bool tarikhShamsi = SharedData.AppConfig.Company.TarikhShamsi;
                if (tarikhShamsi)
                {
                    this.dgcDate.DataPropertyName = "DocDatePer";
                }
                else
                {
                    this.dgcDate.DataPropertyName = "DocDate";
                }

                this.grdMainNoAutoSize.SuspendLayout();
                this.pnlUp.BackColor = AccToolsSettings.ReportBackColor;
                this.pnlDown.BackColor = AccToolsSettings.ReportBackColor;
                this.lblShowSellfactorFlags.BackColor = this.pnlDown.BackColor;
                this.lblShowSellfactorFlags.ForeColor = this.lblShowSellfactorFlags.BackColor;
                this.Label3.BackColor = AccToolsSettings.ReportBackColor;
                this.Label7.BackColor = AccToolsSettings.ReportBackColor;
                this.Label8.BackColor = AccToolsSettings.ListHeaderBackColor;
                this.Label15.BackColor = AccToolsSettings.ListHeaderBackColor;
                this.Label18.BackColor = AccToolsSettings.ListHeaderBackColor;
                this.Label21.BackColor = AccToolsSettings.ListHeaderBackColor;
                this.Label22.BackColor = AccToolsSettings.ListHeaderBackColor;
                this.Label23.BackColor = AccToolsSettings.ListHeaderBackColor;
                this.pnlTitle.BackColor = AccToolsSettings.ListHeaderBackColor;
                this.Label8.ForeColor = AccToolsSettings.ListHeaderForeColor;
                this.Label15.ForeColor = AccToolsSettings.ListHeaderForeColor;
                this.Label18.ForeColor = AccToolsSettings.ListHeaderForeColor;
                this.Label21.ForeColor = AccToolsSettings.ListHeaderForeColor;
                this.Label22.ForeColor = AccToolsSettings.ListHeaderForeColor;
                this.Label23.ForeColor = AccToolsSettings.ListHeaderForeColor;
                this.pnlTitle.ForeColor = AccToolsSettings.ListHeaderForeColor;
                this.pnlSum.BackColor = AccToolsSettings.ListBackColor;
                this.pnlSum.ForeColor = AccToolsSettings.ListForeColor;
                this.lblCreditRem.BackColor = AccToolsSettings.ListBackColor;
                this.lblCreditSum.BackColor = AccToolsSettings.ListBackColor;
                this.lblDebitRem.BackColor = AccToolsSettings.ListBackColor;
                this.lblDebitSum.BackColor = AccToolsSettings.ListBackColor;
                this.lblDebitItem.BackColor = AccToolsSettings.ListBackColor;
                this.lblCreditItem.BackColor = AccToolsSettings.ListBackColor;
                this.lblTotalItem.BackColor = AccToolsSettings.ListBackColor;
                this.pnlTitle.Font = AccToolsSettings.ListHeaderFont;
                this.pnlSum.Font = AccToolsSettings.ListBodyFont;
                this.pnlSelectionSum.Font = AccToolsSettings.ListBodyFont;
                this.BotPanelSize = this.pnlDown.Height;
                Graphics graphics = this.CreateGraphics();
                try
                {
                    SizeF sizeF = graphics.MeasureString("متن نمونه اصلی", AccToolsSettings.ListHeaderFont);
                    bool flag21 = sizeF.Height != (float)this.Label23.Height;
                    if (flag21)
                    {
                        this.BotPanelSize = (int)Math.Round((double)((float)this.BotPanelSize + (sizeF.Height - (float)this.pnlTitle.Height)));
                        this.pnlTitle.Height = (int)Math.Round((double)((float)this.pnlTitle.Height + (sizeF.Height - (float)this.pnlTitle.Height)));
                    }

                    sizeF = graphics.MeasureString("متن نمونه اصلی", AccToolsSettings.ListBodyFont);
                    bool flag22 = sizeF.Height != (float)this.pnlSum.Height;
                    if (flag22)
                    {
                        this.BotPanelSize = (int)Math.Round((double)((float)this.BotPanelSize + 2f * (sizeF.Height - (float)this.pnlSum.Height)));
                        this.pnlSum.Height = (int)Math.Round((double)((float)this.pnlSum.Height + (sizeF.Height - (float)this.pnlSum.Height)));
                        this.pnlSelectionSum.Height = this.pnlSum.Height;
                    }

                    bool flag23 = this.pnlDown.Height != this.BotPanelSize;
                    if (flag23)
                    {
                        this.pnlDown.Height = this.BotPanelSize;
                    }
                }
                finally
                {
                    bool flag24 = graphics != null;
                    if (flag24)
                    {
                        ((IDisposable)graphics).Dispose();
                    }
                }

                this.lblFrom.BackColor = AccToolsSettings.ReportBackColor;
                this.lblFromValue.BackColor = AccToolsSettings.ReportBackColor;
                this.lblTitle.BackColor = AccToolsSettings.ReportBackColor;
                this.lblTo.BackColor = AccToolsSettings.ReportBackColor;
                this.lblToValue.BackColor = AccToolsSettings.ReportBackColor;
                this.lblAccount.BackColor = AccToolsSettings.ReportBackColor;
                this.lblCode.BackColor = AccToolsSettings.ReportBackColor;
                this.lblAccount.BackColor = AccToolsSettings.ReportBackColor;
                this.lblSumCreditPrev.BackColor = AccToolsSettings.ReportBackColor;
                this.lblSumDebitPrev.BackColor = AccToolsSettings.ReportBackColor;
                this.Label3.ForeColor = AccToolsSettings.ReportLabel;
                this.Label7.ForeColor = AccToolsSettings.ReportLabel;
                this.Label19.ForeColor = AccToolsSettings.ReportLabel;
                this.lblCreditRem.ForeColor = AccToolsSettings.ReportValue;
                this.lblCreditSum.ForeColor = AccToolsSettings.ReportValue;
                this.lblDebitRem.ForeColor = AccToolsSettings.ReportValue;
                this.lblDebitSum.ForeColor = AccToolsSettings.ReportValue;
                this.lblFrom.ForeColor = AccToolsSettings.ReportLabel;
                this.lblFromValue.ForeColor = AccToolsSettings.ReportValue;
                this.lblTitle.ForeColor = AccToolsSettings.ReportValue;
                this.lblTo.ForeColor = AccToolsSettings.ReportLabel;
                this.lblToValue.ForeColor = AccToolsSettings.ReportValue;
                this.lblCode.ForeColor = AccToolsSettings.ReportValue;
                this.lblAccount.ForeColor = AccToolsSettings.ReportValue;
                this.lblDebitItem.ForeColor = AccToolsSettings.ReportValue;
                this.lblCreditItem.ForeColor = AccToolsSettings.ReportValue;
                this.lblTotalItem.ForeColor = AccToolsSettings.ReportValue;
                this.pnlSelectionSum.BackColor = AccToolsSettings.ListSelectionBackColor;
                this.lblSelCreditItem.BackColor = AccToolsSettings.ListSelectionBackColor;
                this.lblSelCreditRem.BackColor = AccToolsSettings.ListSelectionBackColor;
                this.lblSelCreditSum.BackColor = AccToolsSettings.ListSelectionBackColor;
                this.lblSelDebitItem.BackColor = AccToolsSettings.ListSelectionBackColor;
                this.lblSelDebitRem.BackColor = AccToolsSettings.ListSelectionBackColor;
                this.lblSelDebitSum.BackColor = AccToolsSettings.ListSelectionBackColor;
                this.lblSelTotalItem.BackColor = AccToolsSettings.ListSelectionBackColor;
                this.btnSelectionColor.BackColor = AccToolsSettings.ListSelectionBackColor;
                this.grdMainNoAutoSize.SelectionColor = AccToolsSettings.ListSelectionBackColor;
                this.dgcCredit.Width = checked((int)My.MySettingsProperty.Settings.NumberColumnWidth);
                this.dgcDebit.Width = checked((int)My.MySettingsProperty.Settings.NumberColumnWidth);
                this.dgcDate.Width = My.MySettingsProperty.Settings.DateColumnWidth;
                bool flag25 = this._LedgerForm != null && this._LedgerForm.cbShowEndDate.IsChecked;
                if (flag25)
                {
                    this.dgcEndDate.Width = My.MySettingsProperty.Settings.DateColumnWidth;
                    this.dgcEndDate.Visible = true;
                }
                else
                {
                    this.dgcEndDate.Width = 0;
                    this.dgcEndDate.Visible = false;
                }

                this.dgcNumber.Width = My.MySettingsProperty.Settings.DocNoColumnWidth;
                bool flag26 = this._LedgerForm != null && this._LedgerForm.rbBriefByDate.IsChecked;
                if (flag26)
                {
                    this.dgcCreditPrev.Width = checked((int)My.MySettingsProperty.Settings.NumberColumnWidth);
                    this.dgcDebitPrev.Width = checked((int)My.MySettingsProperty.Settings.NumberColumnWidth);
                    this.dgcRemain.Width = checked((int)My.MySettingsProperty.Settings.NumberColumnWidth);
                }
                else
                {
                    this.dgcCreditPrev.Visible = false;
                    this.dgcDebitPrev.Visible = false;
                }

                this.grdMainNoAutoSize.ResumeLayout();
                this.WindowState = FormWindowState.Maximized;
                LoadReport();

                this.Cursor = Cursors.Default;
            }
        }
    }
}
