/*
 * Shows the current computer's name together with the current operator's name and whether that
 * operator holds a post or a role, all read once from HostObject.Project during
 * InitializeInternal. If there is no current computer, or it has no current user, the related
 * properties stay null. DisposeInternal clears the fields directly, so no change notifications are
 * raised at that point.
 */
using SelbeLia.Resources.Properties;
using static SelbeLia.Hlp.OperatorsHlp;
using static SelbeLia.Hlp.PostsHlp;
using SelbeLia.ViewModels;

namespace SelbeLia.Controls
{
    public class UserInfoViewModel : DataViewModel
    {
        #region Constructors

        public UserInfoViewModel()
        {
        }

        #endregion

        #region Methods

        protected override void InitializeInternal()
        {
            var currentComputerHlp = HostObject.Project.CurrentComputer;
            if (currentComputerHlp == null)
                return;

            CurrentCompName = currentComputerHlp.Name;

            // RTPermissions may be null, and in that case no user is looked up and only the
            // computer name is filled in.
            string currentUserName = currentComputerHlp.RTPermissions?.CurrentUser;
            if (!string.IsNullOrEmpty(currentUserName))
            {
                _currentUser = currentComputerHlp.Operators[currentUserName];
                // The post is stored before CurrentRoleOrPostName is assigned, because that setter
                // also notifies CurrentRoleOrPost, which reads _currentPost.
                _currentPost = _currentUser.Post;
                CurrentUserName = _currentUser.Name;
                CurrentRoleOrPostName = _currentPost.Name;
            }
        }

        protected override void DisposeInternal()
        {
            _currentUser = null;
            _currentPost = null;
            _currentCompName = null;
            _currentUserName = null;
            _currentRoleOrPostName = null;
        }

        #endregion

        #region Private Fields

        private OperatorHlp _currentUser;
        private PostHlp _currentPost;

        private string _currentCompName;
        private string _currentUserName;
        private string _currentRoleOrPostName;

        #endregion

        #region Public Properties

        public string CurrentCompName
        {
            get => _currentCompName;
            set
            {
                if (_currentCompName == value)
                    return;

                _currentCompName = value;
                NotifyPropertyChanged(nameof(CurrentCompName));
            }
        }

        public string CurrentUserName
        {
            get => _currentUserName;
            set
            {
                if (_currentUserName == value)
                    return;

                _currentUserName = value;
                NotifyPropertyChanged(nameof(CurrentUserName));
            }
        }

        public string CurrentRoleOrPostName
        {
            get => _currentRoleOrPostName;
            set
            {
                if (_currentRoleOrPostName == value)
                    return;

                _currentRoleOrPostName = value;
                NotifyPropertyChanged(nameof(CurrentRoleOrPostName));
                // CurrentRoleOrPost is derived from _currentPost, so it is refreshed together with
                // the name.
                NotifyPropertyChanged(nameof(CurrentRoleOrPost));
            }
        }

        /// <summary>
        /// Returns the Post resource text when the post is flagged IsPost, the Role text when it is
        /// not, and an empty string when there is no post.
        /// </summary>
        public string CurrentRoleOrPost
        {
            get
            {
                if (_currentPost == null)
                    return string.Empty;

                return _currentPost.IsPost ? Resources.Properties.Resources.Post : Resources.Properties.Resources.Role;
            }
        }

        #endregion
    }
}
