using TranslatorST.Expression;
using static TranslatorST.Settings;
using TranslatorST.Statement;
using TranslatorST.Var;

namespace STtoLua.StatementTranslators
{
	/// <summary>
	/// Process-wide singleton holding counters for generated names; the loop index must stay
	/// balanced by callers.
	/// </summary>
	public class StatementManager
	{
		#region Singleton

		public static StatementManager CurrentManager { get; } = new StatementManager();

		private StatementManager()
		{
		}
		#endregion
		#region Properties
		public string CurTempVar { get; set; }
		#endregion
		#region Methods
		///<summary>
		///Вернуть название временной переменной для цикла
		///</summary>
		public string GetLoopVar() { return LoopVarName + this.LoopVarIndex; }

		///<summary>
		///Увеличить индекс цикла
		///</summary>
		public void IncLoopVarIndex() { this.LoopVarIndex++; }
		///<summary>
		///Уменьшить индекс цикла
		///</summary>
		public void DecLoopVarIndex()
		{
			this.LoopVarIndex--;
		}

		///<summary>
		///Подготовка переменных, возвращает объявление переменой получившейся функции. Получить следующую временную переменную
		///</summary>
		private string GetTempVar()
		{
			string newTempVar;
			// Post-increment: the first call after a reset gives __StackTempValue0 and leaves the
			// index at 1.
			this.CurTempVar = newTempVar = StackTempValueName + this.TempVarIndex++;
			return newTempVar;
		}

		public static string GetTempStructureInit()
		{
			return "local " + TempStructureName + "={};";
		}

		///<summary>
		///Получить следующую временную переменную функции
		///</summary>
		public TempVarDeclaration GetTempVarDeclaration()
		{
			var tempVar = this.GetTempVar();
			var result = tempVar + "Result";
			// From the 100th temp onwards results live in fields of __TempStructure instead of new
			// locals, avoiding more local declarations.
			if (this.TempVarIndex<100)
			{
				return new TempVarDeclaration()
				{
					Name = tempVar,
					Result = result,
					Declaration = "local " + result + ";"
				};
			}
			else
			{
				return new TempVarDeclaration()
				{
					Name = tempVar,
					Result = TempStructureName + "." + result,
					Declaration = ""
				};
			}
		}

		///<summary>
		///Очистить стек временных значений
		///</summary>
		public void ResetTempVar() { this.TempVarIndex = 0; }
		#endregion
		#region Fields
		/// <summary>
		/// Receives the pcall status in formal function block calls.
		/// </summary>
		public const string EnoTempValueName = "__TempValueEnO";
		#region TrashValueName
		/// <summary>
		/// Это обычная переменная сделанная для решения следующей задачи.
		/// В языках ST может быть сфомированно выражение вроде Е =  Foo(A,Y);
		/// И если Фу не возвращает результата у этой функции нет свойств ENO, ENI. Попытка перевести данное выражение закончилась ужастно для системы, так как сгенерированное значение вызывало ошибку в LUA коде.
		/// Полной уверенности, что это не всплывет в других местах нет, но пока с этим можно помириться.
		/// </summary>
		public const string TrashValueName = "TRASH";
		#endregion
		private const string LoopVarName = "__LoopVarName";
		private const string StackTempValueName = "__StackTempValue";
		private int TempVarIndex = 0;
		private int LoopVarIndex = 0;

		private const string TempStructureName = "__TempStructure";
		#endregion
	}
/// <summary>
/// Name, result slot and the declaration text to emit; Declaration is empty when the result is a
/// structure field.
/// </summary>
public class TempVarDeclaration
	{
		public string Name { get; set; }
		public string Result { get; set; }
		public string Declaration { get; set; }
	}
}
