/*
 * Compiles a scale program unit. Its header declares the ScaleVar children of the current item
 * instance as external system parameters. Its algorithm body is a single empty statement, and its
 * title is fixed. The declaration context is created on the first header build and reused
 * afterwards.
 */
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.Services;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
using SelbeLia.Types;

namespace SelbeLia.Scheme.Services.CompileService
{
  [DisplayName("Сервис компиляции программы шкалы")]
  [Description("Сервис компиляции программы шкалы")]
  [Browsable(false)]
  public class CompileScaleService : CompilePOUService
  {
    #region Fields

    private readonly IDeclarationAdder _paramDeclarationAdder;

    #region Контекст заголовка

    private DeclarationContext _context;

    #endregion Контекст заголовка

    #endregion Fields

    #region Constructors

    public CompileScaleService()
    {
      _paramDeclarationAdder = new SystemExternalParameterDeclarationAdder();
    }

    #endregion Constructors

    #region Properties

    private DeclarationContext Context
    {
      // Built on first access and cached, so every later header build of this service instance
      // reuses the same context object.
      get { return _context ?? (_context = new DeclarationContext(false, POUServ.ItemInstance)); }
    }

    #endregion Properties

    #region Methods

    protected override string GetTranslatedHeader()
    {
      var paramCollection = POUServ.ItemInstance.GetUngrouppedChildElements(SchemeTypes.ScaleVar, true).ToList();
      var declCollection = new DeclCollection();

      _paramDeclarationAdder.AddDeclarations(paramCollection, declCollection, Errors, Context);
      // Null is passed to GetDeclarationsText, and the returned text is the whole header.
      string declText = declCollection.GetDeclarationsText(null);
      return declText;
    }

    #region ST-текст алгоритма

    /// <summary>
    /// ST-текст алгоритма
    /// </summary>
    public override string STAlgoritmText
    {
      // A lone ';' is an empty statement. The setter discards the value, so assignments through
      // the base class never change the body.
      get { return ";"; }
      set { } // Добавлен только для совместимости с базовым классом
    }

    #endregion ST-текст алгоритма

    public override string GetPOUTitle()
    {
      return "SCALE_BLOCK";
    }
    #endregion Methods
  }
}
