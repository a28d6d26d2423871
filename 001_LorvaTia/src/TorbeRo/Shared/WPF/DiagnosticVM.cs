/*
 * A bindable view model for a feedback form. Each property setter stores its value and raises
 * PropertyChanged with the property's name, so bound controls refresh. The Visibility and enabled
 * properties only drive the view; this class never reads them. GetFeedbackConfig packs the trimmed
 * name and email into a UserDefinedFeedbackConfig, together with text built from the ticket and
 * description. It always sets AttachLogs and never PostToForum.
 */
using System;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using TorbeRo.Shared.WPF;
using GalroLio.CorpServices.Feedback;
using GalroLio.CorpServices;
using Visibility = System.Windows.Visibility;
using System.ComponentModel;

namespace TorbeRo.Shared.WPF
{
    [Obfuscation]
    public class DiagnosticVM : INotifyPropertyChanged
    {
        public Visibility UserNameVisibility
        {
            get { return _userNameVisibility; }
            set { _userNameVisibility = value; OnPropertyChanged("UserNameVisibility"); }
        }
        /// <summary>
        /// Starts as Collapsed, so the name field is hidden until shown. The other Visibility
        /// fields have no initializer and so start at the enum default, Visible.
        /// </summary>
        private Visibility _userNameVisibility = Visibility.Collapsed;

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; OnPropertyChanged("UserName"); }
        }
        private string _userName;

        public Visibility UserEmailVisibility
        {
            get { return _userEmailVisibility; }
            set { _userEmailVisibility = value; OnPropertyChanged("UserEmailVisibility"); }
        }
        private Visibility _userEmailVisibility;

        public bool UserEmailIsEnabled
        {
            get { return _userEmailIsEnabled; }
            set { _userEmailIsEnabled = value; OnPropertyChanged("UserEmailIsEnabled"); }
        }
        private bool _userEmailIsEnabled = true;

        /// <summary>
        /// DataAnnotations treats null, empty and whitespace-only values as missing here. This only
        /// takes effect when something runs a Validator; nothing in this class does.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string UserEmail
        {
            get { return _userEmail; }
            set { _userEmail = value; OnPropertyChanged("UserEmail"); }
        }
        private string _userEmail;

        public string UserEmailLabel
        {
            get { return _userEmailLabel; }
            set { _userEmailLabel = value; OnPropertyChanged("UserEmailLabel"); }
        }
        private string _userEmailLabel;

        public Visibility TicketVisibility
        {
            get { return _ticketVisibility; }
            set { _ticketVisibility = value; OnPropertyChanged("TicketVisibility"); }
        }

        private Visibility _ticketVisibility;

        public string Ticket
        {
            get { return _ticket; }
            set { _ticket = value; OnPropertyChanged("Ticket"); }
        }
        private string _ticket;

        public Visibility LinkToLogVisibility
        {
            get { return _linkToLogVisibility; }
            set { _linkToLogVisibility = value; OnPropertyChanged("LinkToLogVisibility"); }
        }
        private Visibility _linkToLogVisibility;

        public bool IncludeEventLogsVisible
        {
            get { return _includeEventLogsVisible; }
            set { _includeEventLogsVisible = value; OnPropertyChanged("IncludeEventLogsVisible"); }
        }
        private bool _includeEventLogsVisible;

        public bool IncludeEventLogs
        {
            get { return _includeEventLogs; }
            set { _includeEventLogs = value; OnPropertyChanged("IncludeEventLogs"); }
        }
        private bool _includeEventLogs;

        public bool IsDescriptionRequired
        {
            get { return _isDescriptionRequired; }
            set { _isDescriptionRequired = value; OnPropertyChanged("IsDescriptionRequired"); }
        }
        /// <summary>
        /// Defaults to true. Nothing in this class enforces it.
        /// </summary>
        private bool _isDescriptionRequired = true;

        public string ProblemDescription
        {
            get { return _problemDescription; }
            set { _problemDescription = value; OnPropertyChanged("ProblemDescription"); }
        }
        private string _problemDescription;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means an unsubscribe between the null check and
            // the call cannot lead to invoking null.
            var e = PropertyChanged;
            if (e != null)
            {
                e(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Callers never get null back: null or "" become "", and "  a " becomes "a".
        /// </summary>
        private static string Trim( string text )
        {
            if ( string.IsNullOrEmpty( text ) )
                return string.Empty;

            return text.Trim();
        }

        /// <summary>
        /// The ticket line is added only when the ticket is non-blank after trimming. For example,
        /// Ticket " 42 " and description " disk full " give "Ticket:42" and "disk full", each
        /// followed by a newline. A null description still adds an empty line.
        /// </summary>
        private string GetProblemDescription()
        {
            var sb = new StringBuilder();
            var ticket = Trim(Ticket);
            if (!string.IsNullOrEmpty(ticket))
                sb.AppendLine($"Ticket:{ticket}");

            sb.AppendLine(Trim(ProblemDescription));

            return sb.ToString();
        }

        /// <summary>
        /// Because every field goes through Trim, null inputs arrive in the config as empty strings
        /// rather than null.
        /// </summary>
        public UserDefinedFeedbackConfig GetFeedbackConfig()
        {
            return new UserDefinedFeedbackConfig()
            {
                UserName = Trim( UserName ),
                Email = Trim( UserEmail ),
                Text = GetProblemDescription(),
                AttachLogs = true,
                PostToForum = false,
            };
        }
    }
}
