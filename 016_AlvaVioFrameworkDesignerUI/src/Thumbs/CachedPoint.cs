/*
 * Editable path point that forwards coordinate changes to a callback. Unless innerUpdate is set,
 * setting X or Y passes the old and new positions, both relative to BasePoint, to Update together
 * with the stored segment and figure, then raises PropertyChanged. Selection and deletion are
 * likewise handed to SelectMethod and DeleteMethod.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace AlvaVio.Framework.Designer.UI.Thumbs
{
	public class CachedPoint : INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// When true, the X and Y setters only store the value and notify, so Update is not called.
		/// </summary>
		public bool innerUpdate;
		public double _x;
		public double _y;
		public Action<LineSegment, PathFigure, Point, Point, List<object>> Update;
		public Action<CachedPoint> SelectMethod;
		public Action<CachedPoint> DeleteMethod;
		private bool _isSelected;
		public Point BasePoint;
		private LineSegment segment;
		private PathFigure figure;

		public double X
		{
			get { return _x; }
			set
			{
				if (!innerUpdate) UpdatePoint(_x, _y, value, _y);
				_x = value;
				OnPropertyChanged("X");
			}
		}

		public double Y
		{
			get { return _y; }
			set
			{
				if (!innerUpdate) UpdatePoint(_x, _y, _x, value);
				_y = value;
				OnPropertyChanged("Y");
			}
		}

		private void UpdatePoint(double oldX, double oldY, double newX, double newY)
		{
			// Equal values skip Update. Example: BasePoint (10,10), point at (15,30), X set to 20
			// gives Update(segment, figure, (5,20), (10,20), null).
			if (oldX != newX || oldY != newY)
			{
				Update(segment, figure, new Point(oldX - BasePoint.X, oldY - BasePoint.Y), new Point(newX - BasePoint.X,
					newY - BasePoint.Y), null);
				_x = newX;
				_y = newY;
			}
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				_isSelected = value;
				OnPropertyChanged("IsSelected");
				if (SelectMethod != null)
					SelectMethod(this);
			}
		}

		public void Delete()
		{
			DeleteMethod(this);
		}

		public CachedPoint(double x, double y, Point basePoint, LineSegment segme,
			Action<LineSegment, PathFigure, Point, Point, List<object>> updateMethod, Action<CachedPoint> selectMethod, Action<CachedPoint> deleteMethod, LineSegment seg, PathFigure col)
		{
			_x = x;
			_y = y;
			Update = updateMethod;
			BasePoint = basePoint;
			SelectMethod = selectMethod;
			DeleteMethod = deleteMethod;
			segment = seg;
			figure = col;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Clears the select and update callbacks; DeleteMethod is kept.
		/// </summary>
		public void Dispose()
		{
			SelectMethod = null;
			Update = null;
		}
	}

}
