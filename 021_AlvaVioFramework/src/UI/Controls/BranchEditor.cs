/*
 * Provides the branch editor controls and a toggle button for branches. BranchEditor's static
 * constructor picks its default template and registers a class-level CloseBranch command, whose
 * handler closes the Branch found in the DataContext of the element that raised the command.
 * MainBranchEditor only swaps the style key and inherits that command. BranchToggleButton makes
 * its Branch's visual the current selection as soon as the mouse goes down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services.Visual;

namespace AlvaVio.Framework.UI.Controls
{
	public class BranchEditor : Control
	{
        /// <summary>
        /// Created once in InitializeCommands and exposed through CloseBranch so templates can bind
        /// buttons to it.
        /// </summary>
        private static RoutedCommand CloseBranchCommand;

		static BranchEditor()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(BranchEditor),
				new FrameworkPropertyMetadata(typeof(BranchEditor)));

			InitializeCommands();
		}
        public BranchEditor()
        {
            DataContextChanged += BranchEditor_DataContextChanged;
        }

        void BranchEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
        }
        public static RoutedCommand CloseBranch
        {
            get
            {
                return CloseBranchCommand;
            }
        }

        private static void InitializeCommands()
        {
            CloseBranchCommand = new RoutedCommand("CloseBranch", typeof(BranchEditor));

            // A class binding serves every BranchEditor instance, including MainBranchEditor,
            // without per-instance CommandBindings.
            CommandManager.RegisterClassCommandBinding(typeof(BranchEditor), new CommandBinding(CloseBranchCommand, OnCloseBranchCommand));
        }

        private static void OnCloseBranchCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // The raising element is used rather than the editor, so the button or item that sends
            // the command must itself carry the Branch as DataContext; anything else is ignored.
            var fe = e.OriginalSource as FrameworkElement;

            if (fe != null)
            {
                var branch = fe.DataContext as Branch;
                if (branch != null)
                {
                   branch.Close();
                }
            }

        }
	}

    public class MainBranchEditor : BranchEditor
    {
        static MainBranchEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MainBranchEditor),
                new FrameworkPropertyMetadata(typeof(MainBranchEditor)));
            
        }

        public MainBranchEditor()
        {
        }
    }

    public class BranchToggleButton : TextToggleButton
    {
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Base handling runs first, and the selection change below happens on mouse down,
            // before the button's click toggles it.
            base.OnPreviewMouseDown(e);

            var w = DataContext as Branch;

            if (w != null)
            { 
                // The selection service comes from the project that owns the branch's visual; with
                // Replace, that visual becomes the only selection.
                var selectionService = w.VisualInstance.ProjectInstance.GetService<AlvaVio.Framework.Core.Services.Project.SelectionService>();

                if (selectionService != null)
                {
                    selectionService.SetCurrentVisuals(new VisualInstance[] { w.VisualInstance }, System.ComponentModel.Design.SelectionTypes.Replace, true);
                }
            }

            
        }
    }
}
