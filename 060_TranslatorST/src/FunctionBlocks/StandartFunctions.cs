/*
 * Builds, on first use of the class, a registry of standard functions from an embedded XML
 * fragment, and checks calls to them against their declared parameters. `<StandartFunction>` and
 * `<ExtendableStandartFunction>` elements, plus the SEL and MUX singletons, are grouped by name;
 * any name with several entries becomes one overloaded function. Each `<Conversion>` element then
 * adds one conversion function for every from/to type pair. StandartFunction first runs the base
 * call checks and then narrows a generic elementary return type to the common type of the
 * arguments. FormalInvokation checks named argument lists and InformalInvocation checks positional
 * ones; both sum a weight, and FunctionInvocationInfo carries the weight, return type and any
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.Errors;
using System.Xml;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.Specification;
using TranslatorST.Expression;
using TranslatorST.Statement;
using TranslatorST.Var;
using TranslatorST.Variables;
using static TranslatorST.Settings;

namespace TranslatorST.FunctionBlocks
{
    /// <summary>
    /// Функция в стандарте МЭК
    /// </summary>
    [Serializable]
    public class StandartFunction : Function
    {
        /// <summary>
        /// Переведенное название
        /// </summary>
        private string _translatedName;

        /// <summary>
        /// Задает входные параметры, где ключ - имя параметра, значение - тип данных
        /// </summary>
        public Dictionary<string, DataType> InputParams
        {
            // Each entry becomes a new variable with Input access, added to Params rather than
            // replacing it, so every assignment of this property appends more parameters, in
            // dictionary enumeration order.
            set
            {
                foreach (KeyValuePair<string, DataType> input in value)
                {
                    Var.Var varInput = Var.Var.CreateVar(input.Key, input.Value);
                    varInput.SetAccess(AccessEnum.Input);
                    Params.Add(varInput);
                }
            }
        }

        /// <summary>
        /// Задает входные параметры, где первый - тип данных, второй - тип доступа для вывода структуры в стандартной библиотеке
        /// </summary>
        public Dictionary<string, Tuple<DataType, string>> InputOutputParams
        {
            // Enum.TryParse here is case-sensitive, so an Item2 of "Output" gives Output access,
            // while "output", null or an unknown word falls back to Input.
            set
            {
                foreach (KeyValuePair<string, Tuple<DataType, string>> input in value)
                {
                    Var.Var varInput = Var.Var.CreateVar(input.Key, input.Value.Item1);

                    //По умолчанию AccessEnum.Input
                    varInput.SetAccess(input.Value.Item2 != null && Enum.TryParse(input.Value.Item2, out AccessEnum tryParseVarAccess) ? tryParseVarAccess : AccessEnum.Input);

                    Params.Add(varInput);
                }
            }
        }

        /// <summary>
        /// Переведенное на другой язык название функции
        /// </summary>
        public override string TranslatedName
        {
            // The printer from the current settings translates the stored name, or Name when none
            // was set, on every read, so the result follows whatever settings are active at that
            // moment.
            get { return Settings.GetTranslationSettings.FunctionPrinter.TranslateStandartFunction(_translatedName ?? Name); }
            set { _translatedName = value; }
        }


        //Стандартные параметры для ловля ошибки
        public static Var.IVar ENO = new Var.Var("ENO", ElementaryType.BOOL) {Access = AccessEnum.Output};
        /// <summary>
        /// Static field initializers run in textual order, so EN and ENO must stay above ENS, which
        /// reads them; FormalInvokation adds these shared instances to named calls that do not
        /// declare them.
        /// </summary>
        public static Var.IVar EN = new Var.Var("EN", ElementaryType.BOOL) { Access = AccessEnum.Input};
        public static List<Var.IVar> ENS { get; } = new List<Var.IVar>() { EN, ENO };

        /// <summary>
        /// Переменная ItemId
        /// </summary>
        public static Var.IVar VarItemId = new Var.Var("ItemId", ElementaryType.LINT) {Access = AccessEnum.Input};

        /// <summary>
        /// Переменная ObjectId
        /// </summary>
        public static Var.IVar VarObjectId = new Var.Var("ObjectId", ElementaryType.LINT) {Access = AccessEnum.Input};
        
        /// <summary>
        /// Проверка формального вызова
        /// </summary>
        /// <param name="parameters">Параметры</param>
        /// <returns></returns>
        public override FunctionInvocationInfo CheckFormalFunctionInvocation(List<IParameter> parameters)
        {
            // On any base error the base result is returned untouched, so the return type is
            // refined only for calls that already passed the parameter checks.
            FunctionInvocationInfo baseCheckResult = base.CheckFormalFunctionInvocation(parameters);

            if (baseCheckResult.Exception != null)
            {
                return baseCheckResult;
            }

            // Only arguments that are InputParameter and not listed in SpecialCase take part, each
            // typed by checking its expression; outputs therefore never influence the refined
            // return type.
            baseCheckResult.ReturnedType = GetReturnedType(baseCheckResult.ReturnedType, parameters.Except(baseCheckResult.SpecialCase).OfType<InputParameter>().Select(input => input.Expression.CheckOp()).ToList());

            return baseCheckResult;
        }

        /// <summary>
        /// Выдает переобразованный возвращаемый тип, если нужно
        /// </summary>
        /// <param name="returnedType">Исходный возвращаемый тип</param>
        /// <param name="parameterTypes">Типы параметров</param>
        /// <returns></returns>
        public static DataType GetReturnedType(DataType returnedType, List<IType> parameterTypes)
        {
            // Only a generic elementary return type is refined; a concrete or non-elementary
            // return type is passed through unchanged.
            if (!(returnedType is ElementaryType returnedElementaryType) || !returnedElementaryType.IsGenericType)
            {
                return returnedType;
            }

            // If any argument is itself of a generic elementary type there is no concrete type to
            // narrow to, so the generic return type stays.
            if (parameterTypes.OfType<ElementaryType>().Any(elementaryParamType => elementaryParamType.IsGenericType))
            {
                return returnedType;
            }

            DataType commonParameterType = ExtendableStandartFunction.GetCommonType(parameterTypes);

            // The common argument type replaces the return type only when it exists and fits under
            // the generic one; otherwise the generic return type is kept.
            if (commonParameterType != null && returnedType.IsAssignableFrom(commonParameterType))
            {
                returnedType = commonParameterType;
            }

            return returnedType;
        }

        /// <summary>
        /// Проверка вызова
        /// </summary>
        /// <param name="paramTypes">Типы параметров</param>
        /// <returns></returns>
        public override FunctionInvocationInfo CheckInformalFunctionInvocation(List<IType> paramTypes)
        {
            // The positional variant passes all argument types straight to the refinement, since
            // there are no special-case parameters to exclude.
            FunctionInvocationInfo baseCheckResult = base.CheckInformalFunctionInvocation(paramTypes);

            if (baseCheckResult.Exception != null)
            {
                return baseCheckResult;
            }

            baseCheckResult.ReturnedType = GetReturnedType(baseCheckResult.ReturnedType, paramTypes);

            return baseCheckResult;
        }

        /// <summary>
        /// Все стандартные функции
        /// </summary>
        public static IgnoreKeyCaseDictionary<IFunction> StandardFunctions { get; } = new IgnoreKeyCaseDictionary<IFunction>();

        /// <summary>
        /// Инициализация всех стандартных функций
        /// </summary>
        static StandartFunction()
        {
            // The resource is read as an XML fragment through an element-level parser context, and
            // the document is built from that reader.
            XmlParserContext xmlParserContext = new XmlParserContext(null, null, null, XmlSpace.None);
            XmlTextReader xmlTextReader = new XmlTextReader(Properties.Resources.StandartFunctions, XmlNodeType.Element, xmlParserContext);

            XmlDocument doc = new XmlDocument();
            doc.Load(xmlTextReader);

            List<IFunction> standartFunctions = new List<IFunction>();
            // Each `<StandartFunction>` element gives a Name, `<Input>` children with optional
            // AccessType, and a ReturnedType looked up by name. An unknown type name or duplicate
            // input names throw here and make the whole type fail to initialize. ReturnOnError
            // defaults to 0 when absent.
            standartFunctions.AddRange(doc.DocumentElement.SelectNodes("StandartFunction").Cast<XmlElement>().Select(standartFunctionNode => new StandartFunction
            {
                Name = standartFunctionNode.Attributes["Name"].InnerText,
                InputOutputParams = standartFunctionNode.SelectSingleNode("Inputs").SelectNodes("Input").Cast<XmlElement>().Select(input => new { Name = input.Attributes["Name"].InnerText, Type = input.Attributes["Type"].InnerText, AccessType = input.Attributes["AccessType"]?.InnerText }).ToDictionary(input => input.Name, input => new Tuple<DataType, string>(ElementaryType.AllElementaryTypes[input.Type], input.AccessType)),
                ReturnedType = ElementaryType.AllElementaryTypes[standartFunctionNode.Attributes["ReturnedType"].InnerText],
                TranslatedName = standartFunctionNode.Attributes["TranslatedName"]?.InnerText,
                ParamValueOnError = standartFunctionNode.Attributes["ReturnOnError"] == null ? 0 : Convert.ToInt32(standartFunctionNode.Attributes["ReturnOnError"].InnerText),
            }));
            
            // An extendable function declares one ParameterType instead of a fixed input list; the
            // other attributes are read exactly as for plain standard functions.
            standartFunctions.AddRange(doc.DocumentElement.SelectNodes("ExtendableStandartFunction").Cast<XmlElement>().Select(extendableStandartFunctionNode => new ExtendableStandartFunction
            {
                Name = extendableStandartFunctionNode.Attributes["Name"].InnerText,
                ParameterType = ElementaryType.AllElementaryTypes[extendableStandartFunctionNode.Attributes["ParameterType"].InnerText],
                ReturnedType = ElementaryType.AllElementaryTypes[extendableStandartFunctionNode.Attributes["ReturnedType"].InnerText],
                TranslatedName = extendableStandartFunctionNode.Attributes["TranslatedName"]?.InnerText,
                ParamValueOnError = extendableStandartFunctionNode.Attributes["ReturnOnError"] == null ? 0 : Convert.ToInt32(extendableStandartFunctionNode.Attributes["ReturnOnError"].InnerText),
            }));

            // SEL and MUX are added as ready-made singletons so they join the name grouping below
            // like XML-defined functions.
            standartFunctions.Add(SEL.Instance);

            standartFunctions.Add(MUX.Instance);

            //Группировка функций по имени
            var groupedStandartFunctions = standartFunctions.GroupBy(function => function.Name).Select(groupedFunction =>
            {
                string key = groupedFunction.Key;
                IFunction value;
                
                // A name with more than one definition is wrapped in a single overloaded entry
                // holding every definition; a name defined once is registered as that function
                // itself.
                if (groupedFunction.Count() != 1)
                {
                    value = new OverLoadedStandartFunction()
                    {
                        Name = groupedFunction.Key,
                        Functions = new List<IFunction>(groupedFunction),
                    };
                }
                else
                {
                    value = groupedFunction.ElementAt(0);
                }

                return new
                {
                    Name = key,
                    IFunction = value,
                };
            });

            foreach (var groupedStandartFunction in groupedStandartFunctions)
            {
                StandardFunctions.Add(groupedStandartFunction.Name, groupedStandartFunction.IFunction);
            }

            //Инициализация функций преобразования
            foreach (var conversionNode in doc.DocumentElement.SelectNodes("Conversion").Cast<XmlElement>())
            {
                // Each comma-separated name is looked up among elementary types first and
                // otherwise among system structure types; names are not trimmed, and the resulting
                // pairs are lazy, so the lookups run when InitCast enumerates them.
                var fromTypes = conversionNode.Attributes["FromTypes"].InnerText.Split(',').Select(typeName => Tuple.Create(typeName, !TranslatorST.DataTypes.ElementaryType.AllElementaryTypes.ContainsKey(typeName) ? (TranslatorST.DataTypes.DataType)TranslatorST.DataTypes.StructureType.AllSystemTypes[typeName] : (TranslatorST.DataTypes.DataType)TranslatorST.DataTypes.ElementaryType.AllElementaryTypes[typeName]));
                var toTypes = conversionNode.Attributes["ToTypes"].InnerText.Split(',').Select(typeName => Tuple.Create(typeName, !TranslatorST.DataTypes.ElementaryType.AllElementaryTypes.ContainsKey(typeName) ? (TranslatorST.DataTypes.DataType)TranslatorST.DataTypes.StructureType.AllSystemTypes[typeName] : (TranslatorST.DataTypes.DataType)TranslatorST.DataTypes.ElementaryType.AllElementaryTypes[typeName]));

                var cast = conversionNode.Attributes["CastString"].InnerText;

                // A TranslatedName attribute gives one fixed name for all pairs. A `<Function>`
                // child builds a name per pair. With neither, the translated name stays null and
                // the getter falls back to Name.
                XmlNode node = conversionNode.Attributes["TranslatedName"];
                if (node != null)
                {
                    InitCast(fromTypes, cast, toTypes, node.InnerText);
                }
                else if ((node = conversionNode.SelectSingleNode("Function")) != null)
                {
                    // Only the presence of From and To matters, not their values. For example,
                    // with From present, Cast "X" and To absent, an INT to REAL conversion is
                    // translated as "INTX".
                    bool fromB = node.Attributes["From"] != null;
                    string castS = node.Attributes["Cast"]?.InnerText;
                    bool toB = node.Attributes["To"] != null;
                    InitCast(fromTypes, cast, toTypes, (from, to) => (fromB ? from : string.Empty) + castS + (toB ? to : string.Empty));
                }
                else
                {
                    InitCast(fromTypes, cast, toTypes, (Func<string, string, string>)null);
                }
            }
        }

        /// <summary>
        /// Добавление функций преобразований
        /// </summary>
        /// <param name="fromTypes">Типы, из которых нужно приводит</param>
        /// <param name="toStr">Часть имени, с которой объединяются типы</param>
        /// <param name="toTypes">Типы, к которым приводятся типы, из которых приводим</param>
        /// <param name="translatedFunc">Переведенное имя функции преобразования</param>
        public static void InitCast(IEnumerable<Tuple<string, DataType>> fromTypes, string toStr, IEnumerable<Tuple<string, DataType>> toTypes, string translatedFunc)
        {
            // The fixed name is wrapped in a function that ignores both type names, so every
            // generated pair shares it.
            InitCast(fromTypes, toStr, toTypes, (from, to) => translatedFunc);
        }

        public static void InitCast(IEnumerable<Tuple<string, DataType>> fromTypes, string toStr, IEnumerable<Tuple<string, DataType>> toTypes, Func<string, string, string> translatedFunc)
        {
            // The source types are materialized once, so the inner loop does not repeat the type
            // lookups for every target type.
            List<Tuple<string, DataType>> fromTypesList = fromTypes.ToList();
            foreach (Tuple<string, DataType> to in toTypes)
            {
                foreach (Tuple<string, DataType> from in fromTypesList)
                {
                    if (to == from)
                    {
                        continue;
                    }

                    // The name joins source name, cast string and target name; for example, "INT"
                    // with CastString "_TO_" and "REAL" gives "INT_TO_REAL".
                    string name = from.Item1 + toStr + to.Item1;

                    // Every conversion function has exactly one input named IN of the source type
                    // and returns the target type.
                    StandardFunctions.Add(name, new StandartFunction
                    {
                        InputParams = new Dictionary<string, DataType>() {{"IN", from.Item2}},
                        Name = name,
                        ReturnedType = to.Item2,
                        TranslatedName = translatedFunc?.Invoke(from.Item1, to.Item1),
                    });
                }
            }
        }
    }

    /// <summary>
    /// Контролер формального вызова
    /// </summary>
    static class FormalInvokation
    {
        /// <summary>
        /// Проверка на формальный вызов
        /// </summary>
        /// <param name="parameters">Допустимые параметры</param>
        /// <param name="assignments">Присвоения</param>
        /// <param name="pouName">Половина имени объявляемого объекта</param>
        /// <param name="weight">Вес проверки</param>
        /// <returns></returns>
        public static Exception Check(List<Var.IVar> parameters, List<IParameter> assignments, string pouName, out int weight)
        {
            // The caller's list is copied so that adding the implicit EN and ENO does not change
            // it; the name match ignores case, so a declared "en" suppresses the implicit EN.
            var pars = parameters.ToList();
            if (parameters.All(par => !string.Equals(par.Name, StandartFunction.EN.Name, StringComparison.OrdinalIgnoreCase)))
            {
                pars.Add(StandartFunction.EN);
            }

            if (parameters.All(par => !string.Equals(par.Name, StandartFunction.ENO.Name, StringComparison.OrdinalIgnoreCase)))
            {
                pars.Add(StandartFunction.ENO);
            }

            weight = 0;

            // The first failing assignment returns its error at once. On success, weight is the
            // sum of the weights of all assignments, so an empty list gives 0.
            foreach (IParameter assignment in assignments)
            {
                var result = assignment.CheckOp(pars, pouName, out int currrentWeigth);

                if (result != null)
                {
                    return result;
                }

                weight += currrentWeigth;
            }

            return null;
        }

        /// <summary>
        /// Проверка на формальный вызов с использованием правил перечисления переменных
        /// </summary>
        /// <param name="paramsManager">Менеджер параметров</param>
        /// <param name="assignments">Присвоения</param>
        /// <param name="pouName">Половина имени объявляемого объекта</param>
        /// <returns></returns>
        public static Exception Check(ParameterManager paramsManager, List<IParameter> assignments, string pouName)
        {
            // Select is lazy, so checking stops at the first assignment that yields an error; null
            // means every assignment passed or there were none.
            return assignments.Select(assignment => assignment.CheckOp(paramsManager, pouName)).FirstOrDefault(exception => exception != null);
        }
    }

    /// <summary>
    /// Контролер информального вызова
    /// </summary>
    static class InformalInvocation
    {
        /// <summary>
        /// Проверка вызова функции при заданных аргументах
        /// </summary>
        /// <param name="params">Параметры</param>
        /// <param name="parameters">Выражения, подающиеся на вход</param>
        /// <param name="funName">Половина имени объявляемого объекта</param>
        /// <returns></returns>
        internal static Exception Check(List<IVar> @params, List<IExpression> parameters, string funName)
        {
            // A count mismatch is returned as an IllegalInvocation, while type errors below are
            // thrown, so callers must handle both outcomes.
            if (@params.Count != parameters.Count)
            {
                return new IllegalInvocation(funName);
            }

            for (int i = 0; i < @params.Count; i++)
            {
                IExpression expression = parameters[i];
                IVar parameter = @params[i];

                // Arguments match parameters by position. An Input argument must be assignable
                // into the parameter. Output and InputOutput need a variable able to receive the
                // parameter's value. Any other access value is not checked.
                switch (parameter.Access)
                {
                    case AccessEnum.Input:
                        {
                            Exception check = Assigment.AssigmentCheck(parameter, expression);

                            if (check != null)
                            {
                                throw check;
                            }

                            break;
                        }

                    case AccessEnum.Output:
                    case AccessEnum.InputOutput:
                        {
                            if (!(expression is IVariable variable))
                            {
                                throw new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalOutputParameterOf", new[] { parameter.Name });
                            }

                            Exception check = Assigment.AssigmentCheck(variable, parameter);

                            if (check != null)
                            {
                                throw check;
                            }

                            break;
                        }
                }
            }

            return null;
        }

        /// <summary>
        /// Проверка вызова функции при заданных аргументах
        /// </summary>
        /// <param name="params">Параметры</param>
        /// <param name="paramTypes">Типы переданных аргументов</param>
        /// <param name="funName">Половина имени объявляемого объекта</param>
        /// <param name="weight">Вес</param>
        /// <returns></returns>
        internal static bool Check(List<IVar> @params, List<IType> paramTypes, string funName, out int weight)
        {
            // Weight is reset first, and on a false result it may hold a partial sum, so it is
            // meaningful only when true is returned.
            weight = 0;

            if (@params.Count != paramTypes.Count)
            {
                return false;
            }

            for (int i = 0; i < @params.Count; i++)
            {
                IType type = paramTypes[i];
                IVar parameter = @params[i];

                switch (parameter.Access)
                {
                    case AccessEnum.Input:
                        // For an input, the parameter type must accept the argument type; for
                        // Output and InputOutput the direction is reversed, because the value
                        // flows from the parameter into the argument.
                        if (!parameter.Type.IsAssignableFrom(type))
                        {
                            return false;
                        }

                        break;

                    case AccessEnum.Output:
                    case AccessEnum.InputOutput:
                        if (!type.IsAssignableFrom(parameter.Type))
                        {
                            return false;
                        }

                        break;
                }

                // Each matched position adds the weight WeightCounter gives for the parameter and
                // argument type pair; the total is used to rank candidate calls.
                weight += WeightCounter.GetWeight(parameter.Type, type);
            }

            return true;
        }
    }

    /// <summary>
    /// Хранит информацию о вызове функции
    /// </summary>
    public class FunctionInvocationInfo
    {
        /// <summary>
        /// Вес. Чем он больше - тем менее подходящий вызов
        /// </summary>
        public int Weight = 1000;

        /// <summary>
        /// Вызванная функция
        /// </summary>
        public IFunction Function;

        /// <summary>
        /// Возвращаемый тип
        /// </summary>
        public DataType ReturnedType;

        /// <summary>
        /// Нестандарные параметры
        /// </summary>
        public List<IParameter> SpecialCase;

        /// <summary>
        /// Возникшая ошибка
        /// </summary>
        public Exception Exception;
    }
}
