/*
 * Shows the value held by a FieldValueService in a property grid as one string-typed property.
 * FieldServicePropertiesObject returns a collection holding only a FieldPropertyDescriptor. That
 * descriptor reads from ValueString, writes to Value and resets through ResetInitialValue, all on
 * the same service. When the service has StandardValues, the descriptor uses a read-only converter
 * and an array-selection editor, so the user picks from that list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.DataModel.Types;
using SelbeLia.Scheme.Services;
using AlvaVio.Library.GUI;

namespace SelbeLia.View.Services
{
    /// <summary>
    /// Lets a property grid expand this object to show its single child property.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FieldServicePropertiesObject : CustomTypeDescriptorBase
    {
        private readonly FieldValueService _service;
        public FieldServicePropertiesObject( FieldValueService service )
        {
            _service = service;
        }
        public override PropertyDescriptorCollection GetProperties( Attribute[] attributes )
        {
            // The attributes filter is ignored, and each call builds a new collection with exactly
            // one descriptor over the same service.
            PropertyDescriptorCollection res = new PropertyDescriptorCollection( null );

            res.Add( new FieldPropertyDescriptor( _service ) );

            return res;
        }
    }

    public class FieldPropertyDescriptor : BasePropertyDescriptor, AlvaVio.Library.Property.ICollectionProvider
    {
        private readonly FieldValueService _service;
        public FieldPropertyDescriptor( FieldValueService service )
            : base( typeof( FieldServicePropertiesObject ), service.ValueProperty, typeof( string ), CreateAttributes( service ), service.ValueProperty )
        {
            _service = service;
        }

        private static Attribute[] CreateAttributes( FieldValueService service )
        {
            List<Attribute> attributes = new List<Attribute>();

            return attributes.ToArray();
        }

        public override object GetValue( object component )
        {
            // The component argument is ignored; the value always comes from the service captured
            // at construction.
            return _service.ValueString;
        }

        public override void SetValue( object component, object value )
        {
            // The object from the grid is passed on as it is, not converted to string here.
            _service.Value = value;
        }

        public override TypeConverter Converter
        {
            get
            {
                if ( _service.StandardValues != null )
                {
                    return new AlvaVio.Library.GUI.FromObjectArrayConverter( _service.StandardValues ) { IsReadonly = true };
                }

                return base.Converter;
            }
        }

        public override object GetEditor( Type editorBaseType )
        {
            if ( _service.StandardValues != null )
            {
                return new SelectFromArrayEditor( _service.StandardValues );
            }

            return base.GetEditor( editorBaseType );
        }

        // the standard values are offered read-only (see Converter)
        public bool IsEditableCollection
        {
            get { return false; }
        }

        public System.Collections.ICollection Collection
        {
            // This is null when the service has no standard values, which is the same case in
            // which Converter and GetEditor fall back to the base.
            get
            {
                return _service.StandardValues;
            }
        }

        public override bool CanResetValue( object component )
        {
            // Reset is offered only when the item instance resolves a property named by
            // ValueProperty.
            return _service.ItemInstance.FindProperty( _service.ValueProperty, true ) != null;
        }

        public override void ResetValue( object component )
        {
            _service.ResetInitialValue();
        }

    }
}
