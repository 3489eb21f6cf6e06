using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Designer.UI.Properties;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Ручное выравнивание элементов на канве: края - по крайнему элементу выбора, центры - по
	/// центру их общего прямоугольника, размеры - по первому элементу; распределение оставляет
	/// крайние элементы на месте и делает промежутки между элементами равными.
	/// </summary>
	[DisplayName("Сервис ручного выравнивания элементов на канве")]
	public class AlignCanvasService : AlignService
	{
		private const string X = "Designer.Layout.X";
		private const string Y = "Designer.Layout.Y";
		private const string Width = "Designer.Layout.Width";
		private const string Height = "Designer.Layout.Height";

		private static double Get(ItemInstance item, string property)
		{
			return item.GetPropertyValue<double>(property);
		}

		/// <summary>
		/// Размер элемента: заданный, а если не задан - фактический
		/// </summary>
		private static double GetSize(ItemInstance item, string property, string actualProperty)
		{
			var size = item.GetPropertyValue<double>(property);
			if (size <= 0 || double.IsNaN(size))
				size = item.GetPropertyValue<double>(actualProperty);
			return size < 0 || double.IsNaN(size) ? 0 : size;
		}

		private static double GetWidth(ItemInstance item)
		{
			return GetSize(item, Width, "Designer.Layout.ActualWidth");
		}

		private static double GetHeight(ItemInstance item)
		{
			return GetSize(item, Height, "Designer.Layout.ActualHeight");
		}

		private void Align(IEnumerable<ItemInstance> items, string name, Action<List<ItemInstance>> align)
		{
			var list = items.ToList();
			using (Transaction transaction = list[0].ActionManager.CreateTransaction(name))
			{
				align(list);
				transaction.Commit();
			}
		}

		protected override void AlignTop(IEnumerable<ItemInstance> items)
		{
			Align(items, Resources.AlignCanvasService_AlignTop_Выравнивание_по_верхнему_краю, list =>
			{
				var top = list.Min(i => Get(i, Y));
				list.ForEach(i => i.SetProperty(Y, top));
			});
		}

		protected override void AlignBottom(IEnumerable<ItemInstance> items)
		{
			Align(items, Resources.AlignCanvasService_AlignBottom_Выравнивание_по_нижнему_краю, list =>
			{
				var bottom = list.Max(i => Get(i, Y) + GetHeight(i));
				list.ForEach(i => i.SetProperty(Y, bottom - GetHeight(i)));
			});
		}

		protected override void AlignLeft(IEnumerable<ItemInstance> items)
		{
			Align(items, Resources.AlignCanvasService_AlignLeft_Выравнивание_по_левому_краю, list =>
			{
				var left = list.Min(i => Get(i, X));
				list.ForEach(i => i.SetProperty(X, left));
			});
		}

		protected override void AlignRight(IEnumerable<ItemInstance> items)
		{
			Align(items, Resources.AlignCanvasService_AlignRight_Выравнивание_по_правому_краю, list =>
			{
				var right = list.Max(i => Get(i, X) + GetWidth(i));
				list.ForEach(i => i.SetProperty(X, right - GetWidth(i)));
			});
		}

		protected override void AlignHeight(IEnumerable<ItemInstance> items)
		{
			Align(items, Resources.AlignCanvasService_AlignHeight_Выравнивание_по_высоте, list =>
			{
				var height = GetHeight(list[0]);
				list.ForEach(i => i.SetProperty(Height, height));
			});
		}

		protected override void AlignWidth(IEnumerable<ItemInstance> items)
		{
			Align(items, Resources.AlignCanvasService_AlignWidth_Выравнивание_по_ширине, list =>
			{
				var width = GetWidth(list[0]);
				list.ForEach(i => i.SetProperty(Width, width));
			});
		}

		protected override void AlignXCenter(IEnumerable<ItemInstance> items)
		{
			Align(items, Resources.AlignCanvasService_AlignXCenter_Выравнивание_по_центру_горизонтально, list =>
			{
				var center = (list.Min(i => Get(i, X)) + list.Max(i => Get(i, X) + GetWidth(i))) / 2;
				list.ForEach(i => i.SetProperty(X, center - GetWidth(i) / 2));
			});
		}

		protected override void AlignYCenter(IEnumerable<ItemInstance> items)
		{
			Align(items, Resources.AlignCanvasService_AlignYCenter_Выравнивание_по_центру_вертикально, list =>
			{
				var center = (list.Min(i => Get(i, Y)) + list.Max(i => Get(i, Y) + GetHeight(i))) / 2;
				list.ForEach(i => i.SetProperty(Y, center - GetHeight(i) / 2));
			});
		}

		protected override void DistributeHorizontal(IEnumerable<ItemInstance> items)
		{
			Align(items, Resources.AlignCanvasService_DistributeHorizontal_Размещение_по_горизонтали,
				list => Distribute(list, X, GetWidth));
		}

		protected override void DistributeVertical(IEnumerable<ItemInstance> items)
		{
			Align(items, Resources.AlignCanvasService_DistributeVertical_Размещение_по_вертикали,
				list => Distribute(list, Y, GetHeight));
		}

		/// <summary>
		/// Элементы по возрастанию координаты; первый и последний остаются, остальные встают с
		/// равными промежутками (при нехватке места промежутки отрицательны).
		/// </summary>
		private static void Distribute(List<ItemInstance> list, string coord, Func<ItemInstance, double> size)
		{
			var sorted = list.OrderBy(i => Get(i, coord)).ToList();
			var first = sorted.First();
			var last = sorted.Last();
			var space = Get(last, coord) + size(last) - Get(first, coord) - sorted.Sum(size);
			var gap = space / (sorted.Count - 1);
			var pos = Get(first, coord) + size(first) + gap;
			for (int i = 1; i < sorted.Count - 1; i++)
			{
				sorted[i].SetProperty(coord, pos);
				pos += size(sorted[i]) + gap;
			}
		}
	}
}
