using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Visual;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Трассировка соединений: ортогональный путь между точками в обход элементов редактора.
	/// Путь строится по отрезкам: правила (TraceRule) предлагают следующие узлы, а CheckXIntersection
	/// и CheckYIntersection проверяют горизонтальный и вертикальный отрезок на пересечение с
	/// элементами и границами. Наследники задают, какие соединения и как пересчитываются.
	/// </summary>
	[DisplayName("Сервис трассировки соединений")]
	[ServiceDefinition(typeof(TraceRouteServiceConfig))]
	public class TraceRouteService : VisualService, IDisposable
	{
		/// <summary>
		/// Штраф за каждый отрезок пути: при равной длине предпочитается путь с меньшим числом изломов
		/// </summary>
		private const double SegmentPrice = 1;

		private object layoutElement;

		/// <summary>
		/// Расстояние огибания элементов (по умолчанию из конфигурации)
		/// </summary>
		public int DisperceDelta { get; set; }

		/// <summary>
		/// Проверки пересечения с элементами и границ включены; без них путь строится напрямую
		/// </summary>
		public bool IsRestrictRulesEnabled { get; set; } = true;

		/// <summary>
		/// Прервать текущий пересчет (выставляется при освобождении сервиса)
		/// </summary>
		protected bool StopRecalc { get; set; }

		/// <summary>
		/// Элементы-препятствия
		/// </summary>
		protected ItemInstance[] InterElements { get; set; }

		protected TraceRouteServiceConfig Config
		{
			get { return (TraceRouteServiceConfig)ServiceConfig; }
		}

		/// <summary>
		/// Элемент, дочерние элементы которого огибаются
		/// </summary>
		protected virtual ItemInstance ElementsInstance
		{
			get { return VisualInstance != null ? VisualInstance.ItemInstance : null; }
		}

		protected override void OnInstanceAttached()
		{
			base.OnInstanceAttached();
			DisperceDelta = Config.DisperceDelta;
			InterElements = GetIntersectElements();
		}

		#region Пересчет соединений

		/// <summary>
		/// Элементы, которые огибают соединения
		/// </summary>
		protected virtual ItemInstance[] GetIntersectElements()
		{
			var elements = ElementsInstance;
			return elements == null ? null : elements.UngroupedChilds.ToArray();
		}

		/// <summary>
		/// Пересчитать все соединения заново
		/// </summary>
		public void ResetConnections()
		{
			StopRecalc = false;
			InterElements = GetIntersectElements();
			UpdateConnectionsPath();
		}

		/// <summary>
		/// Пересчитать соединения после ближайшего обновления разметки (сразу, если элемент еще не
		/// создан)
		/// </summary>
		protected void RefreshOnLayoutUpdated()
		{
			if (layoutElement != null)
			{
				return;
			}
			if (VisualInstance == null || !VisualInstance.VisualCreator.IsElementCreated)
			{
				ResetConnections();
				return;
			}
			SubscribeLayoutUpdated();
		}

		private void SubscribeLayoutUpdated()
		{
			var element = VisualInstance.VisualCreator.VisualElement as UIElement;
			if (element == null)
			{
				ResetConnections();
				return;
			}
			layoutElement = element;
			element.LayoutUpdated += ElementLayoutUpdated;
			element.InvalidateArrange();
		}

		private void ElementLayoutUpdated(object sender, EventArgs e)
		{
			UnsubscribeLayoutUpdated();
			ResetConnections();
		}

		private void UnsubscribeLayoutUpdated()
		{
			var element = layoutElement as UIElement;
			layoutElement = null;
			if (element != null)
			{
				element.LayoutUpdated -= ElementLayoutUpdated;
			}
		}

		/// <summary>
		/// Пересчитать одно соединение
		/// </summary>
		protected virtual void RefreshConnection(ItemInstance conn)
		{
		}

		/// <summary>
		/// Пересчитать пути всех соединений
		/// </summary>
		protected virtual void UpdateConnectionsPath()
		{
		}

		/// <summary>
		/// Путь соединения; базовый сервис концов соединения не знает и дает пустой путь
		/// </summary>
		protected virtual PathInfo RecalcConnection(ItemInstance conn)
		{
			return new PathInfo { Points = new ConnectionPointCollection() };
		}

		/// <summary>
		/// Прямоугольник элемента по Designer.Layout.X/Y/Width/Height (незаданный размер - 0)
		/// </summary>
		protected virtual Rect? GetCoords(ItemInstance inst)
		{
			if (inst == null)
			{
				return null;
			}
			var x = inst.GetPropertyValue<double>("Designer.Layout.X");
			var y = inst.GetPropertyValue<double>("Designer.Layout.Y");
			if (double.IsNaN(x) || double.IsNaN(y))
			{
				return null;
			}
			var width = inst.GetPropertyValue<double>("Designer.Layout.Width");
			var height = inst.GetPropertyValue<double>("Designer.Layout.Height");
			return new Rect(x, y, double.IsNaN(width) || width < 0 ? 0 : width, double.IsNaN(height) || height < 0 ? 0 : height);
		}

		#endregion

		#region Поиск пути

		/// <summary>
		/// Путь от start через точки conpoints к end поиском в ширину (по возрастанию цены пути).
		/// Участок, для которого путь не найден, соединяется напрямую ломаной из двух отрезков, и
		/// тогда результат false.
		/// </summary>
		public bool FindPathInWidth(out List<Point> path, Point start, Point end, List<Point> conpoints)
		{
			return FindPath(out path, start, end, conpoints, true);
		}

		/// <summary>
		/// То же, поиском в глубину: первый найденный путь, ближайшие к цели узлы первыми
		/// </summary>
		public bool GetPathInDepth(out List<Point> path, Point start, Point end, List<Point> conpoints)
		{
			return FindPath(out path, start, end, conpoints, false);
		}

		private bool FindPath(out List<Point> path, Point start, Point end, List<Point> conpoints, bool width)
		{
			var waypoints = new List<Point> { start };
			if (conpoints != null)
			{
				waypoints.AddRange(conpoints);
			}
			waypoints.Add(end);

			var rules = GetRules();
			var valid = true;
			path = new List<Point> { start };
			for (int i = 1; i < waypoints.Count; i++)
			{
				var from = waypoints[i - 1];
				var to = waypoints[i];
				var leg = width ? TraceInWidth(from, to, rules) : TraceInDepth(from, to, rules);
				if (leg == null)
				{
					valid = false;
					leg = new List<CalcPoint> { new CalcPoint { Point = from }, new CalcPoint { Point = new Point(to.X, from.Y) }, new CalcPoint { Point = to } };
				}
				foreach (var p in leg.Skip(1))
				{
					if (path[path.Count - 1] != p.Point)
					{
						path.Add(p.Point);
					}
				}
			}
			return valid;
		}

		private TraceRule[] GetRules()
		{
			var rules = Config != null && Config.Rules != null && Config.Rules.Length > 0
				? Config.Rules
				: new TraceRule[] { new IterateXRule(), new IterateYRule(), new DisperseXRule(), new DisperseYRule() };
			foreach (var rule in rules)
			{
				rule.Service = this;
			}
			return rules;
		}

		private int MaxPath
		{
			get { return Config != null && Config.MaxPath > 0 ? Config.MaxPath : 10; }
		}

		private bool IsReturnEnabled
		{
			get { return Config != null && Config.IsReturnEnabled; }
		}

		/// <summary>
		/// Узлы, в которые можно перейти из последнего узла маршрута
		/// </summary>
		private IEnumerable<CalcPoint> Expand(List<CalcPoint> points, CalcPoint endPoint, TraceRule[] rules)
		{
			var last = points[points.Count - 1];
			var old = points.Count > 1 ? points[points.Count - 2].Point : last.Point;
			var found = false;
			foreach (var rule in rules)
			{
				var next = rule.ChoosePoint(last, endPoint, old, 1);
				if (next == null)
				{
					continue;
				}
				foreach (var c in next.ToArray())
				{
					if (!IsReturnEnabled && IsReturn(old, last.Point, c.Point))
					{
						continue;
					}
					found |= c.Point != last.Point;
					yield return c;
				}
			}
			// Узел перед элементом, из которого правила дальше не ведут (цель на той же линии за
			// элементом), уводится в точки огибания поперек линии.
			if (!found && last.IntersectionPoint != InterType.None)
			{
				foreach (var target in new[] { last.Disperse1, last.Disperse2 })
				{
					var next = last.IntersectionPoint == InterType.Y ? CheckYIntersection(last, target) : CheckXIntersection(last, target);
					if (next != null)
					{
						foreach (var c in next)
						{
							yield return c;
						}
					}
				}
			}
		}

		/// <summary>
		/// Отрезок last-next идет назад по отрезку old-last
		/// </summary>
		private static bool IsReturn(Point old, Point last, Point next)
		{
			if (old == last || last == next)
			{
				return false;
			}
			if (old.Y == last.Y && last.Y == next.Y)
			{
				return Math.Sign(last.X - old.X) != Math.Sign(next.X - last.X);
			}
			if (old.X == last.X && last.X == next.X)
			{
				return Math.Sign(last.Y - old.Y) != Math.Sign(next.Y - last.Y);
			}
			return false;
		}

		private static double Distance(Point a, Point b)
		{
			return Math.Abs(a.X - b.X) + Math.Abs(a.Y - b.Y);
		}

		private static string Key(CalcPoint p)
		{
			return p.Point.X + ";" + p.Point.Y + ";" + p.IntersectionPoint;
		}

		/// <summary>
		/// Самый дешевый маршрут не длиннее MaxPath отрезков (цена - длина, штраф за отрезок и AddPrice)
		/// </summary>
		private List<CalcPoint> TraceInWidth(Point from, Point to, TraceRule[] rules)
		{
			var endPoint = new CalcPoint { Point = to };
			var open = new List<Route> { new Route { Price = 0, Points = new List<CalcPoint> { new CalcPoint { Point = from } } } };
			var visited = new HashSet<string>();
			while (open.Count > 0)
			{
				if (StopRecalc)
				{
					return null;
				}
				var route = open.OrderBy(r => r.Price).First();
				open.Remove(route);
				var last = route.Points[route.Points.Count - 1];
				if (last.Point == to)
				{
					return route.Points;
				}
				if (!visited.Add(Key(last)) || route.Points.Count > MaxPath)
				{
					continue;
				}
				foreach (var next in Expand(route.Points, endPoint, rules))
				{
					if (visited.Contains(Key(next)))
					{
						continue;
					}
					var points = new List<CalcPoint>(route.Points) { next };
					open.Add(new Route { Price = route.Price + Distance(last.Point, next.Point) + SegmentPrice + next.AddPrice, Points = points });
				}
			}
			return null;
		}

		/// <summary>
		/// Первый найденный маршрут не длиннее MaxPath отрезков
		/// </summary>
		private List<CalcPoint> TraceInDepth(Point from, Point to, TraceRule[] rules)
		{
			var points = new List<CalcPoint> { new CalcPoint { Point = from } };
			var visited = new HashSet<string> { Key(points[0]) };
			return TraceInDepth(points, new CalcPoint { Point = to }, rules, visited) ? points : null;
		}

		private bool TraceInDepth(List<CalcPoint> points, CalcPoint endPoint, TraceRule[] rules, HashSet<string> visited)
		{
			var last = points[points.Count - 1];
			if (last.Point == endPoint.Point)
			{
				return true;
			}
			if (StopRecalc || points.Count > MaxPath)
			{
				return false;
			}
			foreach (var next in Expand(points, endPoint, rules).OrderBy(c => Distance(c.Point, endPoint.Point) + c.AddPrice).ToList())
			{
				if (!visited.Add(Key(next)))
				{
					continue;
				}
				points.Add(next);
				if (TraceInDepth(points, endPoint, rules, visited))
				{
					return true;
				}
				points.RemoveAt(points.Count - 1);
			}
			return false;
		}

		#endregion

		#region Проверка отрезков

		/// <summary>
		/// Горизонтальный отрезок от startPoint до X точки target. Свободен - узел в target; упирается
		/// в элемент - узел перед элементом (на расстоянии огибания) с точками огибания сверху и
		/// снизу (InterType.Y), либо null, если огибание запрещено; за границей редактора - null.
		/// </summary>
		public List<CalcPoint> CheckXIntersection(CalcPoint startPoint, Point target)
		{
			return CheckIntersection(startPoint.Point, new Point(target.X, startPoint.Point.Y), true);
		}

		/// <summary>
		/// Вертикальный отрезок от startPoint до Y точки target; огибание - слева и справа (InterType.X)
		/// </summary>
		public List<CalcPoint> CheckYIntersection(CalcPoint startPoint, Point target)
		{
			return CheckIntersection(startPoint.Point, new Point(startPoint.Point.X, target.Y), false);
		}

		private List<CalcPoint> CheckIntersection(Point from, Point to, bool horizontal)
		{
			if (!IsRestrictRulesEnabled)
			{
				return new List<CalcPoint> { new CalcPoint { Point = to } };
			}
			if (Config.IsBoundsControlEnabled && (to.X < 0 || to.Y < 0))
			{
				return null;
			}
			Rect? obstacle = null;
			if (Config.IsDisperseElementsEnabled || Config.IsIntersectElementsEnabled)
			{
				obstacle = FindObstacle(from, to, horizontal);
			}
			if (obstacle == null)
			{
				return new List<CalcPoint> { new CalcPoint { Point = to } };
			}
			if (!Config.IsDisperseElementsEnabled)
			{
				return null;
			}
			var r = obstacle.Value;
			var delta = DisperceDelta;
			var res = new CalcPoint();
			if (horizontal)
			{
				var x = to.X > from.X ? Math.Max(from.X, r.Left - delta) : Math.Min(from.X, r.Right + delta);
				res.Point = new Point(x, from.Y);
				res.IntersectionPoint = InterType.Y;
				res.Disperse1 = new Point(x, r.Top - delta);
				res.Disperse2 = new Point(x, r.Bottom + delta);
			}
			else
			{
				var y = to.Y > from.Y ? Math.Max(from.Y, r.Top - delta) : Math.Min(from.Y, r.Bottom + delta);
				res.Point = new Point(from.X, y);
				res.IntersectionPoint = InterType.X;
				res.Disperse1 = new Point(r.Left - delta, y);
				res.Disperse2 = new Point(r.Right + delta, y);
			}
			return new List<CalcPoint> { res };
		}

		/// <summary>
		/// Ближайший по ходу отрезка элемент, внутренность которого (с полем BorderMargin) отрезок
		/// пересекает; элемент, внутри которого отрезок начинается, не учитывается.
		/// </summary>
		private Rect? FindObstacle(Point from, Point to, bool horizontal)
		{
			if (InterElements == null)
			{
				return null;
			}
			Rect? nearest = null;
			double nearestDistance = double.MaxValue;
			var margin = Config.BorderMargin;
			foreach (var element in InterElements)
			{
				var coords = GetCoords(element);
				if (coords == null || coords.Value.IsEmpty)
				{
					continue;
				}
				var r = coords.Value;
				if (margin > 0)
				{
					r.Inflate(margin, margin);
				}
				if (from.X > r.Left && from.X < r.Right && from.Y > r.Top && from.Y < r.Bottom)
				{
					continue;
				}
				double distance;
				if (horizontal)
				{
					if (!(from.Y > r.Top && from.Y < r.Bottom))
						continue;
					var minX = Math.Min(from.X, to.X);
					var maxX = Math.Max(from.X, to.X);
					if (!(maxX > r.Left && minX < r.Right))
						continue;
					distance = to.X > from.X ? r.Left - from.X : from.X - r.Right;
				}
				else
				{
					if (!(from.X > r.Left && from.X < r.Right))
						continue;
					var minY = Math.Min(from.Y, to.Y);
					var maxY = Math.Max(from.Y, to.Y);
					if (!(maxY > r.Top && minY < r.Bottom))
						continue;
					distance = to.Y > from.Y ? r.Top - from.Y : from.Y - r.Bottom;
				}
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					nearest = r;
				}
			}
			return nearest;
		}

		#endregion

		public virtual void Dispose()
		{
			StopRecalc = true;
			if (layoutElement != null)
			{
				UnsubscribeLayoutUpdated();
			}
		}
	}
}
