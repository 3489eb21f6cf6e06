/*
 * Fills an interpolation point's type-valued property from the scheme point its parent view
 * connection links to. The request handler subscribes to the linked point's TypeChanged as it
 * answers. Later changes are copied into the item's own ValueTypeService. Dispose removes the
 * handler and that subscription.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Library.Persistence;
using SelbeLia.View.Common;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.View.Services;
using System;
using System.Linq;

namespace SelbeLia.View.Services
{
    public class InterpolationPointService : ItemService, IDisposable
    {
        #region .ctor
        public InterpolationPointService()
        {

        }
        #endregion

        /// <summary>
        /// This weight both filters requests and tags the supplied value, so a request at weight
        /// 150 is answered and one at 250 is left alone.
        /// </summary>
        public const int ValueWeight = 200;
        public const string SourcePointSubType = "Source";
        public const string TargetPointSubType = "Target";

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();

            // Requests are only handled once an instance is attached.
            ItemInstance.PropertyRequested += ItemInstance_PropertyRequested;
        }

        private void ItemInstance_PropertyRequested( ItemInstance sender, PropertyRequestedEventArgs e )
        {
            if ( e.PropertyDefAttribute != PropertyDefAttribute.Value )
                return;

            if ( e.PropertyType.TypeName == "SelbeLia.Var.Type" && e.ValueWeight <= ValueWeight )
                AttachDetach( e.Item, e );
        }

        private void AttachDetach( ItemInstance item, PropertyRequestedEventArgs e )
        {
            // Without a ViewConnection parent, or with a sub type other than Source or Target,
            // nothing is attached or detached.
            var viewConnection = item.FindParent( ViewTypes.ViewConnection, false );
            if ( viewConnection != null )
            {
                if ( item.SubTypeName == SourcePointSubType )
                {
                    // A source point takes its type from the first item reached through the
                    // connection's InLink.
                    var outPoint = viewConnection.FollowLink( SchemeLinks.InLink ).FirstOrDefault();
                    if ( outPoint != null )
                    {
                        var svc = outPoint.GetService<ValueTypeService>();
                        if ( svc != null )
                        {
                            // Removing the handler before adding it keeps a single subscription
                            // even when the property is requested repeatedly. When e is null, as
                            // it is from Dispose, only the removal happens.
                            svc.TypeChanged -= ValServ_TypeChanged;
                            if ( e != null )
                            {
                                svc.TypeChanged += ValServ_TypeChanged;
                                e.SetValue( svc.ValueTypeStringST, ValueWeight );
                            }
                        }
                    }

                }
                else if ( item.SubTypeName == TargetPointSubType )
                {
                    // A target point follows OutLink backward, so it uses the first item linking
                    // to the connection.
                    var inPoint = viewConnection.FollowLink( SchemeLinks.OutLink, LinkDirection.Backward ).FirstOrDefault();
                    if ( inPoint != null )
                    {
                        var svc = inPoint.GetService<ValueTypeService>();
                        if ( svc != null )
                        {
                            svc.TypeChanged -= ValServ_TypeChanged;
                            if ( e != null )
                            {
                                svc.TypeChanged += ValServ_TypeChanged;
                                e.SetValue( svc.ValueTypeStringST, ValueWeight );
                            }
                        }
                    }
                }
            }
        }

        private void ValServ_TypeChanged( object sender, EventArgs e )
        {
            var oldSvc = sender as ValueTypeService;
            // When a change arrives after the item is disposed, the subscription is dropped
            // instead of the value being written.
            if ( ItemInstance.Disposed )
            {
                oldSvc.TypeChanged -= ValServ_TypeChanged;
                return;
            }

            var newSvc = ItemInstance.GetService<ValueTypeService>();
            if ( oldSvc != null && newSvc != null )
                newSvc.ValueTypeString = oldSvc.ValueTypeString;
        }
        #region IDisposable implementation

        public void Dispose()
        {
            ItemInstance.PropertyRequested -= ItemInstance_PropertyRequested;
            // Passing null repeats the lookup in detach-only mode.
            AttachDetach( ItemInstance, null );
        }
        #endregion
    }

    /// <summary>
    /// An empty config that is persisted as XML through the named persistence type.
    /// </summary>
    [SerializationType( SerializationType.Xml, typeof( AlvaVio.Framework.UI.Services.Visual.Document.Persistance.PersistInterpolationPointServiceConfig ) )]
    public class InterpolationPointServiceConfig : ItemServiceConfig
    {
        public InterpolationPointServiceConfig()
        {

        }
    }
}
