/*
 * Carries one transform step: the operation and its horizontal and vertical change set by the
 * constructor, X and Y deltas, an input element, and a Canceled flag starting false.
 */
using System.Windows;

namespace AlvaVio.Framework.Designer.UI.Services
{
	public class TransformEvents
	{
		public double VerticalChange { get; set; }
		public double HorizontalChange { get; set; }
		public TransformOperations Operation { get; set; }
		public bool Canceled { get; set; } = false;
		public double XDelta { get; set; }
		public double YDelta { get; set; }
		public IInputElement Panel { get; set; }

		public TransformEvents(
			TransformOperations operation,
			double horizChange,
			double vertChange)
		{
			HorizontalChange = horizChange;
			VerticalChange = vertChange;
			Operation = operation;
		}
	}

}
