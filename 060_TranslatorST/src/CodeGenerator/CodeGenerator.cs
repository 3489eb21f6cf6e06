/*
 * Accumulates target code across translation units. Each Translate call creates a new
 * FileStructure and lets the subclass fill it through TranslateIR. It then appends the rendered
 * file to the shared AllCode buffer and clears the structure. Generate returns everything gathered
 * so far. The transliteration hooks return names unchanged unless a subclass overrides them, and
 * the factory stores the settings globally before asking them for a generator.
 */
using TranslatorST.Auxiliary;
using TranslatorST.FunctionBlocks;
using TranslatorST.Parser;
using System.Text;
using System.Collections.Generic;
using TranslatorST.DataTypes;

namespace TranslatorST.CodeGenerator
{
  public abstract class CodeGenerator
  {
    protected readonly StringBuilder AllCode = new StringBuilder();

    public readonly List<Program> DefinitePrograms = new List<Program>();

    public readonly List<IType> DeclaredTypes = new List<IType>();

    public FileStructure FileStructure { get; protected set; }

    protected CodeGenerator() { }

    protected abstract void TranslateIR(ParserInternalForm parserInternalForm);

    public virtual void Translate(ParserInternalForm parserInternalForm)
    {
      // A new structure is created before TranslateIR runs, so the subclass never writes into a
      // previous unit's file.
      FileStructure = new FileStructure();
      TranslateIR(parserInternalForm);
      // Rendered units are appended in call order, so Generate returns them in the order they were
      // translated.
      AllCode.AppendLine(FileStructure.ToFile());
      FileStructure.Clear();
    }

    public virtual string Generate()
    {
      return AllCode.ToString();
    }

    public virtual object GenerateObject()
    {
      return Generate();
    }

    public virtual string Translite(string source)
    {
      return source;
    }

    public virtual string TransliteIdent(string name, TranslatorIdentType identType)
    {
      return Translite(name);
    }

    public static CodeGenerator CreateCodeGenerator(ITranslationSettings settings)
    {
      // The settings are published before the generator is created, so anything that reads
      // Settings.GetTranslationSettings later finds them already set.
      Settings.GetTranslationSettings = settings;
      return settings.CreateCodeGenerator();
    }
  }
}
