/*
 * Wraps one RecoveryLinkBase as a bindable row. The constructor derives the inner name, outer name
 * and link type text, then Evaluate points the link at the outer name and sets the visible,
 * enabled and checked flags from CanRecover. Editing OuterFullDisplayName repeats that evaluation,
 * asks the shared IStatisticsManager to recount, and raises notifications for the affected flags.
 * Selection changes go to the ISelectionManager together with this row.
 */
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.LinksRecovery;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Library.Extensions;
using System.ComponentModel;
using System.Linq;

namespace AlvaVio.Framework.UI.Dialogs.LinksRecovery.Mvvm
{
    public class LinkRecoveryRowViewModel : ISingleSelectable, INotifyPropertyChanged
    {
        /// <summary>
        /// Suffixes built once in the constructor from resources; OuterLinkTooltip appends
        /// InnerElementString and InnerLinkTooltip appends OuterElementString.
        /// </summary>
        private readonly string InnerElementString;
        private readonly string OuterElementString;

        private string _OuterFullDisplayName;
        public string OuterFullDisplayName
        {
            get => _OuterFullDisplayName;
            set
            {
                // Only a real change runs this sequence. Evaluate must come before CountStats so
                // the recount sees the new IsChecked. The three flag notifications are raised here
                // because Evaluate writes the backing fields without notifying.
                if (_OuterFullDisplayName != value)
                {
                    _OuterFullDisplayName = value; 
                    OnPropertyChanged(nameof(OuterFullDisplayName));
                    IsEdited = true;
                    Evaluate();
                    _StatisticsManager.CountStats();
                    OnPropertyChanged(nameof(IsVisible));
                    OnPropertyChanged(nameof(IsEnabled));
                    OnPropertyChanged(nameof(IsChecked));
                }
            }
        }
        public string InnerFullDisplayName { get; private set; }
        public string LinkType { get; private set; }

        public ItemInstance NewItem { get; private set; }
        public readonly RecoveryLinkBase RecoveryLink;

        private readonly IStatisticsManager _StatisticsManager;
        private readonly ISelectionManager _SelectionManager;

        #region Отображаемые поля

        /// <summary>
        /// For a forward link the outer side shows the backward display name and the inner side the
        /// forward one; a backward link swaps them.
        /// </summary>
        public string OuterLinkTooltip =>
            (RecoveryLink.IsForward
                ? RecoveryLink.Link.LinkType.BackwardDisplayName
                : RecoveryLink.Link.LinkType.DisplayName) + InnerElementString;

        public string InnerLinkTooltip =>
            (RecoveryLink.IsForward
                ? RecoveryLink.Link.LinkType.DisplayName
                : RecoveryLink.Link.LinkType.BackwardDisplayName) + OuterElementString;

        private bool _IsChecked;
        public bool IsChecked
        {
            get => _IsChecked;
            set
            {
                // There is no equality check, so every assignment, even of the same value,
                // notifies and recounts statistics.
                _IsChecked = value;
                OnPropertyChanged(nameof(IsChecked));
                _StatisticsManager.CountStats();
            }
        }

        private bool _IsEnabled;
        public bool IsEnabled
        {
            get => _IsEnabled;
            set
            {
                _IsEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        private bool _IsVisible;
        public bool IsVisible
        {
            get => _IsVisible;
            set
            {
                _IsVisible = (value);
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        private bool _isEdited;
        public bool IsEdited
        {
            get => _isEdited;
            set
            {
                _isEdited = value;
                OnPropertyChanged("IsEdited");
            }
        }

        private bool _IsSelected;

        public bool IsSelected
        {
            get => _IsSelected;
            set
            {
                _IsSelected = value;
                OnPropertyChanged(nameof(IsSelected));
                // Both selecting and deselecting are reported, with this row passed as the source.
                _SelectionManager.RaiseSingleSelectedChanged(value, this);
            }
        }

        private bool _IsSingleSelected;

        public bool IsSingleSelected
        {
            get => _IsSingleSelected;
            set
            {
                _IsSingleSelected = value;
                OnPropertyChanged(nameof(IsSingleSelected));
            }
        }

        #endregion

        public LinkRecoveryRowViewModel(
            RecoveryLinkBase recoveryLink,
            IStatisticsManager statisticsManager,
            ISelectionManager selectionManager
        )
        {
            InnerElementString = " (" + Resources.LinksRecovery_Внутренний_элемент + ")";
            OuterElementString = " (" + Resources.LinksRecovery_Внешний_элемент + ")";

            RecoveryLink = recoveryLink;
            _StatisticsManager = statisticsManager;
            _SelectionManager = selectionManager;

            // For items of either of the two connection types, the name shown is that of the item
            // on the far side of the out or in link, not the connection itself. Any other item
            // shows its own FullName.
            if (RecoveryLink.NewItem.ItemType.Is(TypesManager.Instance.GetItemType("SelbeLia.View.Connection")) ||
                RecoveryLink.NewItem.ItemType.Is(TypesManager.Instance.GetItemType("SelbeLia.Program.Connection")))
            {
                var connection = RecoveryLink.NewItem;

                var outLink = connection.Links.FirstOrDefault(x => x.LinkType.Is(TypesManager.Instance.GetLinkType("Scheme.OutLink")));
                var inLink = connection.Links.FirstOrDefault(x => x.LinkType.Is(TypesManager.Instance.GetLinkType("Scheme.InLink")));

                if (outLink != null && inLink != null)
                {
                    InnerFullDisplayName = connection.FullName;
                }

                if (outLink == null && inLink == null)
                {
                    InnerFullDisplayName = @"";

                }

                if (outLink != null)
                {
                    var innerItem = outLink.GetOtherItem(connection);
                    InnerFullDisplayName = innerItem?.FullName.ToSomeString();
                }

                // This is assigned last, so when both links exist the in-link's other item decides
                // the name. If that other item is null, the name becomes null.
                if (inLink != null)
                {
                    var innerItem = inLink.GetOtherItem(connection);
                    InnerFullDisplayName = innerItem?.FullName.ToSomeString();
                }
            }
            else
            {
                InnerFullDisplayName = RecoveryLink.NewItem.FullName;
            }

            _OuterFullDisplayName = RecoveryLink.OtherItemFullDisplayName;
            // Joins the type name and the direction value with no separator.
            LinkType = RecoveryLink.Link.LinkType.TypeName + RecoveryLink.Direction;
            NewItem = RecoveryLink.NewItem;

            Evaluate();
        }

        /// <summary>
        /// Passes the current outer name to SetOtherItem, then sets the flags from CanRecover;
        /// IsVisible ends true in both branches. No notifications are raised here, so callers other
        /// than the constructor must raise them.
        /// </summary>
        public void Evaluate()
        {
            RecoveryLink.SetOtherItem(_OuterFullDisplayName);

            if (RecoveryLink.CanRecover())
            {
                _IsVisible = true;
                _IsEnabled = true;
                _IsChecked = true;
            }
            else
            {
                _IsVisible = true;
                _IsEnabled = false;
                _IsChecked = false;
            }
        }

        #region property changed

        /// <summary>
        /// Initialised with an empty handler so OnPropertyChanged can invoke it without a null
        /// check, even before any view subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (b, c) => { };

        private void OnPropertyChanged(string prop)
        {

            PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        /// <summary>
        /// Raises the notification without changing _IsSingleSelected, so bindings re-read its
        /// current value.
        /// </summary>
        public void RaiseSingleSelectedChanged()
        {
            OnPropertyChanged(nameof(IsSingleSelected));
        }
        #endregion
    }
}
