using System;
using AccWin.AccTools;

namespace AccWin.AccReports
{
    public partial class LedgerShow : BaseFormRad
    {
        public delegate void ShowDocHandler(object sender, ShowDocEvent e);

        /// <summary>A request to show a document: its ID and its number.</summary>
        public class ShowDocEvent : EventArgs
        {
            public long DocID;
            public long Number;

            public ShowDocEvent(long DocID, long Number)
            {
                this.DocID = DocID;
                this.Number = Number;
            }
        }
    }
}
