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
                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 1) != 0)
                    {
                        this.lvShowSellfactor.Items[1].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 2) != 0)
                    {
                        this.lvShowSellfactor.Items[2].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 4) != 0)
                    {
                        this.lvShowSellfactor.Items[3].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 8) != 0)
                    {
                        this.lvShowSellfactor.Items[4].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 16) != 0)
                    {
                        this.lvShowSellfactor.Items[5].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 32) != 0)
                    {
                        this.lvShowSellfactor.Items[6].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 64) != 0)
                    {
                        this.lvShowSellfactor.Items[7].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 128) != 0)
                    {
                        this.lvShowSellfactor.Items[8].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 256) != 0)
                    {
                        this.lvShowSellfactor.Items[9].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 512) != 0)
                    {
                        this.lvShowSellfactor.Items[10].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 1024) != 0)
                    {
                        this.lvShowSellfactor.Items[11].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 2048) != 0)
                    {
                        this.lvShowSellfactor.Items[12].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 4096) != 0)
                    {
                        this.lvShowSellfactor.Items[13].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 8192) != 0)
                    {
                        this.lvShowSellfactor.Items[14].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 16384) != 0)
                    {
                        this.lvShowSellfactor.Items[15].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 32768) != 0)
                    {
                        this.lvShowSellfactor.Items[16].Checked = true;
                    }

                    if ((Conversions.ToInteger(this.lblShowSellfactorFlags.Text) & 65536) != 0)
                    {
                        this.lvShowSellfactor.Items[18].Checked = true;
                    }

                    if (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) == 0 || Conversions.ToInteger(this.lblShowSellfactorFlags.Text) == 65536)
                    {
                        this.lvShowSellfactor.Items[18].Checked = true;
                    }
                    else
                    {
                        if (Conversions.ToInteger(this.lblShowSellfactorFlags.Text) == 65535 || Conversions.ToInteger(this.lblShowSellfactorFlags.Text) == 131071)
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

                if (SharedData.AppConfig.Company.SellFactor.GenFullDoc)
                {
                    this.lvShowSellfactor.Items[18].Checked = false;
                }

                this.btnChangeAccount.Enabled = My.MyProject.User.IsInRole(Microsoft.VisualBasic.ApplicationServices.BuiltInRole.Administrator);
                if (SharedData.AppConfig.Global.UseMultilineDescription)
                {
                    this.dgcDescription.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                }
                else
                {
                    this.dgcDescription.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
                }

                string decFormat;
                switch (SharedData.AppConfig.Company.RialDecimalLedger)
                {
                    case AccConfigurationValues.CompanyInfo.DecimalCutType.NoDecimal:
                        decFormat = Common.NumberFormat(5);
                        break;

                    case AccConfigurationValues.CompanyInfo.DecimalCutType.MillYear:
                        decFormat = Common.NumberFormat(0);
                        break;

                    case AccConfigurationValues.CompanyInfo.DecimalCutType.MillSel:
                        decFormat = Common.NumberFormat(0);
                        break;

                    default:
                        decFormat = Common.NumberFormat();
                        break;
                }

                this.dgcDebit.DefaultCellStyle.Format = decFormat;
                this.dgcCredit.DefaultCellStyle.Format = decFormat;
                this.dgcDebitPrev.DefaultCellStyle.Format = decFormat;
                this.dgcCreditPrev.DefaultCellStyle.Format = decFormat;
                this.dgcRemain.DefaultCellStyle.Format = decFormat;
                this.dgcDebit.DefaultCellStyle.NullValue = "--";
                this.dgcCredit.DefaultCellStyle.NullValue = "--";
                this.dgcDebitPrev.DefaultCellStyle.NullValue = "--";
                this.dgcCreditPrev.DefaultCellStyle.NullValue = "--";
                this.dgcRemain.DefaultCellStyle.NullValue = "--";
                this.dgcDebitMil.DefaultCellStyle.Format = decFormat;
                this.dgcCreditMil.DefaultCellStyle.Format = decFormat;
                this.lblDebitRem.Format = decFormat;
                this.lblCreditRem.Format = decFormat;
                this.lblDebitSum.Format = decFormat;
                this.lblCreditSum.Format = decFormat;
                this.lblSelDebitRem.Format = decFormat;
                this.lblSelCreditRem.Format = decFormat;
                this.lblSelDebitSum.Format = decFormat;
                this.lblSelCreditSum.Format = decFormat;
                this.dgcRemain.Visible = false;
                if (this._LedgerForm == null || !this._LedgerForm.rbBriefByDate.IsChecked)
                {
                    this.dgcDebitPrev.Visible = false;
                    this.dgcCreditPrev.Visible = false;
                }
                else
                {
                    this.dgcDebitPrev.Visible = true;
                    this.dgcCreditPrev.Visible = true;
                }

                if (SharedData.AppConfig.Company.TarikhShamsi)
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
                    if (sizeF.Height != this.Label23.Height)
                    {
                        this.BotPanelSize = (int)Math.Round(this.BotPanelSize + (sizeF.Height - this.pnlTitle.Height));
                        this.pnlTitle.Height = (int)Math.Round(this.pnlTitle.Height + (sizeF.Height - this.pnlTitle.Height));
                    }

                    sizeF = graphics.MeasureString("متن نمونه اصلی", AccToolsSettings.ListBodyFont);
                    if (sizeF.Height != this.pnlSum.Height)
                    {
                        this.BotPanelSize = (int)Math.Round(this.BotPanelSize + 2f * (sizeF.Height - this.pnlSum.Height));
                        this.pnlSum.Height = (int)Math.Round(this.pnlSum.Height + (sizeF.Height - this.pnlSum.Height));
                        this.pnlSelectionSum.Height = this.pnlSum.Height;
                    }

                    if (this.pnlDown.Height != this.BotPanelSize)
                    {
                        this.pnlDown.Height = this.BotPanelSize;
                    }
                }
                finally
                {
                    if (graphics != null)
                    {
                        graphics.Dispose();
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
                if (this._LedgerForm != null && this._LedgerForm.cbShowEndDate.IsChecked)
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
                if (this._LedgerForm != null && this._LedgerForm.rbBriefByDate.IsChecked)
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
