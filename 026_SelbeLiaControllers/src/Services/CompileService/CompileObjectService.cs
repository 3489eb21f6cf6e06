/*
 * Compiles a typed object into a "CLASS" unit whose header carries all declarations and generated
 * code. GetSTHeader collects the object's attributes, including those under its "Settings" child,
 * and declares them together with an ObjectId variable. It then adds archive declarations through
 * CompileArchiveService and declarations from each program's usage service, all into one
 * DeclCollection. The header is that collection's text followed by program type texts, archive
 * calls and program call code. TranslateALGText separately translates every program form and
 * concatenates its full text, falling back to ";" when there is none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using SelbeLia.Controllers.Services.CompileUsageService;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Scheme;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
using SelbeLia.Scheme.Services.NameService;
using SelbeLia.Scheme.Types;
using SelbeLia.Types;

namespace SelbeLia.Controllers.Services.CompileService
{
    [DisplayName("Сервис компиляции типизированных объектов"), Description("Сервис компиляции типизированных объектов"),Browsable(false)]
    public class CompileObjectService : CompilePOUService
    {
        private readonly InternalParameterDeclarationAdder _paramDeclarationAdder;
        /// <summary>
        /// Built with a null configuration, so object archives never register remote data block
        /// entries and no tag is treated as internally archived.
        /// </summary>
        private readonly CompileArchiveService _archiveCompileService;
        private DeclarationContext _context;
        private readonly INameService _nameService;

        public CompileObjectService()
        {
            _paramDeclarationAdder = new ObjectInternalParameterDeclarationAdder();
            _archiveCompileService = new CompileArchiveService(null);
            _nameService = new UngroupedNameWithId();
        }

        /// <summary>
        /// Created on first use from the current POU item, so POUServ must be available before the
        /// header is generated.
        /// </summary>
        private DeclarationContext Context
        {
            get
            {
                return _context ?? (_context = new DeclarationContext(false,POUServ.ItemInstance));
            }
        }

        public override string GetPOUTitle()
        {
            return "CLASS";
        }

        /// <summary>
        /// The algorithm text is fixed; assignments are discarded.
        /// </summary>
        public override string STAlgoritmText { get { return ";"; } set { } }

        protected override string GetTranslatedHeader()
        {
            return string.Empty;
        }

        protected override string GetSTHeader()
        {
            // Resets temporary variable numbering so each header generation starts fresh.
            SelbeLia.Scheme.Helper.STTempVarManager.CurrentManager.ResetTempVar();
            var pars = new List<ItemInstance>(POUServ.ItemInstance.GetUngrouppedChildElements(SchemeTypes.Attribute, true));
            // Attributes under a "Settings" child are compiled as ordinary object parameters too.
            var attr = POUServ.ItemInstance.FindChildByRefName("Settings");
            if (attr != null)
                pars.AddRange(attr.GetUngrouppedChildElements(SchemeTypes.Attribute, true));

            // Компиляция программ - выяснение типов.
            var progs = POUConfigCreatorHlp.GetObjectPrograms(POUServ.ItemInstance, null, ExecutePlaces.ObjectTask, true, true);

            // Генерируем строку описывающую типы программ - для поля вывода.
            var programs = progs.Where(ItemTypeChecker.IsProgram);
            // Only items recognised as programs contribute type texts; other program-list items
            // still reach TranslateProgramCallsText.
            var programTypes = GetProgramTypes(programs);

            // ObjectId defaults to 0; archive block initializers inside objects refer to this
            // variable for their Id.
            var progDecls = new DeclCollection { new Decl("ObjectId", "DINT", ":= 0", LocalAccessTypes.Local) };
            _paramDeclarationAdder.AddDeclarations(pars, progDecls, Errors, Context);

            // получаем текст для архивных переменных
            var archiveCalls = _archiveCompileService.TranslateArchiveCalls(progDecls, pars, ExecutePlaces.ObjectTask, false, Errors, false, POUServ.ItemInstance);

            // Генерируем ST представление программы - прототипа (для компиляции функции - прототипа)
            var progBodyText = TranslateProgramCallsText(progs, progDecls);

            // Declaration text must be taken after archive and program translation, since both add
            // entries to progDecls.
            var declarations = progDecls.GetDeclarationsText(null);

            return declarations + programTypes + archiveCalls + progBodyText;
        }

        protected override void SetSTHeader(string value)
        { }

        protected override string TranslateALGText()
        {
            var retval = new StringBuilder();

            // Компиляция программ - выяснение типов.
            var progs = POUConfigCreatorHlp.GetObjectPrograms(POUServ.ItemInstance, null, ExecutePlaces.ObjectTask, true, true);
            foreach (var pouInstance in progs.Where(ItemTypeChecker.IsProgram))
            {
                var form = pouInstance.GetService<BaseCachedFormService>();
                if (form != null)
                {
                    // Forms are translated synchronously so STFullText is current before it is
                    // appended.
                    form.TranslateSync();
                    retval.AppendLine(form.STFullText);
                }
            } 

            if (retval.Length > 0)
                return retval.ToString();

            // A lone ";" keeps the algorithm body non-empty when the object has no program forms.
            return ";";
        }

        /// <summary>
        /// Вычиccляет строку с описаниями типов программ - входов объкта.
        /// </summary>
        private static string GetProgramTypes(IEnumerable<ItemInstance> programs)
        {
            var retArrayBuilder = new StringBuilder();
            foreach (var program in programs)
            {
                var progService = program.GetService<BaseCachedFormService>();
                // An item lacking the form service still adds an empty line.
                retArrayBuilder.AppendLine(progService != null ? progService.STFullText : string.Empty);
            }

            return retArrayBuilder.ToString();
        }

        /// <summary>
        /// Returns the concatenated code of every item that has a usage service, while adding their
        /// declarations to the shared collection.
        /// </summary>
        private string TranslateProgramCallsText(List<ItemInstance> progs, DeclCollection addedDeclarations)
        {
            // Реальный код для программ будет такой:
            // __MODE := GVar_Status = TOO_IDLE + Param1;

            // Также добавление других программ будет аналогичным образом.
            // Затем производится распаковка типа данных этой функции в текст ST и комипляция типа етста.

            if (progs == null)
                return string.Empty;

            var retArrayBuilder = new StringBuilder();
            foreach (var prog in progs)
            {
                var pou = prog.GetService<CompileBaseUsageService>();
                if (pou != null)
                {
                    // Code is generated before the item's own declaration is added; declaration
                    // uses a fresh DeclarationContext rather than the cached Context.
                    retArrayBuilder.Append(pou.GenerateCode(null, Errors, addedDeclarations));
                    pou.AddPouDeclaration(addedDeclarations, Errors, new DeclarationContext(false, POUServ.ItemInstance));
                }
            }

            return retArrayBuilder.ToString();
        }
    }
}
