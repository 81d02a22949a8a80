using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Cuyahoga.Web.UI;
using Cuyahoga.Core.Domain;
using Weltara.TimeTracker.Domain;

namespace Weltara.IssueTracker.Web
{
    public partial class TimeEntriesForIssue : System.Web.UI.UserControl
    {
        private IssueTrackerModule _module;
        /// <summary>
        /// -1 means no issue was set through IssueID, so Page_Load takes the issue from the module
        /// instead.
        /// </summary>
        private int _issueID = -1;
        private int _count = 0;
        private int tsEntryCount = 0;
        private decimal tsHoursTotal = 0;
        private decimal tsFeeTotal = 0;
        #region property accessors

        public int Count
        {
            // count the number of time entries retrieved
            get { return _count; }
        }

        public int IssueID
        {
            // set the issue the time entries are shown for
            set { _issueID = value; }
        }

        public IssueTrackerModule Module
        {
            // set the issue tracker module
            set { _module = value; }
        }
        #endregion
        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (_module == null)
			{
				// retrieve the Issue Tracker module object
				_module = ((BaseModuleControl)this.Parent).Module as IssueTrackerModule;
			}
            if (_issueID < 0)
            {
                // get the issue to show time entries for an issue
                // call up the issue tracker module's variable to retrieve the issue id querystring.
                if (_module.IssueID >= 0)
                {
                    _issueID = _module.IssueID;
                }
                else
                {
                    // no time entry
                    this.Visible = false;
                    return;
                }
            }
            // bind the gridview the first time the user control is loaded
            if (!Page.IsPostBack)
                BindData();
        }

        /// <summary>
        /// Binds the data.
        /// </summary>
        public void BindData()
        {
            TimeTrackerDB ttDB = new TimeTrackerDB(_module.SessMgr);     
            // reference the gridview and set its data source property
            wf_TimeEntries.DataSource = ttDB.GetAllTimeEntriesForIssue(_issueID);
            // bind the data source to the GridView control
            wf_TimeEntries.DataBind();

            // this acts as the total number of time entries
            _count = wf_TimeEntries.Rows.Count;
        }

        /// <summary>
        /// The totals build up across the data rows of one DataBind. The footer row is bound after
        /// them, so it sees the finished sums. The fields start at zero on each request because the
        /// control is created again.
        /// </summary>
        protected void wf_TimeEntries_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            TTTimeEntry timeEntry;
            // sum the hours for all rows
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // calculate the entry fee
                tsEntryCount += 1;
                timeEntry = (TTTimeEntry)e.Row.DataItem;
                // Decimal division keeps fractions: 90 minutes gives 1.5 hours, not 1.
                tsHoursTotal += (decimal)timeEntry.Minutes / 60;
                // At a rate of 40 per hour, 90 minutes adds 1.5 * 40 = 60.00 to the fee total.
                tsFeeTotal += ((decimal)timeEntry.Minutes / 60) *timeEntry.ServiceType.RatePerHour;
            }
            else if (e.Row.RowType == DataControlRowType.Footer)
            {
                // in the footer row, show the entry counts, total hours and total fee accumulated.
                e.Row.Cells[0].Text = "Entries: " + tsEntryCount.ToString();
                // The cell indexes 0, 2 and 5 must match the column order of wf_TimeEntries in the
                // markup.
                e.Row.Cells[2].Text = string.Format("{0:0.00}", tsHoursTotal);
                e.Row.Cells[5].Text = string.Format("{0:0.00}", tsFeeTotal);
            }
        }

        /// <summary>
        /// Gets the hours spent.
        /// </summary>
        /// <param name="minutesText">Time spent in minutes.</param>
        /// <returns></returns>
        public string GetHoursSpent(string minutesText)
        {
            int minutes = 0;
            // convert the time entry in minutes to hours
            if (Int32.TryParse(minutesText, out minutes))
                return ((decimal)minutes / 60).ToString("0.00");

            // Text that is not an integer shows as "--" instead of throwing.
            return "--";
        }

        /// <summary>
        /// Gets the entry fee.
        /// </summary>
        /// <param name="minutesText">The minutes text.</param>
        /// <param name="ratePerHourText">The rate per hour text.</param>
        /// <returns></returns>
        public string GetEntryFee(string minutesText, string ratePerHourText)
        {
            int minutes = 0;
            decimal hourlyRate;
            decimal hours;
            if (Int32.TryParse(minutesText, out minutes))
                // convert the time entry in minutes to hours
                hours = (decimal)minutes / 60;
            else
                hours = 0;
            // Minutes that don't parse count as 0 hours, so a valid rate gives "0.00". Only a rate
            // that doesn't parse gives "--".
            if (Decimal.TryParse(ratePerHourText, out hourlyRate))
                return (hours * hourlyRate).ToString("0.00");

            return "--"; 
        }
    }
}
