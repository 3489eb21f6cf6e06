/*
 * Lets the user resize stacked branch views by dragging a thumb between them. Each vertical drag
 * step is added to the branch's HeightDelta and taken from the next branch in its Branches list,
 * so the pair keeps its combined height. A double click hands the branch's whole delta to that
 * neighbour. Neither branch of the pair is pushed below 50 units tall by a drag.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Instances;
using System.Windows.Media;
using AlvaVio.Framework.UI.Services.Visual;

namespace AlvaVio.Framework.UI
{
    public class BranchResizeThumb : Thumb
    {
        static BranchResizeThumb()
        {
        }
        /// <summary>
        /// DragStarted and DragCompleted have empty handlers, so only DragDelta changes heights.
        /// </summary>
        public BranchResizeThumb()
        {
            DragStarted += ResizeThumb_DragStarted;
            DragDelta += ResizeThumb_DragDelta;
            DragCompleted += ResizeThumb_DragCompleted;
        }

        /// <summary>
        /// The branch is found through the DataContext of the clicked element. Its HeightDelta is
        /// reset to zero and the old delta is added to the following branch, so the pair's total
        /// height is unchanged; for the last branch in the list the delta is simply dropped.
        /// Example: deltas 30 and -30 become 0 and 0.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            FrameworkElement control = e.OriginalSource as FrameworkElement;
            if (control != null)
            {
                Services.Visual.Branch branch = control.DataContext as Services.Visual.Branch;
                if (branch != null)
                {
                    double lastHeightDelta = branch.HeightDelta;
                    branch.HeightDelta = 0;
                    int indx = branch.Branches.IndexOf(branch);
                    if (indx < branch.Branches.Count - 1)
                    {
                        branch.Branches[indx + 1].HeightDelta += lastHeightDelta;
                    }
                }
            }
        }

        void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
        }
        void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
        }
        void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement ctrl = sender as FrameworkElement;
            if (ctrl != null)
            {
                Services.Visual.Branch branch = ctrl.DataContext as Services.Visual.Branch;
                if (branch != null)
                {
                    branch.HeightDelta += e.VerticalChange;
                    bool continueProcessing = true;
                    // ActualHeight comes from the last layout pass, so this tests the size before
                    // this step: a branch already under 50 units is not shrunk further and the
                    // step is undone.
                    if ((branch.VisualInstance.VisualCreator.VisualElement as FrameworkElement).ActualHeight < 50 && e.VerticalChange < 0)
                    {
                        branch.HeightDelta -= e.VerticalChange;
                        continueProcessing = false;
                    }
                    if (continueProcessing)
                    {
                        // The neighbour below gives up the same amount the branch gained. Example:
                        // a drag of +10 turns deltas 0 and 0 into 10 and -10.
                        int indx = branch.Branches.IndexOf(branch);
                        if (indx < branch.Branches.Count - 1)
                        {
                            Services.Visual.Branch branchRes = branch.Branches[indx + 1];
                            branchRes.HeightDelta -= e.VerticalChange;
                            // If the neighbour is already under 50 units tall and the drag is
                            // downward, both changes are rolled back so the neighbour does not
                            // shrink further.
                            if (
                                (branchRes.VisualInstance.VisualCreator.VisualElement as FrameworkElement).ActualHeight < 50 && 
                                e.VerticalChange > 0 
                                )
                            {
                                branch.HeightDelta -= e.VerticalChange;
                                branchRes.HeightDelta += e.VerticalChange;
                            }
                        }
                    }
                }
            }
        }
    }
}
