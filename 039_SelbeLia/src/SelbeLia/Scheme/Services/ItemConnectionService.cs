/*
 * Exposes a scheme connection item to the designer by resolving its two endpoints through the In
 * and Out links, building a display name from them and supplying that name whenever the item's
 * display name is requested. Endpoints, their names and the combined name are cached lazily and
 * are all dropped together when the item's links or connection modifier change, or when an
 * endpoint's name or modifier type changes. It also derives a colour from an index and an
 * arrowhead from the drawn path, and routes commands that toggle the line/reference view or edit
 * the target's converter. Handlers are attached in OnInstanceAttached and removed in Dispose.
 */
using System.Linq;
using System.Windows.Media;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Designer.UI.Services;
using SelbeLia.Scheme.Common;
using System;
using System.ComponentModel;
using SelbeLia.Types;
using AlvaVio.Framework.Core.Services.Item;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Содержит описание контекста соединения. В том числе валидность пути, путь, источник, приемник. Также подменяет ExtendedName у узла
    /// </summary>
    [DisplayName("Сервис соединений элемента")]
    [Description("Содержит описание контекста соединения. В том числе валидность пути, путь, источник, приемник. Также подменяет ExtendedName у узла")]
    [AlvaVio.Framework.Core.Services.ServiceDefinition(typeof(AlvaVio.Framework.Designer.UI.Services.ItemConnectionServiceConfig))]
    public class ItemConnectionService : AlvaVio.Framework.Core.Services.Item.ItemService, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Weight at which ExtendedDisplayName is offered as the display name; a value already
        /// supplied with a higher weight is left in place.
        /// </summary>
        private const int ValueWeight = 200;

        /// <summary>
        /// Cached endpoints, resolved on first read of Source and Target; a null value means
        /// "resolve again", and each non-null endpoint carries a subscription to its
        /// ItemPropertyChanged.
        /// </summary>
        private ItemInstance _source;
        private ItemInstance _target;
        /// <summary>
        /// Cached endpoint names; null means they are rebuilt through GetSourceName on the next
        /// read.
        /// </summary>
        public string _sourceName;
        public string _targetName;

        public int Index
        {
            get
            {
                return _index;
            }

            // Color is derived from the index, so it is announced together with Index.
            set
            {
                _index = value;
                NotifyPropertyChanged("Index");
                NotifyPropertyChanged("Color");
            }
        }

        public Brush Color
        {
            get
            {
                // The remainder picks one of ten brushes, e.g. Index 13 gives 3 and Red; a
                // negative index gives a negative remainder, which falls to the default Black.
                switch (_index % 10)
                {
                    case 0:
                        return Brushes.Black;
                    case 1:
                        return Brushes.Blue;
                    case 2:
                        return Brushes.LightGreen;
                    case 3:
                        return Brushes.Red;
                    case 4:
                        return Brushes.DarkCyan;
                    case 5:
                        return Brushes.DarkOrange;
                    case 6:
                        return Brushes.Violet;
                    case 7:
                        return Brushes.Chocolate;
                    case 8:
                        return Brushes.DeepPink;
                    case 9:
                        return Brushes.DeepSkyBlue;
                    default:
                        return Brushes.Black;

                }
            }
        }

        private int _index;

        public bool IsUsageConnection
        {
            get
            {
                // Reads the cached fields rather than the Source and Target properties, so this is
                // false until both endpoints have been resolved.
                var sourceContainer = GetVarContainer(_source);
                var targetContainer = GetVarContainer(_target);

                if (sourceContainer != null &&
                    targetContainer != null)
                {
                    // True only when the nearest VarContainer above each endpoint sits under the
                    // same parent item.
                    return sourceContainer.Parent == targetContainer.Parent;
                }
                return false;
            }
        }

        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            switch(command)
            {
                // Offered only on a usage connection currently shown as broken (as a reference);
                // on other connections the break falls through to false.
                case "Connections.ShowConnectionLine":
                {

                    if (IsUsageConnection)
                    {
                        return ItemInstance.GetPropertyValue<bool>("SelbeLia.Program.BreakedConnection");
                    }
                    break;

                }
                // The reverse case: offered only on a usage connection that is currently drawn as
                // a line.
                case "Connections.ShowConnectionRef":
                {

                    if (IsUsageConnection)
                    {
                        return !ItemInstance.GetPropertyValue<bool>("SelbeLia.Program.BreakedConnection");
                    }
                    break;

                }
                case @"CreateIOLinkService.EditConverter":
                {
                    return  CanEditConverter();
                }
                default:
                {
                    return base.CanExecuteCommand(command, commandParameter);
                }
            }
            return false;
        }

        public override object ExecuteCommand(string command, object commandParameter)
        {
            switch(command)
            {
                // Both view toggles only flip the flag and then still return whatever the base
                // class produces for the command.
                case "Connections.ShowConnectionLine":
                {
                    ItemInstance.SetProperty("SelbeLia.Program.BreakedConnection", false);
                    break;
                }
                case "Connections.ShowConnectionRef":
                {
                    ItemInstance.SetProperty("SelbeLia.Program.BreakedConnection", true);
                    break;
                }
                case @"CreateIOLinkService.EditConverter":
                {
                    // Returned directly, so the base class never sees this command.
                    return EditConverter();
                }
            }
            return base.ExecuteCommand(command, commandParameter);
        }

        public string ExtendedDisplayName
        {
            get
            {
                // Built once and cached; every handler that invalidates an endpoint or its name
                // clears this field as well.
                if (_extendedDisplayName == null)
                {
                    // Uses the endpoint's grandparent's display name, or an empty string when any
                    // link in that chain is missing. For example, grandparents "Pump" and "Valve"
                    // with names "Out" and "In" give "Pump.Out-Valve.In"; with no grandparents it
                    // is ".Out-.In".
                    string fullName = "";
                    if (Source != null &&
                        Source.Parent != null &&
                        Source.Parent.Parent != null)
                    {
                        fullName = Source.Parent.Parent.DisplayName;
                    }

                    string targetFullName = "";
                    if (Target != null &&
                        Target.Parent != null &&
                        Target.Parent.Parent != null)
                    {
                        targetFullName = Target.Parent.Parent.DisplayName;
                    }
                    _extendedDisplayName = $"{fullName}.{SourceName}-{targetFullName}.{TargetName}";
                }
                return _extendedDisplayName;
            }
        }

        public ItemInstance Source
        {
            get
            {
                if (_source == null)
                {
                    // An outgoing link is required first; only then is the source taken as the
                    // item reached backward over the In link.
                    var src = ItemInstance.FollowLink(SchemeLinks.OutLink).FirstOrDefault();
                    if (src != null)
                    {
                        _source = ItemInstance.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
                        // The subscription keeps SourceName and the display name in step with
                        // changes on the source item.
                        if (_source != null)
                            _source.ItemPropertyChanged += _source_ItemPropertyChanged;


                        NotifyPropertyChanged(nameof(IsUsageConnection));
                    }                    
                    
                }
                return _source;
            }
        }

        private void _source_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            // A display-name change on a constant endpoint is ignored because its shown name
            // comes from its value, not its display name. A modifier-type change below always
            // rebuilds the name.
            if (e.PropertyType ==  CommonProperties.DisplayName)
            {
                var modType = _source.GetPropertyValue<ModifierTypes>(SchemeProperties.ModifierType);
                if (modType != ModifierTypes.CONSTANT)
                {
                    _sourceName = null;
                    _extendedDisplayName = null;
                    NotifyPropertyChanged("SourceName");
                    NotifyPropertyChanged("DisplayName");
                    ItemInstance.ResetDisplayName();
                }
                
            }
            else if (e.PropertyType == SchemeProperties.ModifierType)
            {
                _sourceName = null;
                _extendedDisplayName = null;
                NotifyPropertyChanged("SourceName");
                NotifyPropertyChanged("DisplayName");
                ItemInstance.ResetDisplayName();
            }
        }

        private void _target_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            // Mirrors the source handler for the target endpoint, clearing only the target name
            // along with the shared display name.
            if (e.PropertyType == CommonProperties.DisplayName)
            {
                var modType = _target.GetPropertyValue<ModifierTypes>(SchemeProperties.ModifierType);
                if (modType != ModifierTypes.CONSTANT)
                {
                    _targetName = null;
                    _extendedDisplayName = null;
                    NotifyPropertyChanged("TargetName");
                    NotifyPropertyChanged("DisplayName");
                    ItemInstance.ResetDisplayName();
                }
                
            }
            else if (e.PropertyType == SchemeProperties.ModifierType)
            {
                _targetName = null;
                _extendedDisplayName = null;
                NotifyPropertyChanged("TargetName");
                NotifyPropertyChanged("DisplayName");
                ItemInstance.ResetDisplayName();
            }
        }

        protected override void OnInstanceAttached()
        {
            // These three subscriptions are removed in Dispose.
            ItemInstance.ItemLinkChanged += ItemInstance_ItemLinkChanged;
            ItemInstance.PropertyRequested += ItemInstance_PropertyRequested;
            ItemInstance.PropertyChanged += ItemInstance_PropertyChanged;
            base.OnInstanceAttached();
        }

        void ItemInstance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null property name is the INotifyPropertyChanged signal that all properties may
            // have changed, so it is treated like a change of the connection modifier, which is
            // part of both endpoint names.
            if(e.PropertyName == null ||
                e.PropertyName == SchemeProperties.ConnectionModifier.TypeName)
            {
                if (_source != null)
                {
                    // Unsubscribe before dropping the reference so the old endpoint no longer
                    // drives this service.
                    _source.ItemPropertyChanged -= _source_ItemPropertyChanged;
                }
                _source = null;
                _sourceName = null;
                NotifyPropertyChanged(nameof(SourceName));
                if (_target != null)
                {
                    _target.ItemPropertyChanged -= _target_ItemPropertyChanged;
                }
                _target = null;
                _targetName = null;
                NotifyPropertyChanged(nameof(TargetName));
                _extendedDisplayName = null;
                NotifyPropertyChanged("DisplayName");
                // Resetting the item's display name makes the framework request it again, which
                // reaches ItemInstance_PropertyRequested and rebuilds the name from fresh
                // endpoints.
                ItemInstance.ResetDisplayName();
            }
        }

        void ItemInstance_PropertyRequested(ItemInstance sender, PropertyRequestedEventArgs e)
        {
            // Requests carrying a property definition attribute are left to the framework.
            if (e.PropertyDefAttribute != default(PropertyDefAttribute))
            {
                return;
            }

            // Supplies the connection name only when no stronger value is present; an existing
            // value of weight exactly 200 is replaced.
            if (e.PropertyType == CommonProperties.DisplayName &&
                e.ValueWeight <= ValueWeight)
            {
                e.SetValue(ExtendedDisplayName, ValueWeight);
            }
        }

        void ItemInstance_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            
            // Any added or removed In or Out link can change which items are the endpoints, so
            // both are dropped and re-resolved on next read.
            if (e.Action == NotifyItemLinkChangedAction.AddLink ||
                e.Action == NotifyItemLinkChangedAction.RemovedLink)
            {
                if(e.LinkType == SchemeLinks.InLink ||
                    e.LinkType == SchemeLinks.OutLink)
                {
                    if(_source != null)
                    {
                        _source.ItemPropertyChanged -= _source_ItemPropertyChanged;
                    }
                    _source = null;
                    _sourceName = null;
                    _extendedDisplayName = null;
                    NotifyPropertyChanged("SourceName");
                    NotifyPropertyChanged("DisplayName");
                    ItemInstance.ResetDisplayName();

                    if (_target != null)
                    {
                        _target.ItemPropertyChanged -= _target_ItemPropertyChanged;
                    }
                    _target = null;
                    _targetName = null;
                    _extendedDisplayName = null;
                    NotifyPropertyChanged("TargetName");
                    NotifyPropertyChanged("DisplayName");
                    ItemInstance.ResetDisplayName();
                }
                
            }   
        }

        public string SourceName
        {
            get
            {
                // Cached until one of the handlers clears it.
                if(_sourceName == null)
                {
                    _sourceName = GetSourceName(Source, ItemInstance);
                }
                return _sourceName;
            }
        }

        /// <summary>
        /// Static and shared by SourceName and TargetName; the second argument is the connection
        /// item, whose ConnectionModifier is appended to the endpoint's parameter name.
        /// </summary>
        public static string GetSourceName(ItemInstance Source, ItemInstance ItemInstance)
        {
            var valueContainer = Source;
            // A missing endpoint is named with a resource text instead of a path.
            if (valueContainer == null)
            {
                return SelbeLia.Scheme.UI.Properties.Resources.ItemConnectionService_GetSourceName_Связь_разорвана;
            }
            var instanceType = valueContainer.GetPropertyValue<ModifierTypes>(SchemeProperties.ModifierType);
            
            // A constant endpoint is named by its value, or by an empty string when the value is
            // null.
            if (instanceType == ModifierTypes.CONSTANT)
            {
                var valContainer = valueContainer.GetService<SelbeLia.Scheme.Services.ValueType.ValueTypeService>();

                if (valContainer.Value == null)
                {
                    return "";
                }
                return valContainer.Value.ToString();
            }
            // The modifier is appended with no separator. For example, parameter name "Speed",
            // modifier "Low" and container "Motor" give "Motor.SpeedLow"; without a VarContainer
            // ancestor the result is "SpeedLow".
            var tsElementName = ItemInstance.GetPropertyValue<string>(SchemeProperties.ConnectionModifier);
            var valueName = SelbeLia.Scheme.Services.CompileService.CompilePOUHlp.GetFullParameterName(valueContainer, null, null) + tsElementName;

            var varContainer = GetVarContainer(valueContainer);
            if (varContainer != null)
            {
                return varContainer.DisplayName + "." + valueName;
            }
            else
            {
                return valueName;
            }
        }

        /// <summary>
        /// Walks up from the item itself through its parents and returns the first VarContainer, or
        /// null when none is found; a null start returns null.
        /// </summary>
        private static ItemInstance GetVarContainer(ItemInstance source)
        {
            var valueContainer = source;
            while (valueContainer != null &&
                   !valueContainer.ItemType.Is(SchemeTypes.VarContainer))
            {
                valueContainer = valueContainer.Parent;
            }
            return valueContainer;
        }

        public ItemInstance Target
        {
            get
            {

                if (_target == null)
                {
                    // Unlike Source, the target is the item reached forward over the Out link.
                    _target = ItemInstance.FollowLink(SchemeLinks.OutLink).FirstOrDefault();
                    if(_target != null)
                    {
                        _target.ItemPropertyChanged += _target_ItemPropertyChanged;
                    }
                    // Raised whenever the target had to be resolved, including when none was
                    // found.
                    NotifyPropertyChanged(nameof(IsUsageConnection));
                } return _target;
            }
        }

        public string TargetName
        {
            get
            {
                // Uses the same naming rules as the source through GetSourceName.
                if (_targetName == null)
                {
                    _targetName = GetSourceName(Target, ItemInstance);
                }
                return _targetName;
            }
        }
        /// <summary>
        /// Delegates to the first service on the target that lists the converter-editing command;
        /// the result is null when there is no target, no such service, or the command returns
        /// something other than an ItemInstance.
        /// </summary>
        protected ItemInstance EditConverter()
        {
            if (Target == null)
            {
                return null;
            }

            foreach (var service in Target.Services.OfType<ServiceBase>())
            {
                var command =
                    service.Commands.FirstOrDefault(c => c.CommandName == "CreateIOLinkService.EditConverter");
                if (command != null)
                {
                    return service.ExecuteCommand("CreateIOLinkService.EditConverter", null) as ItemInstance;
                }
            }

            return null;
        }

        /// <summary>
        /// Must pick the same service as EditConverter so that enabling and running the command
        /// agree.
        /// </summary>
        protected bool CanEditConverter()
        {
            if (Target == null)
            {
                return false;
            }

            foreach (var service in Target.Services.OfType<ServiceBase>())
            {
                var command =
                    service.Commands.FirstOrDefault(c => c.CommandName == "CreateIOLinkService.EditConverter");
                if (command != null)
                {
                    return service.CanExecuteCommand("CreateIOLinkService.EditConverter", null);
                }
            }

            return false;
        }

        public PathInfo PathInfo
        {
            get { return _pathInfo; }
            set
            {
                _pathInfo = value;
                NotifyPropertyChanged(nameof(PathInfo));
                // A null path or one with no points yields an empty arrowhead rather than null.
                if (value == null ||
                    value.Points.Count == 0)
                {
                    FlowDirectionPath = new ConnectionPointCollection();
                }
                else
                {
                    // Draws a closed triangle whose tip is the last path point, pointing in the +x
                    // direction. For a last point (100, 50) the corners are (93, 46) and (93, 54),
                    // and the tip is repeated to close the shape.
                    var lastPoint = value.Points.Last();
                    var x = lastPoint.Point.X;
                    var y = lastPoint.Point.Y;
                    var flowDirectionPath = new ConnectionPointCollection();
                    flowDirectionPath.Add(lastPoint);
                    flowDirectionPath.Add(new ConnectionPoint(x - 7, y - 4));
                    flowDirectionPath.Add(new ConnectionPoint(x - 7, y + 4));
                    flowDirectionPath.Add(lastPoint);


                    FlowDirectionPath = flowDirectionPath;
                }
            }
        }
       

        public ConnectionPointCollection FlowDirectionPath
        {
            get { return _flowDirectionPath; }
            // Setting the arrowhead raises a change notification so the bound shape redraws.
            set { _flowDirectionPath = value; NotifyPropertyChanged(nameof(FlowDirectionPath)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is read into a call only when at least one handler is attached.
        /// </summary>
        protected void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        private PathInfo _pathInfo;
        public ConnectionPointCollection _flowDirectionPath;
        private string _extendedDisplayName;

        /// <summary>
        /// Detaches from both cached endpoints and from the connection item so none of them keeps
        /// calling into this service afterwards.
        /// </summary>
        public void Dispose()
        {
            if(_source != null)
            {
                _source.ItemPropertyChanged -= _source_ItemPropertyChanged;
            }
            if(_target != null)
            {
                _target.ItemPropertyChanged -= _target_ItemPropertyChanged;
            }
            ItemInstance.ItemLinkChanged -= ItemInstance_ItemLinkChanged;
            ItemInstance.PropertyRequested -= ItemInstance_PropertyRequested;
            ItemInstance.PropertyChanged -= ItemInstance_PropertyChanged;
        }
    }
}
