/*
 * Keeps one OtherControllerPins record for each other controller ID and creates it on first use,
 * so callers can add or fetch pins without checking first. IDs arrive as long or int and are
 * narrowed to int to form the dictionary key. The number passed to a new record is the dictionary
 * count at creation time, so records are numbered 0, 1, 2 in the order their controllers are first
 * seen.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Hlp;
using SelbeLiaLib;
using Controllers.ControllerTypes;

namespace Controllers.Configuration.OtherControllerConnections
{
    public class AllOtherControllerConnections
    {
        public readonly Dictionary<int, OtherControllerPins> ControllerIDToOtherControllerPins = new Dictionary<int, OtherControllerPins>(); 
        ControllerConfig _config;
        public AllOtherControllerConnections(ControllerConfig config)
        {
            _config = config;
        }

        public OtherControllerPins GetControllerPins(long otherControllerId, Func<ControllerConfig> controllerConfigGetter)
        {
            // The long ID is narrowed with an unchecked cast, so it must lie within int range to
            // map to its own key.
            AddOtherControllerPinsIfNotExist((int) otherControllerId, controllerConfigGetter);
            return ControllerIDToOtherControllerPins[(int) otherControllerId];
        }

        public void AddOtherPin(int hostControllerId, ITreePinHlp pin, ITreePinHlp sourcePin)
        {
            // No config getter is supplied here. A record created by this call keeps that state,
            // because later calls that pass a getter do not replace an existing record.
            AddOtherControllerPinsIfNotExist(hostControllerId, null);
            ControllerIDToOtherControllerPins[hostControllerId].AddOtherPin(pin, sourcePin);
        }

        public void AddOtherPin(long otherControllerId, ItemInstance ownPin, ItemInstance otherPin, Func<ControllerConfig> controllerConfigGetter, PinTypes ownPinType = PinTypes.PT_PIN, PinTypes otherPinType = PinTypes.PT_POUT)
        {
            AddOtherControllerPinsIfNotExist((int) otherControllerId, controllerConfigGetter);
            ControllerIDToOtherControllerPins[(int) otherControllerId].AddOtherPin(ownPin, otherPin, ownPinType, otherPinType);
        }

        public void AddOtherControllerPinsIfNotExist(int otherControllerId, Func<ControllerConfig> controllerConfigGetter)
        {
            // Example: if records for IDs 5 and 9 already exist, a first call for ID 3 creates a
            // record numbered 2. A repeated ID leaves the existing record untouched.
            if (!ControllerIDToOtherControllerPins.ContainsKey(otherControllerId))
                ControllerIDToOtherControllerPins.Add(otherControllerId, new OtherControllerPins(_config, (ControllerHostObject)null, ControllerIDToOtherControllerPins.Count, controllerConfigGetter));
        }
    }
}
