/*
 * Shows the context object for the current selection. SetSelection maps the selected ItemInstance
 * to a context root through GetContextSource and stores it in Source, moving the ItemChanged and
 * ChildItemLinkChanged subscriptions from the old source to the new one. Those handlers clear
 * Source when the item is deleted. When an own child is linked within three levels below Source,
 * they queue a lazy NotifyAvailableDefs call. SkipTPerformance tells the base editor when to skip
 * its work, and Dispose drops the subscriptions.
 */
namespace AlvaVio.Framework.UI.Controls
{
   using System;
   using System.Linq;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Controls.Primitives;
   using System.Windows.Input;
   using System.Windows.Media;
   using System.Windows.Media.Animation;
   using System.Windows.Media.Effects;

   using AlvaVio.Framework.Core.Common;
   using AlvaVio.Framework.Core.DataModel.Instances;
   using AlvaVio.Framework.Core.DataModel.Types;
   using AlvaVio.Framework.Core.Services.Base;
   using AlvaVio.Framework.UI.Properties;
   using AlvaVio.Framework.UI.Services.Visual;
   using AlvaVio.Library;

   public class ContextEditor : BaseDelayUpdateEditor
   {
      #region DependencyProperties

      /// <summary>
      /// Holds the current context root; each replacement made inside this class detaches the old
      /// value's handlers first, so they are not left on an instance that is no longer shown.
      /// </summary>
      public static DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(object), typeof(ContextEditor));

      public object Source
      {
         get
         {
            return GetValue(SourceProperty);
         }

         set
         {
            SetValue(SourceProperty, value);
         }
      }
      #endregion

