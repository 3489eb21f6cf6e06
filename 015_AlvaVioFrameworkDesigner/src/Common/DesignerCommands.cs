/*
 * Holds string identifiers for designer actions, grouped by blank lines into alignment, position
 * and size, distribution, stacking order, rotation and mirroring, and grouping and editing. Each
 * value is the constant's name without the Command suffix.
 */
namespace AlvaVio.Framework.Designer.Common
{
    public class DesignerCommands
    {
        /// <summary>
        /// The values are plain strings, so any comparison against them must match exactly,
        /// including case; renaming a value changes the identifier, while renaming only the
        /// constant does not.
        /// </summary>
        public const string AlignHeightCommand = "AlignHeight";
        public const string AlignLeftCommand = "AlignLeft";
        public const string AlignRightCommand = "AlignRight";
        public const string AlignYCenterCommand = "AlignYCenter";
        public const string AlignWidthCommand = "AlignWidth";
        public const string AlignTopCommand = "AlignTop";
        public const string AlignBottomCommand = "AlignBottom";
        public const string AlignXCenterCommand = "AlignXCenter";

        public const string AlignPositionCommand = "AlignPosition";
        public const string AlignSizeCommand = "AlignSize";

        public const string DistributeVerticalCommand = "DistributeVertical";
        public const string DistributeHorizontalCommand = "DistributeHorizontal";
        public const string OptimizeDistributeCommand = "OptimizeDistribute";

        public const string BringToFrontCommand = "BringToFront";
        public const string SendToBackCommand = "SendToBack";
        public const string OptimizeZOrderCommand = "OptimizeZOrder";
        public const string BringForwardCommand = "BringForward";
        public const string SendBackwardCommand = "SendBackward";

        /// <summary>
        /// Only 90 and 45 degree clockwise rotations and the two mirrors have identifiers; there is
        /// no counter-clockwise variant.
        /// </summary>
        public const string Rotate90ClockCommand = "Rotate90Clock";
        public const string Rotate45ClockCommand = "Rotate45Clock";
        public const string MirrorHorizontalCommand = "MirrorHorizontal";
        public const string MirrorVerticalCommand = "MirrorVertical";

        public const string GroupCommand = "Group";
        public const string UngroupCommand = "Ungroup";
        public const string MoveToGroupCommand = "MoveToGroup";
        public const string EditCommand = "Edit";
    }
}
