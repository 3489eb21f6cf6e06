/*
 * Resolves a POU's parameters by name across three dictionaries supplied by the owner, plus its
 * own dictionary of the standard EN and ENO parameters. Lookup goes through inputs, outputs,
 * in-outs and then EN/ENO, and returns the first match. GetParameters lists only the three
 * declared groups, so EN and ENO can be found by name but are never listed.
 */
using System;
using System.Collections.Generic;
using TranslatorST.Auxiliary;
using static TranslatorST.Parser.BaseParser;
using TranslatorST.Var;

namespace TranslatorST.FunctionBlocks
{
    public class ParameterManager
    {
        private readonly IgnoreKeyCaseDictionary<IVar> _inputParams;
        private readonly IgnoreKeyCaseDictionary<IVar> _outputParams;
        private readonly IgnoreKeyCaseDictionary<IVar> _inputOutputParams;
        private readonly IgnoreKeyCaseDictionary<IVar> _extendedParams;

        public ParameterManager(IgnoreKeyCaseDictionary<IVar> inputParams,
                                IgnoreKeyCaseDictionary<IVar> outputParams, 
                                IgnoreKeyCaseDictionary<IVar> inputOutputParams)
        {
            _inputParams = inputParams;
            _outputParams = outputParams;
            _inputOutputParams = inputOutputParams;
            // Built per instance and keyed by the Name of StandartFunction.EN and ENO, so those
            // names resolve even when the POU does not declare them.
            _extendedParams = new IgnoreKeyCaseDictionary<IVar>
                {
                    { StandartFunction.EN.Name, StandartFunction.EN },
                    { StandartFunction.ENO.Name, StandartFunction.ENO }
                };
        }

        public IgnoreKeyCaseDictionary<IVar> ExtendedParams
        {
            get
            {
                return _extendedParams;
            }
        }

        /// <summary>
        /// True exactly when GetParameterByName finds something.
        /// </summary>
        public bool ContainParameter(String name)
        {
            IVar foundParam = this.GetParameterByName(name);
            return foundParam != null;
        }

        /// <summary>
        /// Returns null when no group holds the name. A name declared in several groups resolves to
        /// the earliest group in the search order.
        /// </summary>
        public IVar GetParameterByName(String name)
        {
            if (_inputParams.ContainsKey(name))
                return _inputParams[name];

            if (_outputParams.ContainsKey(name))
                return _outputParams[name];

            if (_inputOutputParams.ContainsKey(name))
                return _inputOutputParams[name];

            if (ExtendedParams.ContainsKey(name))
                return ExtendedParams[name];

            return null; 
        }

        /// <summary>
        /// Returns a new list on each call, ordered inputs, then outputs, then in-outs. EN and ENO
        /// are excluded.
        /// </summary>
        public List<IVar> GetParameters()
        {
            List<IVar> parameters = new List<IVar>(_inputParams.Values);
            parameters.AddRange(_outputParams.Values);
            parameters.AddRange(_inputOutputParams.Values);
            return parameters;
        }
    }
}