      static ContextEditor()
      {
         FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ContextEditor), new FrameworkPropertyMetadata(typeof(ContextEditor)));
      }

      #region cctor overrides

      public override void Dispose()
      {
         if (Disposed)
         {
            return;
         }
         // Handlers are detached before Source is cleared, since afterwards the old instance is no
         // longer reachable from here.
         DetachSource(Source as ItemInstance);
         Source = null;
         base.Dispose();
      }

      protected override bool SkipTPerformance()
      {
         // Returns true, telling the base editor to skip its update, while selection is denied,
         // the host service is missing or disposed, the context panel is hidden, or libraries are
         // refreshing.
         if (DenySelect)
         {
            return true;
         }
         HostService hostService = HostService;
         if (hostService == null)
         {
            return true;
         }
         if (hostService.Disposed)
         {
            return true;
         }
         if (!hostService.PanelSettings.IsContextPanelVisible)
         {
            return true;
         }
         if (CommonSettings.IsLibrariesRefreshing)
         {
            return true;
         }
         return false;
      }
      #endregion

      #region Static

      //Треверсинг на отображаемый объект.
      public static ItemInstance GetContextSource(ItemInstance inst)
      {
         ItemInstance result = null;
         if (inst != null)
         {
            ItemInstance tmp = null;
            // If inst does not pass Check itself, the first entry of ParentsList that passes Check
            // is taken; if none does, inst itself is used. Example: a plain child with an object
            // two levels up resolves to that object.
            var parents = inst.ParentsList.ToList();
            if (!Check(inst))               //#0010956
            {
               tmp = parents.FirstOrDefault(Check);
            }
            // An item of type SelbeLia.View.ViewType with more than two parents, whose
            // next-to-last parent is LibraryRoot, gets no context root; SetSelection then keeps
            // its current Source.
            if (parents.Count > 2 && parents[parents.Count - 2].RefName == "LibraryRoot" && inst.ItemType.TypeName == "SelbeLia.View.ViewType")
            {
               result = null;
            }
            else
            {
               if (tmp == null)
               {
                  tmp = inst;
               }
               result = tmp;
            }
         }
         return result;
      }
      #endregion

      #region Overrides

      /// <summary>
      /// A double click runs OpenDocCommand for the clicked element when it can run, and marks the
      /// event handled so it goes no further.
      /// </summary>
      protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
      {
         if (Commands.EditorCommands.OpenDocCommand.CanExecute(null, e.OriginalSource as IInputElement))
         {
            Commands.EditorCommands.OpenDocCommand.Execute(null, e.OriginalSource as IInputElement);
            e.Handled = true;
         }
      }

      protected override void SetSelection()
      {
         ItemInstance inst = SelectedItem as ItemInstance;
         ItemInstance itemRoot = GetContextSourceWithSubscription(inst);
         // A null root leaves the previous Source in place.
         if (itemRoot != null)
         {
            Source = itemRoot;
         }
      }
      #endregion

      #region Event methods

      private void DetachSource(ItemInstance inst)
      {
         if (inst == null)
         {
            return;
         }
         inst.ItemChanged -= _source_ItemChanged;
         inst.ChildItemLinkChanged -= _source_ChildItemLinkChanged;
      }

      private void AttachSource(ItemInstance inst)
      {
         if (inst == null)
         {
            return;
         }
         inst.ItemChanged += _source_ItemChanged;
         inst.ChildItemLinkChanged += _source_ChildItemLinkChanged;
      }

      private ItemInstance GetContextSourceWithSubscription(ItemInstance inst)
      {
         ItemInstance result = GetContextSource(inst);
         if (result == null)
         {
            return null;
         }
         // Detaching before attaching means that reselecting the same root leaves exactly one
         // subscription of each handler, not two.
         DetachSource(Source as ItemInstance);
         Source = result;
         AttachSource(Source as ItemInstance);
         return Source as ItemInstance;
      }

      #endregion

      #region Methods

      public void LazyNotifyAvailableDefs()
      {
         var inst = Source as ItemInstance;
         if (inst != null)
         {
            // NotifyAvailableDefs is handed to Serv.LazyInvoke instead of being called directly;
            // nothing happens when Serv is null.
            Serv?.LazyInvoke(inst.ManagementService.NotifyAvailableDefs);
         }
      }
      #endregion

      #region Event methods
      //окончание вызова тасков при конце перетаскивания ссылкой
      private void _source_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
      {
         // Link changes during a library refresh are ignored.
         if (CommonSettings.IsLibrariesRefreshing)
         {
            return;
         }
         // Only added own-child links are considered.
         if (e.LinkType == CommonLinks.Own)
         {
            if (e.Direction == LinkDirection.Forward)
            {
               if (e.Action == NotifyItemLinkChangedAction.AddLink)
               {
                  var inst = Source as ItemInstance;
                  if (inst != null)
                  {
                     int depth = 0;
                     // Source must be one of the linked child's first three parents. Example:
                     // parents [A, B, Source] notify at depth 2, while [A, B, C, Source] return
                     // after C, when depth reaches 3.
                     foreach (var p in e.Item.ParentsList)
                     {
                        if (p.Id == inst.Id)
                        {
                           // With IgnoreContextPanelNotification set, the loop is left and the
                           // method ends without notifying.
                           if (e.IgnoreContextPanelNotification) //#0011023
                           {
                              break;
                           }
                           LazyNotifyAvailableDefs();
                           return;
                        }
                        depth++;
                        if (depth == 3)
                        {
                           return;
                        }
                     }
                  }
               }
            }

         }
      }

      private void _source_ItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
      {
         // A deleted source is unsubscribed and dropped; a later selection sets a new one.
         if (e.Action == NotifyItemChangedAction.Deleted)
         {
            DetachSource(Source as ItemInstance);
            Source = null;
         }
      }

      /// <summary>
      /// An item counts as a context root when its type is SelbeLia.Object or
      /// SelbeLia.System.Controller, or when its parent's RefName is LibraryRoot.
      /// </summary>
      private static bool Check(ItemInstance c)
      {
         return c.ItemType.TypeName == "SelbeLia.Object" ||
                c.ItemType.TypeName == "SelbeLia.System.Controller" ||
                (c.Parent != null && c.Parent.RefName == "LibraryRoot");
      }
      #endregion
   }
}
