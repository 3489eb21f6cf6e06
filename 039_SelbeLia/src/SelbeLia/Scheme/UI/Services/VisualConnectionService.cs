/*
 * Handles the AddItem command for a connection: a route-point request is served here by inserting
 * a route point child, and any other AddItem goes to ItemCommandsPresenterService. When a context
 * menu position is known, the connection's path points from ItemConnectionService are walked
 * segment by segment alongside the connection's ungrouped children to find the child whose stretch
 * of path was clicked. The new point is inserted with that child passed to InsertChild, and its
 * layout coordinates are set within the same undo/redo transaction.
 */
using System;
using System.ComponentModel;
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Visual;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.UI.Properties;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Designer.UI.Services;

namespace SelbeLia.Scheme.UI.Services
{
    using Resources = SelbeLia.Scheme.UI.Properties.Resources;

    /// <summary>
    ///     Сервис соединения
    /// </summary>
    [DisplayName("Сервис соединения")]
    [Description("Сервис соединения")]
    [ServiceDefinition(typeof(VisualConnectionServiceConfig))]
    public class VisualConnectionService : VisualService
	{
		/// <summary>
		/// Выполняет проверку, может ли быть выполнена указанная команда.
		/// </summary>
		/// <param name="command">Имя команды.</param>
		/// <param name="commandParameter">Параметр команды.</param>
		/// <returns><c>true</c> Если команда может быть выполнена; иначе, <c>false</c>.</returns>
		public override bool CanExecuteCommand(string command, object commandParameter)
		{
            // AddItem is reported as executable for any parameter before the base service is
            // consulted.
            if(command == "AddItem")
                return true;

			return base.CanExecuteCommand( command, commandParameter );
		}

        /// <summary>
        ///     Выполнить команду для отображения
        /// </summary>
		/// <param name="command">Имя команды.</param>
		/// <param name="commandParameter">Параметр команды.</param>
        /// <returns>
		/// Возвращает <c>true</c> Если команда выполнена; иначе, <c>false</c>.
        /// </returns>
		public override object ExecuteCommand( string command, object commandParameter )
		{
            if (command == "AddItem")
            {
                // Only a ChildItemDef whose type is RoutePoint is handled locally; any other
                // parameter, including null, goes to the presenter service with the connection's
                // management service.
                if (commandParameter is ChildItemDef && ((ChildItemDef)commandParameter).ItemType.Is(SchemeTypes.RoutePoint))
                    {
                        AddRoutePoint();
                        return true;
                    }
                return ItemCommandsPresenterService.ExecuteCommand(VisualInstance.ItemInstance.ManagementService, command, commandParameter);
            }

			return base.ExecuteCommand( command, commandParameter );
		}

		public void AddRoutePoint()
		{
			// The coordinates are a nullable Point; the overload below treats null as an unknown
			// position.
			AddRoutePoint(ArrangeService.GetContextMenuCoords(VisualInstance, false));
		}

        public ItemInstance AddRoutePoint(Point? pos)
        {
            // With no position there is nothing to hit-test, so the route point is inserted
            // without a reference child and no layout coordinates are set.
            if (pos == null)
            {
                return VisualInstance.ItemInstance.ManagementService.InsertChild(SchemeTypes.RoutePoint);
            }
            else
            {
                return AddNewRoutePointToConnection(VisualInstance, (Point)pos);
            }
		}

        /// <summary>
        /// Returns the inserted route point. If no connection service is found, the path is empty
        /// or the click lies on no segment, routePoint stays null and the plain InsertChild
        /// overload is used.
        /// </summary>
        static private ItemInstance AddNewRoutePointToConnection(VisualInstance inst, Point pos)
        {
            ItemInstance ret;
            ItemInstance routePoint = null;

            if (inst != null)
            {
                ItemConnectionService service = inst.ItemInstance.GetService<ItemConnectionService>();
                if (service != null)
                {
                    ConnectionPointCollection points = service.PathInfo.Points;
                    if (points.Count > 0)
                    {
                        // Segment i runs from points[i-1] to points[i]; j carries the index where
                        // the previous child's scan stopped, so each child resumes there instead
                        // of at the first segment.
                        int j = 1;
                        foreach (ItemInstance child in inst.ItemInstance.UngroupedChilds)
                        {
                            double childX = child.GetPropertyValue<double>("Designer.Layout.X");
                            double childY = child.GetPropertyValue<double>("Designer.Layout.Y");
                            for (int i = j; i < points.Count; i++)
                            {
                                j = i;
                                double startX, startY, endX, endY;
                                startX = points[i - 1].Point.X;
                                startY = points[i - 1].Point.Y;
                                endX = points[i].Point.X;
                                endY = points[i].Point.Y;
                                // A vertical segment matches when the click is within 10 units
                                // sideways and strictly between its ends in either direction; for
                                // example, segment (0,0) to (0,100) and click (5,50) gives |5-0| <
                                // 10 and 0 < 50 < 100, so the current child is chosen.
                                if ((endX == startX) && (Math.Abs(pos.X - endX) < 10))
                                {
                                    if (pos.Y > startY && pos.Y < endY)
                                    {
                                        routePoint = child;
                                        break;
                                    }
                                    if (pos.Y < startY && pos.Y > endY)
                                    {
                                        routePoint = child;
                                        break;
                                    }
                                }
                                // The same test for a horizontal segment, with the axes swapped; a
                                // click exactly level with an end point does not match because the
                                // comparisons are strict.
                                if ((endY == startY) && (Math.Abs(pos.Y - endY) < 10))
                                {
                                    if (pos.X > startX && pos.X < endX)
                                    {
                                        routePoint = child;
                                        break;
                                    }
                                    if (pos.X < startX && pos.X > endX)
                                    {
                                        routePoint = child;
                                        break;
                                    }
                                }
                                // A segment ending at this child's layout position means the
                                // following segments lie beyond this child, so the scan moves on
                                // to the next child.
                                if (endX == childX && endY == childY)
                                {
                                    break;
                                }
                            }
                            if (routePoint != null)
                                break;
                        }
                    }
                }

            }
            // The insertion and both coordinate writes share one transaction, so they are
            // committed together as one step.
            using (var transaction = inst.ItemInstance.ActionManager.CreateTransaction(Resources.VisualConnectionService_AddNewRoutePointToConnection_Добавление_маршрутной_точки))
            {
                if (routePoint == null)
                    ret = inst.ItemInstance.ManagementService.InsertChild(SchemeTypes.RoutePoint);
                else
                    ret = inst.ItemInstance.ManagementService.InsertChild(SchemeTypes.RoutePoint, routePoint);
                ret.SetProperty("Designer.Layout.X", pos.X);
                ret.SetProperty("Designer.Layout.Y", pos.Y);
                transaction.Commit();
            }
            return ret;
        }

	}
}
