/*
 * Turns alarm function-block values into Lua constructor calls. The static constructor creates one
 * shared instance, exposed through GetBlockPrinter. TranslateValue builds the call text from
 * NewFB. It takes each field's type printer from the block's input and in-out parameters first,
 * then from AlarmBlock.InternalFields, and writes field names through TransliteField.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Var;

namespace STtoLua.FunctionBlocks
{
    //покрываем алармы, не требующие кастомной печати
    public class AlarmBlockPrinter : FunctionBlockPrinter
    {
        public static new FunctionBlockPrinter GetBlockPrinter { get; }
        protected AlarmBlockPrinter() { }

        static AlarmBlockPrinter()
        {
            GetBlockPrinter = new AlarmBlockPrinter();
        }

        /// <summary>
        /// Field names go through TransliteChars rather than the Translite call that the base class
        /// uses.
        /// </summary>
        protected override string TransliteField(string field)
        {
            return Transliter.TransliteChars(field);
        }

        /// <summary>
        /// Every alarm handled here gets the same constructor name, whatever block is passed in.
        /// Subclasses such as the scale printer override this choice.
        /// </summary>
        protected override string NewFB(FunctionBlock functionBlock)
        {
            // пока для всех алармов, требующих кастомной печати (Дискретный и аналоговый 
            // вошедший в основной код, используется некоторое значение по умолчанию
            return "AlarmCondition.new";
        }

        public override string TranslateValue(FunctionBlock functionBlock, object o)
        {
            StringBuilder i = new StringBuilder(NewFB(functionBlock));

            i.Append("({");
            foreach (var pair in (Dictionary<string, Value>)o)
            {
                ITypePrinter type;
                IVar var;
                // A key that is not among the parameters falls back to the alarm's internal
                // fields. A missing or null entry there throws a semantic error naming the field
                // and the block.
                if (!functionBlock.InputParams.TryGetValue(pair.Key, out var) &&
                    !functionBlock.InputOutputParams.TryGetValue(pair.Key, out var))
                {
                    DataType field;
                    if (AlarmBlock.InternalFields.TryGetValue(pair.Key, out field) == false || field == null)
                    {
                        throw new SemanticErrorMessage(null, null,
                            "Не найдено поле {0} у {1}", pair.Key, functionBlock.Name);

                    }
                    type = field.TypePrinter;
                }
                else
                    type = var.CheckOp().TypePrinter;

                // Each pair becomes name=value followed by a comma, and Lua accepts the trailing
                // comma inside a table constructor.
                i.Append(TransliteField(pair.Key) + "=" + type.CastExpression(pair.Value) + ", ");
            }
            i.Append("}) ");

            return i.ToString();
        }

    }
}
