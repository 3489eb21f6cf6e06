/*
 * Resolves a call to an overloaded standard function. From a function name and the argument types,
 * or the source text of constants, it picks one member function, the cast function each argument
 * needs and the return type. The instance Check methods ask each member in Functions to check the
 * call and keep the result with the lowest Weight. The static CheckOverride path looks the name up
 * in StandartFunction.StandardFunctions. It then tries, in order, a direct match, casts to a
 * single function, members with BOOL/TIME/date/string parameters, members grouped by how many
 * arguments need no cast, and extendable functions with all arguments widened to one type. Ties
 * are broken by parameter-type derivation, generic types are replaced by fixed concrete defaults,
 * and constants get the smallest concrete type that holds their value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.Parser;
using TranslatorST.Var;

namespace TranslatorST.FunctionBlocks
{
    /// <summary>
    /// Groups several standard functions under one Name so that a call can be resolved against the
    /// whole group; the members that would describe a single signature throw NotSupportedException
    /// instead.
    /// </summary>
    [Serializable]
    public class OverLoadedStandartFunction:IFunction, IDeclaration
    {
        /// <summary>
        /// Сопоставление обобщённого типа и конкретного типа снизу
        /// </summary>
        private static readonly Dictionary<DataType, DataType> GenericTypeMap =
            new Dictionary<DataType, DataType>
            {
                {ElementaryType.ANY_INT, ElementaryType.INT},
                {ElementaryType.ANY_REAL, ElementaryType.REAL},
                {ElementaryType.ANY_NUM, ElementaryType.REAL},
                {ElementaryType.ANY_DATE, ElementaryType.DATE_AND_TIME},
                {ElementaryType.ANY_BIT, ElementaryType.WORD},
                {ElementaryType.ANY_STRING, ElementaryType.WSTRING}
            };

        /// <summary>
        /// Перегруженные функции
        /// </summary>
        public List<IFunction> Functions { get; set; }
        /// <summary>
        /// Имя перегруженной функции
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Reading it always throws NotSupportedException, as do ReturnedType, Params and Tag
        /// below, so code holding the group rather than a resolved member must not touch them.
        /// </summary>
        public IFucntionPrinter FunctionPrinter {
            get { throw new NotSupportedException(); }
        }
        /// <summary>
        /// The group is translated under its own Name, unchanged.
        /// </summary>
        public string TranslatedName
        {
            get { return Name; }
        }
        public DataType ReturnedType {
            get { throw new NotSupportedException(); }
        }
        public List<IVar> Params {
            get { throw new NotSupportedException(); }
        }
        public int ParamValueOnError
        {
            get;
            set;
        }
        /// <summary>
        /// Asks every member to check the named-argument call and returns the successful result
        /// with the lowest Weight.
        /// </summary>
        public FunctionInvocationInfo CheckFormalFunctionInvocation(List<IParameter> assigments)
        {
            var function =
                GetMostConcreteFunction(Functions,
                    func => func.CheckFormalFunctionInvocation(assigments));
            // No member accepted the call: the failure is reported through the Exception field of
            // a fresh info object rather than thrown, so callers must inspect Exception.
            if (function == null)
            {
                var result = new FunctionInvocationInfo();
                result.Exception = new FunctionOverloadingError(Name, true);
                return result;
            }

            return function;
        }

        public IExpression CreateFormalFunctionInvocation(List<IParameter> assigments, List<IParameter> specialCase, IType returnType)
        {
            throw new NotSupportedException();
        }

        public IExpression CreateInformalFunctionInvocation(List<IExpression> parameters, IType returnedType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same selection as CheckFormalFunctionInvocation, but for positional arguments given only
        /// by their types.
        /// </summary>
        public FunctionInvocationInfo CheckInformalFunctionInvocation(List<IType> paramTypes)
        {
            var function =
                GetMostConcreteFunction(Functions,
                    func => func.CheckInformalFunctionInvocation(paramTypes));
            if (function == null)
            {
                var result = new FunctionInvocationInfo();
                result.Exception = new FunctionOverloadingError(Name, true);
                return result;
            }

            return function;
        }

        /// <summary>
        /// Runs checkInvocation on each candidate, drops those that returned null or reported an
        /// Exception, and returns the lowest Weight; OrderBy is stable, so equal weights go to the
        /// earlier candidate in the list. Returns null when nothing fits.
        /// </summary>
        private static FunctionInvocationInfo GetMostConcreteFunction(IEnumerable<IFunction> functions,
                                                                      Func<IFunction, FunctionInvocationInfo>
                                                                          checkInvocation)
        {
            return
                functions.Select(function =>
                    {
                        try
                        {
                            return checkInvocation(function);
                        }
                        catch (FunctionOverloadingError)
                        {
                            // Rethrown unchanged, so an overloading error from a member ends the
                            // whole search instead of only rejecting that member.
                            throw;
                        }
                        catch (TranslatorException)
                        {
                            // Any other translator error means this candidate does not fit; null
                            // marks it for the filter below. Exceptions of other kinds are not
                            // caught here.
                            return null;
                        }
                    })
                    .Where(function => function != null && function.Exception == null)
                    .OrderBy(f => f.Weight)
                    .FirstOrDefault();
        }

        /// <summary>
        /// Pairs a resolved function with its return type while candidates are compared for
        /// concreteness.
        /// </summary>
        private class FunctionInvocation
        {
            public IFunction Function;
            public DataType ReturnedType;
        }

        /// <summary>
        /// Weight-free variant: collects every non-null result and folds them left to right with
        /// the pairwise comparison below, so the first candidate survives unless a later one is
        /// strictly more concrete. Returns null when no candidate fits.
        /// </summary>
        private static FunctionInvocation GetMostConcreteFunction(IEnumerable<IFunction> functions,
                                                                  Func<IFunction, FunctionInvocation> checkInvocation)
        {
            var invokes =
                functions.Select(function =>
                    {
                        try
                        {
                            return checkInvocation(function);
                        }
                        catch (FunctionOverloadingError)
                        {
                            throw;
                        }
                        catch (TranslatorException)
                        {
                            return null;
                        }
                    })
                    .Where(function => function != null)
                    .ToList();
            return invokes.Count > 0 ? invokes.Aggregate(GetMostConcreteFunction) : null;
        }

        /// <summary>
        /// Walks func1's parameters position by position, indexing func2 at the same positions, so
        /// func2 needs at least as many parameters. The first position with differing types
        /// decides: the side whose type derives from the other's wins. ReturnedType plays no part.
        /// Example: (INT, ANY_INT) against (INT, INT) is equal at position 0; at position 1 the
        /// second wins if INT.IsDerivedFrom(ANY_INT) holds.
        /// </summary>
        private static FunctionInvocation GetMostConcreteFunction(FunctionInvocation func1, FunctionInvocation func2)
        {
            for (var i = 0; i < func1.Function.Params.Count; i++)
            {
                var param1 = func1.Function.Params[i].Type;
                var param2 = func2.Function.Params[i].Type;

                if (param1 == param2)
                    continue;
                if (param1.IsDerivedFrom(param2))
                    return func1;
                if (param2.IsDerivedFrom(param1))
                    return func2;
                // Unrelated types at the first difference: neither side is preferred and later
                // positions are not examined.
                break;
            }
            // Reached on a tie or unrelated types; func1, the earlier candidate in the fold, is
            // kept.
            return func1;
        }

        public void CheckDeclare()
        {}
        
        string IDeclaration.Declare()
        {
            return FunctionPrinter.DeclareFunction();
        }

        public object Tag
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Entry point for arguments that are either resolved types (IType) or the source text of
        /// constants (string). Constants are parsed to get a type, resolution runs on the type
        /// list, and then each constant's entry in parameters is replaced by the narrowed IType, so
        /// the caller's list changes in place. Any other kind of object throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static void CheckOverride(string functionName, 
                                         List<object> parameters,
                                         out IFunction overrideFunction,
                                         out DataType returnedType,
                                         out List<IFunction> castFunctions)
        {
            var types = new List<IType>();
            // Keys are positions in parameters; each position either adds exactly one entry to
            // types or leaves the method, so types[i] always matches parameters[i].
            var constants = new Dictionary<int, Value>();
            for (var i = 0; i < parameters.Count; i++)
            {
                var obj = parameters[i];
                var type = obj as IType;
                if (type != null)
                {
                    types.Add(type);
                    continue;
                }

                var str = obj as string;
                if (str != null)
                {
                    var parser = new BaseParser(str, false);
                    try
                    {
                        // If the text is not a constant, whether Constant() returns null or
                        // parsing throws, the whole call resolves to nothing: no function, no
                        // return type and an empty cast list.
                        var value = parser.Constant();
                        if (value == null)
                        {
                            overrideFunction = null;
                            returnedType = null;
                            castFunctions = new List<IFunction>();
                            return;
                        }

                        constants[i] = value;
                        types.Add(value.Type);
                    }
                    catch (Exception)
                    {
                        overrideFunction = null;
                        returnedType = null;
                        castFunctions = new List<IFunction>();
                        return;
                    }

                    continue;
                }
                throw new ArgumentOutOfRangeException("parameters");
            }

            // Resolution sees only types; for a constant that is the type its parsed Value
            // carries.
            CheckOverride(functionName, types, out overrideFunction, out returnedType, out castFunctions);

            // Runs after resolution whether or not a function was found, so constants in
            // parameters are narrowed even when the name is unknown.
            foreach (var p in constants)
            {
                // The sign is taken from the first character of the source text, so "-5" counts as
                // negative.
                var negative = ((string)parameters[p.Key])[0] == '-';
                // types[p.Key] is the constant's own parsed type here, so both type arguments of
                // DetermineConstantType start from the same type. A null result leaves the
                // original string in place.
                var newType = DetermineConstantType(p.Value, negative, types[p.Key]);
                if (newType != null)
                {
                    parameters[p.Key] = newType;
                    continue;
                }
            }
        }

        /// <summary>
        /// Resolves a standard function by name for the given argument types. The outputs start as
        /// no function, no return type and an empty cast list, which the caller gets when the name
        /// is unknown or nothing fits. When castFunctions is filled it has one entry per argument:
        /// null for an argument passed unchanged, otherwise the conversion function to apply.
        /// </summary>
        public static void CheckOverride(string functionName,
                                         List<IType> types,
                                         out IFunction overrideFunction,
                                         out DataType returnedType,
                                         out List<IFunction> castFunctions)
        {
            returnedType = null;
            overrideFunction = null;
            castFunctions = new List<IFunction>();

            IFunction function;
            if (!StandartFunction.StandardFunctions.TryGetValue(functionName, out function))
                return;

            // Direct match first; for a group this runs the weight-based selection above, and a
            // failed group check assigns no Function here, which sends control on to the
            // cast-based search.
            var invoke = function.CheckInformalFunctionInvocation(types);

            overrideFunction = invoke.Function;
            returnedType = invoke.ReturnedType;

            // Exact match: no argument needs a cast, so the list holds one null per type, and a
            // generic return type is replaced by its concrete default.
            if (overrideFunction != null)
            {
                returnedType = CheckGenericType(returnedType);
                castFunctions = types.ConvertAll<IFunction>(t => null);
                return;
            }

            var overloadedFunction = function as OverLoadedStandartFunction;
            if (overloadedFunction == null)
            {
                // A single, non-grouped function: try to reach its declared parameter types by
                // casting. Cast<DataType> throws InvalidCastException if some argument type is not
                // a DataType.
                var inv = GetOverloadInvocation(function,
                                                function.Params.ConvertAll(@var => (DataType)@var.Type),
                                                types.Cast<DataType>().ToList(),
                                                function.ReturnedType);
                if (inv == null) 
                    return;

                overrideFunction = inv.OverloadFunction;
                castFunctions = inv.CastFunctions;
                returnedType = inv.ReturnedType;
                return;
            }

            var allFunctions = overloadedFunction.Functions;
            
            // Extendable functions are kept out of the first two rounds and are only tried
            // afterwards.
            var nonExtendableFunctions =
                allFunctions.Where(func => !(func is ExtendableStandartFunction)).ToList();
            // First round: members with at least one BOOL, TIME, date or string parameter are
            // tried with casts, and if any can be reached the most concrete one wins regardless of
            // how many casts it needs. OfType drops argument types that are not DataType, and the
            // count check in GetOverloadInvocation then rejects such members.
            var priciseInvocations =
                nonExtendableFunctions.Where(func =>
                                             func.Params.Any(
                                                 funcParam =>
                                                 funcParam.Type.IsDerivedFrom(ElementaryType.BOOL)
                                                 || funcParam.Type.IsDerivedFrom(ElementaryType.TIME)
                                                 || funcParam.Type.IsDerivedFrom(ElementaryType.ANY_DATE)
                                                 || funcParam.Type.IsDerivedFrom(ElementaryType.ANY_STRING)))
                                      .Select(
                                          func =>
                                          GetOverloadInvocation(func,
                                                                func.Params.ConvertAll(@var => (DataType) @var.Type).ToList(),
                                                                types.OfType<DataType>().ToList(),
                                                                func.ReturnedType))
                                      .Where(invocation => invocation != null)
                                      .ToDictionary(inv => inv.OverloadFunction);
            if (priciseInvocations.Count > 0)
            {
                // The fold compares only parameter types; the dictionary lookup then recovers the
                // winner's cast list.
                var func =
                    priciseInvocations.Keys.Select(
                        f => new FunctionInvocation {Function = f, ReturnedType = f.ReturnedType})
                        .Aggregate(GetMostConcreteFunction)
                        .Function;
                var priciseInvocation = priciseInvocations[func];

                overrideFunction = priciseInvocation.OverloadFunction;
                castFunctions = priciseInvocation.CastFunctions;
                returnedType = priciseInvocation.ReturnedType;
                return;
            }

            // Second round: every non-extendable member reachable by casts, grouped by how many
            // arguments need no cast. Example: for arguments (INT, REAL), if each type accepts
            // only itself, a member taking (INT, REAL) has 2 uncast arguments and one taking
            // (REAL, REAL) has 1, giving two groups.
            var groupedPriciseInvocations =
                nonExtendableFunctions.Select(
                    nonExtendableFunction =>
                    GetOverloadInvocation(nonExtendableFunction,
                                          nonExtendableFunction.Params.ConvertAll(@var => (DataType) @var.Type).ToList(),
                                          types.Cast<DataType>().ToList(),
                                          nonExtendableFunction.ReturnedType))
                                      .Where(overloadInvocation => overloadInvocation != null)
                                      .Select(overloadInvocation => new
                                          {
                                              overloadInvocation,
                                              pricise = overloadInvocation.CastFunctions.Count(castFunction => castFunction == null)
                                          })
                                      .GroupBy(a => a.pricise, a => a.overloadInvocation)
                                      .ToList();
            // With at least two groups, the group with the most uncast arguments decides and its
            // most concrete member wins; in the example above that is the (INT, REAL) member.
            if (groupedPriciseInvocations.Count > 1)
            {
                var mostPriciseInvocations =
                    groupedPriciseInvocations.First(
                        grouped => grouped.Key == groupedPriciseInvocations.Max(g => g.Key))
                                             .ToDictionary(inv => inv.OverloadFunction);
                var func =
                    mostPriciseInvocations.Keys.Select(
                        f => new FunctionInvocation {Function = f, ReturnedType = f.ReturnedType})
                        .Aggregate(GetMostConcreteFunction)
                        .Function;
                var mostPriciseInvocation = mostPriciseInvocations[func];

                overrideFunction = mostPriciseInvocation.OverloadFunction;
                castFunctions = mostPriciseInvocation.CastFunctions;
                returnedType = mostPriciseInvocation.ReturnedType;
                return;
            }

            // Reached with zero or one group; extendable members are tried before a lone group, so
            // with one group any extendable match takes precedence over it.
            var extendableFunctions = allFunctions.OfType<ExtendableStandartFunction>().ToList();
            var extendableInvocation = GetOverloadExtendableFunction(extendableFunctions, types);
            if (extendableInvocation != null)
            {
                overrideFunction = extendableInvocation.OverloadFunction;
                castFunctions = extendableInvocation.CastFunctions;
                returnedType = extendableInvocation.ReturnedType;
                return;
            }

            // Last resort: the only group, resolved the same way. With no group and no extendable
            // match the outputs keep their empty defaults.
            if (groupedPriciseInvocations.Count == 1)
            {
                var singleGroupInvocations = groupedPriciseInvocations[0].ToDictionary(inv => inv.OverloadFunction);
                if (singleGroupInvocations.Count != 0)
                {
                    var func =
                        singleGroupInvocations.Keys.Select(
                            f => new FunctionInvocation {Function = f, ReturnedType = f.ReturnedType})
                            .Aggregate(GetMostConcreteFunction)
                            .Function;
                    var singleGroupInvocation = singleGroupInvocations[func];

                    overrideFunction = singleGroupInvocation.OverloadFunction;
                    castFunctions = singleGroupInvocation.CastFunctions;
                    returnedType = singleGroupInvocation.ReturnedType;
                    return;
                }
            }
        }

        /// <summary>
        /// Picks one of the per-target-type invocations built for extendable functions. The default
        /// is the first key the dictionary enumerates. When a widest bit type and a widest integer
        /// type were both found and both are keys, the key becomes their common type from
        /// ExtendableStandartFunction.GetCommonType, which must itself be a key for the lookup to
        /// succeed.
        /// </summary>
        private static OverloadInvocation GetOverloadExtendableFunction(List<ExtendableStandartFunction> functions,
                                                                        List<IType> types)
        {
            IType bigestBit;
            IType bigestInt;
            var overloadedFunctions = CheckApplicableExtendableFunctions(functions, types, out bigestBit, out bigestInt);

            if (overloadedFunctions.Count == 0)
                return null;

            IType key = overloadedFunctions.Keys.First();
            if (bigestBit != null && bigestInt != null
                && overloadedFunctions.ContainsKey(bigestBit) && overloadedFunctions.ContainsKey(bigestInt))
                key = ExtendableStandartFunction.GetCommonType(new List<IType> {bigestBit, bigestInt});

            return overloadedFunctions[key];
        }

        /// <summary>
        /// Tries to call an extendable function with every argument converted to one target type.
        /// Arguments are sorted into TIME, BOOL, bit, integer and real categories, and within bit,
        /// integer and real the widest type so far is kept through GetCommonType. Each target
        /// becomes a uniform parameter list, the most concrete function accepting it is found, and
        /// casts from the actual argument types are attached. Results are keyed by target type;
        /// argument types in no category, such as strings, are ignored.
        /// </summary>
        private static Dictionary<IType, OverloadInvocation> CheckApplicableExtendableFunctions(
                                                             List<ExtendableStandartFunction> functions,
                                                             List<IType> types,
                                                             out IType bigestBit,
                                                             out IType bigestInt)
        {
            IType bigestReal = null;
            bigestInt = null;
            bigestBit = null;
            IType existBool = null;
            IType existTime = null;

            foreach (var type in types)
            {
                // Order matters: TIME and BOOL are tested before ANY_BIT and ANY_INT, so a BOOL
                // argument only marks existBool and never widens bigestBit.
                if (type.IsDerivedFrom(ElementaryType.TIME))
                    existTime = ElementaryType.TIME;
                else if (type.IsDerivedFrom(ElementaryType.BOOL))
                    existBool = ElementaryType.BOOL;
                else if (type.IsDerivedFrom(ElementaryType.ANY_BIT))
                    bigestBit = bigestBit == null ? type : (IType)ExtendableStandartFunction.GetCommonType(new List<IType>{type, bigestBit});
                else if (type.IsDerivedFrom(ElementaryType.ANY_INT))
                    bigestInt = bigestInt == null ? type : (IType)ExtendableStandartFunction.GetCommonType(new List<IType> { type, bigestInt });
                else if (type.IsDerivedFrom(ElementaryType.ANY_REAL))
                    bigestReal = bigestReal == null ? type : (IType)ExtendableStandartFunction.GetCommonType(new List<IType> { type, bigestReal });
            }

            var checkedFunctions = new Dictionary<IType, OverloadInvocation>();
            // Targets in order: TIME, the widest real, the widest integer, the widest bit type,
            // BOOL; a category with no argument stays null and is skipped.
            var generalizesMap = new [] {existTime, bigestReal, bigestInt, bigestBit, existBool};
            foreach (var toType in generalizesMap)
            {
                if (toType == null) continue;
                
                // One copy of the target per argument, so the check asks for a function taking
                // that many arguments of a single type.
                var funcParamTypes = types.ConvertAll(t => toType);
                var func =
                    GetMostConcreteFunction(functions, 
                        function =>
                            {
                                var invocationInfo = function.CheckInformalFunctionInvocation(funcParamTypes);
                                // A reported Exception counts as no match; returning null lets
                                // GetMostConcreteFunction drop this function.
                                if (invocationInfo.Exception != null)
                                    return null;
                                return new FunctionInvocation
                                    {
                                        Function = invocationInfo.Function,
                                        ReturnedType = invocationInfo.ReturnedType
                                    };
                        });
                if (func == null)
                    continue;

                // Casts go from the actual argument types to the target; a missing conversion
                // function drops this target.
                var invocation = 
                    GetOverloadInvocation(func.Function, 
                                          funcParamTypes.Cast<DataType>().ToList(),
                                          types.Cast<DataType>().ToList(),
                                          func.ReturnedType);
                if (invocation == null)
                    continue;

                checkedFunctions.Add(toType, invocation);
            }
            // Targets derived from the arguments take priority; the fixed defaults below are tried
            // only when none of them worked.
            if (checkedFunctions.Count != 0)
                return checkedFunctions;

            // Fallback targets: fixed concrete types, each tried against all arguments in this
            // order.
            generalizesMap = new [] {ElementaryType.BOOL, ElementaryType.WORD, ElementaryType.INT, ElementaryType.REAL, ElementaryType.TIME};
            foreach (var toType in generalizesMap)
            {
                if (toType == null) continue;

                var funcParamTypes = types.ConvertAll(t => toType);
                var func =
                    GetMostConcreteFunction(functions,
                        function =>
                        {
                            var invocationInfo = function.CheckInformalFunctionInvocation(funcParamTypes);
                            if (invocationInfo.Exception != null)
                                return null;
                            return new FunctionInvocation
                            {
                                Function = invocationInfo.Function,
                                ReturnedType = invocationInfo.ReturnedType
                            };
                        });
                if (func == null)
                    continue;

                var invocation =
                    GetOverloadInvocation(func.Function,
                                          funcParamTypes.Cast<DataType>().ToList(),
                                          types.Cast<DataType>().ToList(),
                                          func.ReturnedType);
                if (invocation == null)
                    continue;

                checkedFunctions.Add(toType, invocation);
            }
            // May be empty, which makes GetOverloadExtendableFunction return null.
            return checkedFunctions;
        }

        /// <summary>
        /// Builds the cast plan for calling function with the given argument types against
        /// funcParamTypes, position by position. A differing count rejects the call. An argument
        /// whose type the parameter type is assignable from gets null; otherwise a conversion
        /// function is looked up in StandardFunctions by name, and a missing one rejects the whole
        /// call.
        /// </summary>
        private static OverloadInvocation GetOverloadInvocation(IFunction function, 
                                                                List<DataType> funcParamTypes,
                                                                List<DataType> types,
                                                                DataType returnedType)
        {
            if (types.Count != funcParamTypes.Count)
                return null;

            var invocation = new OverloadInvocation
                {
                    OverloadFunction = function, 
                    ReturnedType = CheckGenericType(returnedType), 
                    CastFunctions = new List<IFunction>()
                };

            for (var i = 0; i < types.Count; i++)
            {
                var type = types[i];
                var funcParamType = funcParamTypes[i];
                if (funcParamType.IsAssignableFrom(type))
                {
                    invocation.CastFunctions.Add(null);
                    continue;
                }

                // The name joins the argument's elementary parent name, "_TO_" and the parameter's
                // elementary parent name with generics replaced by their default, so an INT
                // argument for an ANY_REAL parameter looks up INT's name, "_TO_", then REAL's
                // name.
                var castFunctionName = type.ElementaryParent.Name + "_TO_" + CheckGenericType(funcParamType.ElementaryParent).Name;
                IFunction castFunction;
                // TryGetValue leaves castFunction null when the name is absent, which the next
                // line tests.
                StandartFunction.StandardFunctions.TryGetValue(castFunctionName, out castFunction);
                if (castFunction == null)
                    return null;

                invocation.CastFunctions.Add(castFunction);
            }
            return invocation;
        }
        
        /// <summary>
        /// Result of overload resolution; CastFunctions runs parallel to the argument list, with
        /// null meaning the argument is passed unchanged.
        /// </summary>
        private class OverloadInvocation
        {
            public IFunction OverloadFunction;
            public DataType ReturnedType;
            public List<IFunction> CastFunctions;
        }

        /// <summary>
        /// Replaces a generic type by its default from GenericTypeMap, for example ANY_NUM becomes
        /// REAL and ANY_BIT becomes WORD; any type not in the map is returned as is.
        /// </summary>
        private static DataType CheckGenericType(DataType elementaryType)
        {
            return !GenericTypeMap.ContainsKey(elementaryType) 
                ? elementaryType 
                : GenericTypeMap[elementaryType];
        }

        /// <summary>
        /// Chooses the type for a literal constant. A non-generic constant type is kept, and a
        /// non-generic parameterType wins over a generic constant. Two generic types are first
        /// merged to the narrower one and then replaced by the smallest concrete type that holds
        /// the value. Null means no type could be determined.
        /// </summary>
        protected static IType DetermineConstantType(Value constant,
                                                     bool negative,
                                                     IType parameterType)
        {
            var resultType = constant.Type as ElementaryType;
            
            if (resultType == null || !resultType.IsGenericType)
                return constant.Type;

            var t = parameterType as ElementaryType;
            if (t == null || !t.IsGenericType)
                return parameterType;

            // Without a value there is nothing to size, so no type is given.
            if (constant.Obj == null)
                return null;

            // Merging two generics: a parameter type derived from the constant's type narrows the
            // result, except that ANY_REAL is never narrowed to ANY_INT. ANY_INT with ANY_BIT
            // gives ANY_BIT. If the constant's type derives from the parameter type, the
            // constant's type is kept; unrelated generics give null.
            if (t.IsDerivedFrom(resultType))
            {
                //точная свертка типов 
                if (resultType != ElementaryType.ANY_REAL || t != ElementaryType.ANY_INT)
                {
                    resultType = t;
                }
            }
            //если был взят минимум ANY_INT,ANY_BIT => результатом тоже будет ANY_BIT
            else if (resultType == ElementaryType.ANY_INT && t == ElementaryType.ANY_BIT)
            {
                resultType = t;
            }
            else if (!resultType.IsDerivedFrom(t))
            {
                //Не удалось свернуть типы
                return null;
            }

            //Конвертируем константу в наименьший тип
            if (resultType == ElementaryType.ANY_INT)
            {
                // The value is read as long and the narrowest signed type whose lower bound it
                // reaches is chosen; for example -200 is below -128 but not below -32768, giving
                // INT.
                if (negative)
                {
                    var obj = (long)Convert.ChangeType(constant.Obj, typeof (long));
                    if (-128 <= obj)
                        resultType = ElementaryType.SINT;
                    else if (-32768 <= obj)
                        resultType = ElementaryType.INT;
                    else if (-2147483648 <= obj)
                        resultType = ElementaryType.DINT;
                    else
                        resultType = ElementaryType.LINT;
                    
                }
                else
                {
                    // The value is read as ulong; signed types are preferred where the value fits
                    // and unsigned ones fill the gaps, so 100 gives SINT, 200 gives USINT and
                    // 40000 gives UINT.
                    var obj = (ulong)Convert.ChangeType(constant.Obj, typeof (ulong));
                    if (obj <= 127)
                        resultType = ElementaryType.SINT;
                    else if (obj <= 255)
                        resultType = ElementaryType.USINT;
                    else if (obj <= 32767)
                        resultType = ElementaryType.INT;
                    else if (obj <= 65535)
                        resultType = ElementaryType.UINT;
                    else if (obj <= 2147483647)
                        resultType = ElementaryType.DINT;
                    else if (obj <= 4294967295)
                        resultType = ElementaryType.UDINT;
                    else if (obj <= 9223372036854775807)
                        resultType = ElementaryType.LINT;
                    else
                        resultType = ElementaryType.ULINT;
                }
            }
            else if (resultType == ElementaryType.ANY_BIT)
            {
                // Bit constants take the smallest width that holds the value: 255 gives BYTE, 256
                // gives WORD.
                var obj = (ulong)Convert.ChangeType(constant.Obj, typeof(ulong));
                if (obj <= 255)
                    resultType = ElementaryType.BYTE;
                else if (obj <= 65535)
                    resultType = ElementaryType.WORD;
                else if (obj <= 4294967295)
                    resultType = ElementaryType.DWORD;
                else
                    resultType = ElementaryType.LWORD;

            }
            else if (resultType == ElementaryType.ANY_REAL)
            {
                // REAL is chosen only when the value survives a round trip through float
                // unchanged: 0.5 gives REAL, 0.1 gives LREAL.
                var obj = (double)Convert.ChangeType(constant.Obj, typeof(double));
                if ((float)obj == obj)
                    resultType = ElementaryType.REAL;
                else
                    resultType = ElementaryType.LREAL;

            }
            else
            {
                // Any other merged result has no sizing rule here and gives null.
                resultType = null;
            }

            return resultType;
        }
    }
}
