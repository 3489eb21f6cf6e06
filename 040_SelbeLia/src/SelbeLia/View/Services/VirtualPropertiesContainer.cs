/*
 * Exposes the parameters of a PropBagService's parameters node as dynamic members, so that
 * bindings and scripts can read and write them by name. Member names are converted with '-' to '.'
 * and then '_' to a space. Reads try the spaced form first, then the dotted form, and can fall
 * back to property-set groups when an optimization flag allows it. Writes set InitialValue, going
 * to a linked instance when one exists. The constructor subscribes to child property changes and
 * raises PropertyChanged under the reverse name mapping. Dispose removes that subscription.
 */
using System;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;
using System.Windows.Data;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Library.Extensions;

namespace SelbeLia.View.Services
{
    public class VirtualPropertiesContainer :
        DynamicObject,
        INotifyPropertyChanged, IDisposable
    {
        private PropBagService _serv;
        /// <summary>
        /// When true, GetPropValue returns null without a lookup. Its finally block resets this to
        /// false after each lookup.
        /// </summary>
        private bool internalChange;

        /// <summary>
        /// Always returns true, so an unknown name gives null or Binding.DoNothing instead of a
        /// binder failure.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            if (_serv.Disposed) 
            {
                result = null;
                return true;
            }

            if (_serv.ParametersNode == null)
            {
                result = null;
                return true; // Для випадку, якщо в ПЗ не було параметрів
            }

            result = GetVirtualPropertyValue(binder.Name);
            return true;
        }

        public object GetVirtualPropertyValue(string name)
        {
            // Example: "Max-Speed_Limit" becomes "Max.Speed_Limit" and then "Max.Speed Limit". The
            // spaced form is tried first.
            string fromPython = name.Replace('-', '.');
            string fromLua = fromPython.Replace('_', ' ');

            ItemInstance parInst;
            object tmp = GetPropValue(fromLua, out parInst);
            
            // The second lookup overwrites parInst, so only the dotted-form result decides the
            // checks below.
            if(tmp == null)
            {
                tmp = GetPropValue(fromPython, out parInst);
            }
        
            // No parameter found, or a null value for an int or double parameter, returns
            // Binding.DoNothing, so the binding leaves its target unchanged. A null value of any
            // other type is returned as null.
            if (tmp == null)
            {
                if (parInst == null)
                {
                    return Binding.DoNothing;
                }

                ValueTypeService valueType = parInst.GetService<ValueTypeService>();
                Type vtNetType = valueType.NetValueType;

                if (vtNetType == typeof(double))
                {
                    return Binding.DoNothing;
                }
                else if (vtNetType == typeof(int))
                {
                    return Binding.DoNothing;
                }
            }

            return tmp;
        }

        public object GetPropValue(string name, out ItemInstance parInst)
        {
            parInst = null;
            if (_serv.Disposed)
            {
                return null;
            }
            
            // On a false flag the lookup runs; the finally block below resets the flag whichever
            // return is taken.
            if (!internalChange)
            {
                try
                {
                    parInst = _serv.ParametersNode.FindChildByRefName(name);
                    if (parInst != null)
                    {
                        return ValueTypeDef.GetValueForParameter(parInst);
                    }

                    // The property-set fallback is only searched when this flag is set; otherwise
                    // a name missing from the parameters node reads as null.
                    if (!SharpConditions.IsTmpAllow_ControlOptimization)
                    {
                        return null;
                    }

                    var privateConfiguratorService = _serv.ItemInstance.GetService<ItemPropertiesSetService>();
                    if (privateConfiguratorService != null)
                    {
                        var combinedPropertyItemsGroups = privateConfiguratorService.Config.CombinedPropertyItemsGroups;
                        // The first group that yields a wrapper for the name wins. parInst stays
                        // null on this path.
                        foreach (var propertyItemsGroup in combinedPropertyItemsGroups)
                        {
                            var parameter = propertyItemsGroup.GetItemWrapper(_serv.ItemInstance, name);
                            if (parameter != null)
                            {
                                return ValueTypeDef.GetValueForParameter(parameter.Instance);
                            }
                        }
                    }
                }
                finally
                {
                    internalChange = false;
                }
            }

            return null;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            string fromPython = binder.Name.Replace('-', '.');
            string fromLua = fromPython.Replace('_', ' ');

            // The spaced form is tried first and the dotted form second, the same order as reads.
            var parameter = _serv.ParametersNode.FindChildByRefName(fromLua) ?? _serv.ParametersNode.FindChildByRefName(fromPython);
            if (parameter == null)
            {
                // Returning false tells the dynamic binder that the member does not exist.
                return false;
            }

            // When a linked instance exists, only it receives the value; the parameter itself is
            // left untouched.
            var outerParameter = GetTargetInstance(parameter);
            if (outerParameter != null)
            {
                outerParameter.SetProperty(SchemeProperties.InitialValue, value);
                return true;
            }

            parameter.SetProperty(SchemeProperties.InitialValue, value);
            return true;
        }

        private ItemInstance GetTargetInstance(ItemInstance parameterInstance)
        {
            // Follows the first OutLink target and then that target's first InLink. Returns null
            // when either hop has no target.
            ItemInstance outLinkParameter = parameterInstance.FollowLink(SchemeLinks.OutLink).FirstOrDefault();
            if (outLinkParameter != null)
            {
                return outLinkParameter.FollowLink(SchemeLinks.InLink).FirstOrDefault();
            }

            return null;
        }


        public VirtualPropertiesContainer(PropBagService service)
        {
            _serv = service;
            _serv.ItemInstance.ChildItemPropertyChanged += ItemInstanceChildItemPropertyChanged;
        }

        void ItemInstanceChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            try
            {
                // Only InitialValue changes on live direct children of the parameters node are
                // forwarded. Other children and other properties are ignored.
                if (e.PropertyType == SchemeProperties.InitialValue &&
                    e.Item != null &&
                    !e.Item.Disposed &&
                    !e.Item.UngroupedParent.Disposed &&
                    _serv != null &&
                    e.Item.UngroupedParent == _serv.ParametersNode)
                {
                    NotifyPropertyChanged(e.Item);
                }
            }
            catch (Exception ex)
            {
                // The exception is traced and not rethrown, so it does not escape the event
                // source.
                TimedTrace.WriteException(ex);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public void NotifyPropertyChanged(ItemInstance inst)
        {
            try
            {
                if (PropertyChanged != null)
                {
                    // The reverse of the read mapping: "Max.Speed Limit" becomes
                    // "Max-Speed_Limit", the name a binding would have used.
                    string fromPython = inst.RefName.Replace('.', '-');
                    string fromLua = fromPython.Replace(' ', '_');

                    PropertyChanged(this, new PropertyChangedEventArgs(fromLua));
                }
            }
            catch (Exception e)
            {
                TimedTrace.Write(new object[] { "InternalRefreshProperties" });
                TimedTrace.WriteException(e);
            }
        }

        /// <summary>
        /// A repeated call skips the unsubscribe because _serv is already null.
        /// </summary>
        public void Dispose()
        {
            if (_serv != null)
            {
                _serv.ItemInstance.ChildItemPropertyChanged -= ItemInstanceChildItemPropertyChanged;
                _serv = null;
            }

            // Clears all subscribers so that the view no longer holds references to this
            // container's handlers.
            PropertyChanged = null;
        }
    }
}
