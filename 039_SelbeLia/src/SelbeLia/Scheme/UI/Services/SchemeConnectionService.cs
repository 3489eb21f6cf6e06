/*
 * Computes and maintains the routed paths of the connection lines in a function block diagram
 * editor. On attach it subscribes to change events from several sources: the scheme's elements,
 * the connections node, the children of each connection, the program service and the project mode.
 * Each handler either reroutes one connection through RefreshConnection or calls the base class's
 * RefreshOnLayoutUpdated. The full pass, UpdateConnectionsPath, first resolves every connection's
 * pins into Infos and then routes the connections in list order. Routing offsets the path ends by
 * pin order and searches a path in width or in depth, then cuts small gaps where the path crosses
 * lines already routed. Dispose removes the same subscriptions that attach adds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Designer.UI.Services;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.UI.Visuals.FBD;
using SelbeLia.Types;
using AlvaVio.Library.Linq;
using System.ComponentModel;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;

namespace SelbeLia.Scheme.UI.Services
{
    /// <summary>
    /// Routing service for scheme connections; each connection's result is written into that
    /// connection's ItemConnectionService as PathInfo and Index.
    /// </summary>
    [DisplayName("Сервис расчета соединений")]
    [ServiceDefinition(typeof(SchemeConnectionServiceConfig))]
    public class SchemeConnectionService : TraceRouteService
    {
        /// <summary>
        /// Pin rows start this far below a block's top edge; see GetIOCoord.
        /// </summary>
        public const double HeaderHeight = 30;
        /// <summary>
        /// Height of one pin row, so an input at visible index 2 sits at top + (0.5 + 2) * 22 + 30
        /// = top + 85.
        /// </summary>
        public const double VarHeight = 22;

        /// <summary>
        /// Horizontal spacing between the path ends of connections that share a block, per pin
        /// index.
        /// </summary>
        private const int ConnectionMargin = 10;
        /// <summary>
        /// Extra offset (60) added on the outward side of a block, for source outputs and target
        /// inputs.
        /// </summary>
        private const int FirstLinesMargin = 6 * ConnectionMargin;
        /// <summary>
        /// Integer division gives 5; used as the reduced margin and DisperceDelta when the first
        /// width search fails.
        /// </summary>
        public const int MinLinesMargin = ConnectionMargin / 2;
        /// <summary>
        /// Horizontal shift applied to pin points in run mode by CorrectRTCoord.
        /// </summary>
        public const double RTZone = 52;
        /// <summary>
        /// Program's POUTypeService, taken from the scheme node's parent on attach and looked up
        /// again in Dispose.
        /// </summary>
        POUTypeService serv;
        /// <summary>
        /// Half-width of a crossing gap, so each gap cut by BreakIntersection is 6 units wide.
        /// </summary>
        private double BreakSize = 3;
        /// <summary>
        /// Resolved ends of one connection; fields stay null when the connection lacks an in-link
        /// or out-link, or when a block or coordinate cannot be found.
        /// </summary>
        public class ConnInfo
        {
            /// <summary>
            /// Containers found by FindContainerByIO from the source and target pins.
            /// </summary>
            public ItemInstance SourcePOU;
            public ItemInstance TargetPOU;
            public ItemInstance Source;
            public ItemInstance Target;
            /// <summary>
            /// Pin coordinates from GetIOCoord, already shifted for run mode.
            /// </summary>
            public Point? StartPoint;
            public Point? EndPoint;
        }
        /// <summary>
        /// Keyed by connection Id and rebuilt on every full pass; Add throws if two connections
        /// share an Id.
        /// </summary>
        private readonly Dictionary<long, ConnInfo> Infos = new Dictionary<long, ConnInfo>();

        /// <summary>
        /// Segments of every other routed connection, rebuilt at the start of each
        /// BreakIntersection call.
        /// </summary>
        private readonly Dictionary<ItemInstance, List<ConnectionLine>> allLines = new Dictionary<ItemInstance, List<ConnectionLine>>();

        /// <summary>
        /// Node whose ordered children are the connections; can stay null, and every user checks
        /// for that.
        /// </summary>
        private ItemInstance ConnectionsInstance;

        #region Overrides of VisualServiceBase
        /// <summary>
        /// The editor's program's scheme node (POUTypeService.AlgoritmInstance), whose parent is the program
        /// </summary>
        protected override ItemInstance ElementsInstance => VisualInstance?.ItemInstance?.GetService<POUTypeService>()?.AlgoritmInstance;

        /// <summary>
        /// True while the project's mode reads "Start"; when set, CorrectRTCoord moves every pin
        /// point by RTZone.
        /// </summary>
        private bool rtMode;
        /// <summary>
        /// Project manager service, accessed late-bound; its ProjectMode is compared by its string
        /// form.
        /// </summary>
        dynamic projServ;

        /// <summary>
        /// Without a scheme node, nothing is subscribed and the method returns; Dispose tolerates
        /// this because it checks each object for null.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            var elInst = ElementsInstance;
            if (elInst == null)
                return;

            // Geometry, order and access-type changes of scheme elements trigger a full reroute;
            // changes to the element set refresh InterElements.
            elInst.ChildItemPropertyChanged += ItemInstance_ChildItemPropertyChanged;
            elInst.OrderedChilds.CollectionChanged += UngroupedChilds_CollectionChanged;

            serv = elInst.Parent.GetService<POUTypeService>();
            serv.PropertyChanged += serv_PropertyChanged;
            serv.ItemInstance.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;

            ConnectionsInstance = serv.ConnectionsInstance;
            if (ConnectionsInstance != null)
            {
                // Each existing connection is watched so that moving its bend points or relinking
                // it reroutes that connection.
                ConnectionsInstance.OrderedChilds.CollectionChanged += OrderedChilds_CollectionChanged;
                foreach (ItemInstance c in ConnectionsInstance.OrderedChilds)
                {
                    c.ItemLinkChanged += v_ItemLinkChanged;
                    c.ChildItemLinkChanged += instance_ChildItemLinkChanged;
                    c.ChildItemPropertyChanged += instance_ChildItemPropertyChanged;
                }
            }
            // The mode is read once here and tracked afterwards through ProjectModeChanged.
            projServ = VisualInstance.ProjectInstance.GetService(SchemeTypes.ProjectManagerServiceType);

            if (projServ != null)
            {
                rtMode = projServ.ProjectMode.ToString() == "Start";
                ((INotifyPropertyChanged)projServ).PropertyChanged += ProjectModeChanged;
            }
            // the program's links are routed as it opens, not only on a later change
            RefreshOnLayoutUpdated();
        }

        /// <summary>
        /// Recomputes the base class's InterElements each time the scheme's element collection
        /// changes.
        /// </summary>
        void UngroupedChilds_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InterElements = GetIntersectElements();
        }

        /// <summary>
        /// A mode switch moves every pin end by RTZone, so all connections are reset rather than
        /// one.
        /// </summary>
        void ProjectModeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProjectMode")
            {
                if (projServ != null)
                {
                    rtMode = projServ.ProjectMode.ToString() == "Start";
                    ResetConnections();
                }
            }
        }

        /// <summary>
        /// Keeps the per-connection subscriptions in step with the connections collection and
        /// reroutes after any change.
        /// </summary>
        private void OrderedChilds_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset event carries no item lists, so handlers are removed by walking the children
            // the collection holds now.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var c in ConnectionsInstance.OrderedChilds)
                {
                    c.ItemLinkChanged -= v_ItemLinkChanged;
                    c.ChildItemLinkChanged -= instance_ChildItemLinkChanged;
                    c.ChildItemPropertyChanged -= instance_ChildItemPropertyChanged;
                }
                RefreshOnLayoutUpdated();
            }
            else
            {
                // Old items are detached before new ones are attached, so a Move or Replace that
                // lists the same item in both lists ends up subscribed once.
                if (e.OldItems != null)
                    foreach (var c in e.OldItems.OfType<ItemInstance>())
                    {
                        c.ItemLinkChanged -= v_ItemLinkChanged;
                        c.ChildItemLinkChanged -= instance_ChildItemLinkChanged;
                        c.ChildItemPropertyChanged -= instance_ChildItemPropertyChanged;
                    }
                if (e.NewItems != null)
                    foreach (var c in e.NewItems.OfType<ItemInstance>())
                    {
                        c.ItemLinkChanged += v_ItemLinkChanged;
                        c.ChildItemLinkChanged += instance_ChildItemLinkChanged;
                        c.ChildItemPropertyChanged += instance_ChildItemPropertyChanged;
                    }
                // A change with neither list set triggers no reroute.
                if (e.OldItems != null || e.NewItems != null)
                {
                    RefreshOnLayoutUpdated();
                }
            }
        }

        /// <summary>
        /// Only link additions and removals on a connection matter; every other link action is
        /// ignored.
        /// </summary>
        void v_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if (e.Action == NotifyItemLinkChangedAction.AddLink || e.Action == NotifyItemLinkChangedAction.RemovedLink)
            {
                RefreshOnLayoutUpdated();
            }
        }

        /// <summary>
        /// Fires for changes to a connection's children, such as its bend points. A null property
        /// type counts as any change. Only the changed item's UngroupedParent is rerouted.
        /// </summary>
        void instance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            if (e.PropertyType == null || ((TypeBase)e.PropertyType).TypeName == "Designer.Layout.X"
                || ((TypeBase)e.PropertyType).TypeName == "Designer.Layout.Y")
            {
                var owner = e.Item.UngroupedParent;
                RefreshConnection(owner);
            }
        }

        /// <summary>
        /// Changes for which IsRecordedActionInScope(sender) is true are skipped. Otherwise, adding
        /// or removing a forward Own link reroutes just the sending connection.
        /// </summary>
        void instance_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if (!e.IsRecordedActionInScope(sender))
            {
                if (e.LinkType == CommonLinks.Own && e.Direction == LinkDirection.Forward)
                {
                    if (e.Action == NotifyItemLinkChangedAction.AddLink || e.Action == NotifyItemLinkChangedAction.RemovedLink)
                    {
                        RefreshConnection((ItemInstance)sender);
                    }
                }
            }
        }

        /// <summary>
        /// Moving or resizing an element, reordering it, or changing an access type can move pin
        /// points, so every connection is rerouted. A null type or type name is treated the same
        /// way.
        /// </summary>
        protected virtual void ItemInstance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            var type = e.PropertyType;
            if (type == null ||
                type.TypeName == null ||
                type.TypeName == "Designer.Layout.X" ||
                type.TypeName == "Designer.Layout.Y" ||
                type.TypeName == "Designer.Layout.Height" ||
                type.TypeName == "Designer.Layout.Width" ||
                type == CommonProperties.SiblingIndex ||
                type == SchemeProperties.AccessType)
            {
                RefreshOnLayoutUpdated();
            }
        }

        /// <summary>
        /// Replacing the program's scheme or its connections node triggers a full reroute.
        /// </summary>
        void serv_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var name = e.PropertyName;

            if (name == "Algoritm" || name == "Connections")
            {
                RefreshOnLayoutUpdated();
            }
        }

        /// <summary>
        /// Toggling the program's ShowOnlyConnected property resets all connections.
        /// </summary>
        void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            if (e.PropertyType != null && e.PropertyType.TypeName == "SelbeLia.Program.ShowOnlyConnected")
            {
                ResetConnections();
            }
        }

        /// <summary>
        /// Reroutes one connection from scratch, resolving its ends through RecalcConnection(conn).
        /// Connections without an ItemConnectionService are left alone.
        /// </summary>
        protected override void RefreshConnection(ItemInstance conn)
        {
            var ser = (conn).GetService<ItemConnectionService>();
            if (ser != null)
            {
                var path = (PathInfo)RecalcConnection(conn);
                ser.PathInfo = path;
                ser.Index = (int)path.Index;
            }
        }

        /// <summary>
        /// Same as the overload above, but uses ends already resolved into info; the full pass uses
        /// it to avoid resolving them twice.
        /// </summary>
        protected void RefreshConnection(ItemInstance conn, ConnInfo info)
        {
            var ser = conn.GetService<ItemConnectionService>();
            if (ser != null)
            {
                var path = (PathInfo)RecalcConnection(conn, info);
                ser.PathInfo = path;
                ser.Index = (int)path.Index;
            }
        }

        /// <summary>
        /// Works in two passes. First every stored path is cleared and all ends are resolved into
        /// Infos. Then the connections are routed in list order. Because the paths were cleared,
        /// BreakIntersection sees only connections routed earlier in this pass, so at each crossing
        /// the gap is cut into the later connection.
        /// </summary>
        protected override void UpdateConnectionsPath()
        {
            if (ConnectionsInstance == null) return;
            var conns = ConnectionsInstance.OrderedChilds.ToArray();
            if (serv == null) return;
            foreach (var c in conns)
            {
                var pi = c.GetService<ItemConnectionService>();
                if (pi != null)
                    pi.PathInfo = null;
            }

            Infos.Clear();
            foreach (var c in conns)
            {
                // A stop request leaves the rest of the connections without a path; the second
                // pass is never reached.
                if (StopRecalc)
                {
                    return;
                }
                var info = new ConnInfo();
                Infos.Add(c.Id, info);
                // A connection missing either link keeps an empty ConnInfo, and RecalcConnection
                // then returns a path with no points.
                var inlink = c.Links.FirstOrDefault(l => l.LinkType == SchemeLinks.InLink);
                if (inlink != null)
                {
                    var outlink = c.Links.FirstOrDefault(l => l.LinkType == SchemeLinks.OutLink);
                    if (outlink != null)
                    {
                        var source = inlink.Source;
                        var target = outlink.Target;

                        info.Source = source;
                        info.Target = target;

                        var sourcePOU = FindContainerByIO(source);
                        info.SourcePOU = sourcePOU;
                        info.StartPoint = GetIOCoord(sourcePOU, source, VisualInstance, true);

                        var targetPOU = FindContainerByIO(target);
                        info.TargetPOU = targetPOU;
                        info.EndPoint = GetIOCoord(targetPOU, target, VisualInstance, false);
                    }
                }
            }
            foreach (var c in conns)
            {
                if (StopRecalc)
                {
                    return;
                }
                // Safe to index because the first pass added an entry for every connection, unless
                // it returned early.
                RefreshConnection(c, Infos[c.Id]);

            }

        }

        /// <summary>
        /// Resolves the ends the same way as the first pass of UpdateConnectionsPath. Without both
        /// links it returns a path with an empty point collection and no start or end.
        /// </summary>
        protected override PathInfo RecalcConnection(ItemInstance conn)
        {
            var info = new ConnInfo();
            var res = new PathInfo();
            var collection = new ConnectionPointCollection();
            res.Points = collection;

            var inlink = conn.Links.Where(c => c.LinkType == SchemeLinks.InLink).FirstOrDefault();
            if (inlink == null) return res;
            var outlink = conn.Links.Where(c => c.LinkType == SchemeLinks.OutLink).FirstOrDefault();
            if (outlink == null) return res;

            var source = inlink.Source;
            var target = outlink.Target;

            info.Source = source;
            info.Target = target;

            var sourcePOU = FindContainerByIO(source);
            info.SourcePOU = sourcePOU;
            info.StartPoint = GetIOCoord(sourcePOU, source, VisualInstance, true);

            var targetPOU = FindContainerByIO(target);
            info.TargetPOU = targetPOU;
            info.EndPoint = GetIOCoord(targetPOU, target, VisualInstance, false);

            return RecalcConnection(conn, info);
        }

        /// <summary>
        /// Horizontal offset of the path's first point from a source pin. An output at index 2
        /// gives 10 * 2 + 60 = 80 to the right; an input at index 2 gives -20. Any other access
        /// type gives 0.
        /// </summary>
        private static int GetSourceAdd(ItemInstance source, int sourceindex, int connectionMargin, int firstMargin)
        {
            int res = 0;
            var at = source.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
            if (at == AccessTypes.Input)
                res = -connectionMargin * sourceindex;
            else if (at == AccessTypes.Output || at == AccessTypes.InOut)
                res = connectionMargin * sourceindex + firstMargin;
            return res;
        }
        /// <summary>
        /// Horizontal offset of the path's last point from a target pin. An input at index 1 gives
        /// -(10 * 1 + 60) = -70; an output at index 1 gives +10.
        /// </summary>
        private static int GetTargetAdd(ItemInstance target, int targindex, int connectionMargin, int firstMargin)
        {
            int res = 0;
            var at = target.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
            if (at == AccessTypes.Input || at == AccessTypes.InOut)
                res = -(connectionMargin * targindex + firstMargin);
            else if (at == AccessTypes.Output)
                res = connectionMargin * targindex;

            return res;
        }

        /// <summary>
        /// Builds the routed path for one connection from resolved ends. A missing block or point
        /// returns the path early with an empty point list and IsValid not set.
        /// </summary>
        public PathInfo RecalcConnection(ItemInstance conn, ConnInfo info)
        {
            var res = new PathInfo();
            var collection = new ConnectionPointCollection();
            res.Points = collection;
            var sourcePOU = info.SourcePOU;
            var targetPOU = info.TargetPOU;
            var source = info.Source;
            var target = info.Target;

            res.StartPoint = info.StartPoint;
            res.EndPoint = info.EndPoint;

            if (sourcePOU == null) return res;
            if (!res.StartPoint.HasValue) return res;
            if (targetPOU == null) return res;
            if (!res.EndPoint.HasValue) return res;

            int sourceindex = 0;
            int targindex = 0;



            // The pin's position among its block's connected sources or targets spreads the ends
            // of neighbouring lines apart.
            sourceindex = POUTypeService.GetConnectedSources(sourcePOU).ToList().IndexOf(source);
            targindex = POUTypeService.GetConnectedTargets(targetPOU).ToList().IndexOf(target);

            // Index is the sum of both positions; RefreshConnection stores it in the connection
            // service.
            res.Index = sourceindex + targindex;

            int addsource = 0;
            int addtarg = 0;

            var sourceAdd = GetSourceAdd(source, sourceindex, ConnectionMargin, FirstLinesMargin);
            addsource += sourceAdd;

            var targetAdd = GetTargetAdd(target, targindex, ConnectionMargin, FirstLinesMargin);
            addtarg += targetAdd;

            var conpoints = new List<Point>();

            // When enabled, a point offset by the margins from each pin is placed before and after
            // the user's bend points.
            if (Config.IsCreateStartStopStepEnabled)
            {
                conpoints.Add(new Point(res.StartPoint.Value.X + addsource, res.StartPoint.Value.Y));
            }

            // The user's bend points are the connection's children, in order, read from their
            // Designer.Layout.X and Y properties.
            foreach (var c in conn.OrderedChilds)
            {
                conpoints.Add(new Point(c.GetPropertyValue<double>("Designer.Layout.X"),
                    c.GetPropertyValue<double>("Designer.Layout.Y")));
            }

            if (Config.IsCreateStartStopStepEnabled)
            {
                conpoints.Add(new Point(res.EndPoint.Value.X + addtarg, res.EndPoint.Value.Y));
            }

            List<Point> fullConnPoints;

            // Before the width search, the configured DisperceDelta is copied and each configured
            // rule gets a reference back to this service.
            if (Config.SearchType == SearchType.Width)
            {
                this.DisperceDelta = Config.DisperceDelta;
                if (this.Config.Rules != null)
                    foreach (var c in this.Config.Rules)
                    {
                        c.Service = this;
                    }
                // If the first search fails, the first and last waypoints are pulled in to the
                // reduced margin: an output source at index 2 moves from 80 to 5 * 2 + 5 = 15. The
                // search is then retried with DisperceDelta 5. If that also fails, a last search
                // runs with restriction rules off and the path is marked invalid. DisperceDelta is
                // restored afterwards.
                if (!FindPathInWidth(out fullConnPoints, res.StartPoint.Value, res.EndPoint.Value, conpoints))
                {
                    if (conpoints.Count > 0)
                    {
                        var start = conpoints.First();
                        var end = conpoints.Last();
                        conpoints[0] = new Point(start.X - sourceAdd + GetSourceAdd(source, sourceindex, MinLinesMargin, MinLinesMargin), start.Y);
                        conpoints[conpoints.Count - 1] = new Point(end.X - targetAdd + GetTargetAdd(target, targindex, MinLinesMargin, MinLinesMargin), end.Y);
                    }
                    var temp = this.DisperceDelta;
                    this.DisperceDelta = MinLinesMargin;
                    if (!FindPathInWidth(out fullConnPoints, res.StartPoint.Value, res.EndPoint.Value, conpoints))
                    {
                        IsRestrictRulesEnabled = false;
                        FindPathInWidth(out fullConnPoints, res.StartPoint.Value, res.EndPoint.Value, conpoints);
                        IsRestrictRulesEnabled = true;
                        res.IsValid = false;
                    }
                    else
                    {
                        res.IsValid = true;
                    }
                    this.DisperceDelta = temp;
                }
                else
                {
                    res.IsValid = true;
                }

            }
            else
            {
                // The depth search's return value is taken directly as the path's validity.
                res.IsValid = GetPathInDepth(out fullConnPoints, res.StartPoint.Value, res.EndPoint.Value, conpoints);
            }
            // The found points are added as plain points; only the gap points inserted by
            // BreakIntersection are marked IsFinal.
            foreach (var c in fullConnPoints)
            {
                collection.Add(new ConnectionPoint(c) { IsFinal = false });
            }
            // The returned crossing list is not needed here; the call only cuts gaps into
            // collection in place.
            BreakIntersection(conn, collection, false);

            return res;
        }

        #endregion

        /// <summary>
        /// Reused by each BreakIntersection call, so a list it returned is cleared by the next
        /// call.
        /// </summary>
        List<ItemInstance> intersection = new List<ItemInstance>();

        /// <summary>
        /// Cuts gaps where this path crosses other connections' routed lines. It skips conn itself,
        /// connections without a path, and connections flagged BreakedConnection. Only horizontal
        /// and vertical segments are checked, and only strict crossings count. When onlyTest is
        /// true, the crossed connections are collected but pointCollection is left unchanged.
        /// </summary>
        private List<ItemInstance> BreakIntersection(ItemInstance conn, IList<ConnectionPoint> pointCollection, bool onlyTest)
        {
            intersection.Clear();
            allLines.Clear();
            if (ConnectionsInstance == null) return intersection;
            var coll = ConnectionsInstance.OrderedChilds.ToArray();
            if (coll == null) return intersection;
            foreach (var c in coll)
            {
                if (c == conn) continue;
                var ser = (c).GetService<ItemConnectionService>();
                if (ser != null)
                {
                    if (ser.PathInfo != null && !c.GetPropertyValue<bool>("SelbeLia.Program.BreakedConnection"))
                    {
                        var points = ser.PathInfo.Points;
                        if (points != null)
                        {
                            if (!allLines.ContainsKey(c))
                                allLines.Add(c, new List<ConnectionLine>());
                            for (int i = 1; i < points.Count; i++)
                            {
                                allLines[c].Add(new ConnectionLine(points[i - 1], points[i]));
                            }
                        }
                    }
                }
            }
            var conns = pointCollection.ToArray();

            int insertcopunt = 0;
            // i walks the snapshot conns, so every segment of the original path is tested and
            // inserted points are never tested again. insertcopunt counts the break points inserted
            // so far, so i + insertcopunt is where the segment ends in pointCollection.
            for (int i = 1; i < conns.Length; i++)
            {
                var a = conns[i - 1].Point;
                var x1 = a.X;
                var y1 = a.Y;

                var b = conns[i].Point;
                var x2 = b.X;
                var y2 = b.Y;

                var adds = new List<ConnectionPoint>();

                // Horizontal segment: look for vertical lines whose x lies strictly between x1 and
                // x2 and whose span strictly contains y1. Touching at an end does not count.
                if (y1 == y2)
                {
                    foreach (var con in allLines.ToArray())
                    {
                        foreach (var l in con.Value)
                        {
                            var line = l;
                            var start = line.Start.Point;
                            var lx1 = start.X;
                            var ly1 = start.Y;
                            var end = line.End.Point;
                            var ly2 = end.Y;
                            if (ly1 == ly2) continue;
                            if ((x1 < lx1 && x2 > lx1) || (x1 > lx1 && x2 < lx1))
                                if ((ly1 < y1 && ly2 > y1) || (ly1 > y1 && ly2 < y1))
                                {
                                    if (!intersection.Contains(con.Key))
                                    {
                                        intersection.Add(con.Key);
                                    }

                                    // Example: travelling right at y = 50 across x = 40 adds (37,
                                    // 50), marked IsFinal, and then (43, 50). The IsFinal point is
                                    // always the one reached first.
                                    if (x2 > x1)
                                    {
                                        adds.Add(new ConnectionPoint(new Point(lx1 - BreakSize, y1)) { IsFinal = true });
                                        adds.Add(new ConnectionPoint(new Point(lx1 + BreakSize, y1)));
                                    }
                                    else
                                    {
                                        adds.Add(new ConnectionPoint(new Point(lx1 + BreakSize, y1)) { IsFinal = true });
                                        adds.Add(new ConnectionPoint(new Point(lx1 - BreakSize, y1)));
                                    }
                                }
                        }
                    }

                    if (x2 > x1)
                    {
                        if (!onlyTest)
                        {
                            // Every point is inserted at the same index, so each one lands before
                            // the previous one. Inserting in descending X therefore leaves the
                            // gaps in ascending X: 73, 67, 43, 37 end up as 37, 43, 67, 73, the
                            // order of travel to the right.
                            foreach (var line in adds.OrderByDescending(c => c.Point.X))
                            {
                                pointCollection.Insert(i + insertcopunt, line);
                            }

                            // Advancing the offset keeps the next segment's insertion point after
                            // the points just added.
                            insertcopunt += adds.Count;
                        }
                    }
                    else
                    {
                        if (!onlyTest)
                        {
                            // Travelling left, ascending insertion leaves the points in descending
                            // X, again matching the order of travel.
                            foreach (var line in adds.OrderBy(c => c.Point.X))
                            {
                                pointCollection.Insert(i + insertcopunt, line);
                            }

                            insertcopunt += adds.Count;
                        }
                    }
                }
                else if (x1 == x2)
                {
                    foreach (var con in allLines)
                    {
                        foreach (var l in con.Value)
                        {
                            var line = l;
                            var a1 = line.Start.Point;
                            var lx1 = a1.X;
                            var ly1 = a1.Y;
                            var end = line.End.Point;
                            var lx2 = end.X;
                            if (lx1 == lx2) continue;
                            if ((lx1 < x1 && lx2 > x1) || (lx1 > x1 && lx2 < x1))
                                if ((y1 < ly1 && y2 > ly1) || (y1 > ly1 && y2 < ly1))
                                {
                                    if (!intersection.Contains(con.Key))
                                    {
                                        intersection.Add(con.Key);
                                    }
                                    // Travelling down across y = 40 adds (x1, 37) as the IsFinal
                                    // point, then (x1, 43).
                                    if (y2 > y1)
                                    {
                                        adds.Add(new ConnectionPoint(new Point(x1, ly1 - BreakSize)) { IsFinal = true });
                                        adds.Add(new ConnectionPoint(new Point(x1, ly1 + BreakSize)));
                                    }
                                    else
                                    {
                                        adds.Add(new ConnectionPoint(new Point(x1, ly1 + BreakSize)) { IsFinal = true });
                                        adds.Add(new ConnectionPoint(new Point(x1, ly1 - BreakSize)));
                                    }
                                }
                        }
                    }

                    if (y2 > y1)
                    {
                        if (!onlyTest)
                        {
                            foreach (var line in adds.OrderByDescending(c => c.Point.Y))
                            {
                                pointCollection.Insert(i + insertcopunt, line);
                            }

                            insertcopunt += adds.Count;
                        }
                    }
                    else
                    {
                        if (!onlyTest)
                        {
                            foreach (var line in adds.OrderBy(c => c.Point.Y))
                            {
                                pointCollection.Insert(i + insertcopunt, line);
                            }

                            insertcopunt += adds.Count;
                        }
                    }
                }
            }
            return intersection;
        }

        /// <summary>
        /// A block reported with zero height gets the height computed by POU.CalcPOUHeight, so pin
        /// rows can be placed and clamped.
        /// </summary>
        protected override Rect? GetCoords(ItemInstance inst)
        {
            var rect = base.GetCoords(inst);
            if (rect != null)
            {
                if (rect.Value.Height == 0)
                {
                    var height = POU.CalcPOUHeight(inst);
                    rect = new Rect(new Point(rect.Value.X, rect.Value.Y), new Size(rect.Value.Width, height));
                }
            }
            return rect;
        }

        /// <summary>
        /// Places a pin on its block. Inputs sit on the left edge and outputs on the right, in rows
        /// by their index in the visible lists. Each Y is clamped to the block's vertical extent.
        /// The result is null without a block, a usage service or coordinates, or for any other
        /// access type.
        /// </summary>
        private Point? GetIOCoord(ItemInstance POU, ItemInstance io, VisualInstance visualInstance, bool start)
        {
            if (POU == null)
                return new Point?();
            var usage = POU.GetService<POUUsageService>();
            if (usage == null)
                return new Point?();
            var POURect = GetCoords(POU);
            if (!POURect.HasValue)
                return new Point?();
            AccessTypes accessType = (io).GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
            if (accessType == AccessTypes.Input)
            {
                int index = usage.VisibleInputs.IndexOf(io);
                Point result = new Point(POURect.Value.Left, (.5 + index) * VarHeight + HeaderHeight + POURect.Value.Top);
                if (result.Y > POURect.Value.Height + POURect.Value.Top)
                {
                    result.Y = POURect.Value.Height + POURect.Value.Top;
                }
                if (result.Y < POURect.Value.Top)
                {
                    result.Y = POURect.Value.Top;
                }
                return CorrectRTCoord(result, start);
            }
            else if (accessType == AccessTypes.Output)
            {
                int index = usage.VisibleOutputs.IndexOf(io);
                Point result = new Point(POURect.Value.Width + POURect.Value.Left, (.5 + index) * VarHeight + HeaderHeight + POURect.Value.Top);
                if (result.Y > POURect.Value.Height + POURect.Value.Top)
                {
                    result.Y = POURect.Value.Height + POURect.Value.Top;
                }
                if (result.Y < POURect.Value.Top)
                {
                    result.Y = POURect.Value.Top;
                }
                return CorrectRTCoord(result, start);
            }
            else if (accessType == AccessTypes.InOut)
            {
                // In-out pins sit in rows after the taller of the input and output columns. With 3
                // inputs, 2 outputs and in-out index 0, mod is 3 and Y is top + 3.5 * 22 + 30 =
                // top + 107.
                int mod = Math.Max(usage.VisibleInputs.Count(), usage.VisibleOutputs.Count()) +
                    usage.VisibleInputOutputs.IndexOf(io);

                Point result = new Point(POURect.Value.Left, (.5 + mod) * VarHeight + HeaderHeight + POURect.Value.Top);
                // An in-out pin is on the right edge when it starts a connection and on the left
                // edge when it ends one.
                if (start)
                    result.X += POURect.Value.Width;
                if (result.Y > POURect.Value.Height + POURect.Value.Top)
                {
                    result.Y = POURect.Value.Height + POURect.Value.Top;
                }
                if (result.Y < POURect.Value.Top)
                {
                    result.Y = POURect.Value.Top;
                }
                return CorrectRTCoord(result, start);
            }
            return new Point?();
        }

        /// <summary>
        /// In run mode, start points move RTZone right and end points move RTZone left; otherwise
        /// the point is returned unchanged.
        /// </summary>
        private Point CorrectRTCoord(Point po, bool start)
        {
            if (!rtMode)
            {
                return po;

            }
            if (start)
            {
                return new Point(po.X + RTZone, po.Y);
            }
            else
            {
                return new Point(po.X - RTZone, po.Y);
            }
        }

        /// <summary>
        /// Walks up from the pin's parent, not the pin itself, to the first ancestor of type
        /// VarContainer; returns null if none is found.
        /// </summary>
        static ItemInstance FindContainerByIO(ItemInstance io)
        {
            ItemInstance _container = io.Parent;
            while (_container != null && !_container.ItemType.Is(SchemeTypes.VarContainer))
            {
                _container = _container.Parent;
            }
            return _container;
        }

        /// <summary>
        /// State for myCallback: search is the item looked for and found receives the matching
        /// element.
        /// </summary>
        FrameworkElement found;
        ItemInstance search;

        /// <summary>
        /// Hit-test callback that stops at the first element whose DataContext is search, either
        /// directly or as a VisualInstance wrapping it. Otherwise it continues.
        /// </summary>
        private HitTestResultBehavior myCallback(HitTestResult result)
        {
            var el = result.VisualHit as FrameworkElement;
            if (el == null)
                return HitTestResultBehavior.Continue;
            var vi = el.DataContext as VisualInstance;
            if (vi != null)
            {
                if (vi.ItemInstance == this.search)
                {
                    this.found = el;
                    return HitTestResultBehavior.Stop;
                }
            }
            else
            {
                var ins = el.DataContext as ItemInstance;
                if (ins == this.search)
                {
                    this.found = el;
                    return HitTestResultBehavior.Stop;
                }
            }
            return HitTestResultBehavior.Continue;
        }

        /// <summary>
        /// Reverses the subscriptions made in OnInstanceAttached and clears the cached routing
        /// state. serv is looked up again from the scheme node rather than reused.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (ConnectionsInstance != null)
            {
                var connsclc = ConnectionsInstance.OrderedChilds.ToArray();
                if (connsclc != null)
                {
                    foreach (var c in connsclc)
                    {
                        c.ItemLinkChanged -= v_ItemLinkChanged;
                        c.ChildItemLinkChanged -= instance_ChildItemLinkChanged;
                        c.ChildItemPropertyChanged -= instance_ChildItemPropertyChanged;
                    }
                    ConnectionsInstance.OrderedChilds.CollectionChanged -= OrderedChilds_CollectionChanged;
                }
            }

            var elinst = ElementsInstance;
            if (elinst != null)
            {
                elinst.ChildItemPropertyChanged -= ItemInstance_ChildItemPropertyChanged;
                elinst.OrderedChilds.CollectionChanged -= UngroupedChilds_CollectionChanged;
                serv = elinst.FindService<POUTypeService>(true);
                if (serv != null)
                {
                    serv.PropertyChanged -= serv_PropertyChanged;
                    serv.ItemInstance.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
                }
            }
            intersection.Clear();

            allLines.Clear();
            Infos.Clear();
            if (projServ != null)
            {
                ((INotifyPropertyChanged)projServ).PropertyChanged -= ProjectModeChanged;
                projServ = null;
            }
        }
    }
}
