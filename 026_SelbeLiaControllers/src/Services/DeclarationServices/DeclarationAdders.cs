/*
 * Adds one variable declaration per item instance to a DeclCollection. The type comes from the
 * item reached by the instance's Reference link, named by a name service. The initial value comes
 * from an init value service that is handed the declaration context. The subclasses differ only in
 * which name and init value services their constructors install. NoDeclarationAdder adds nothing
 * at all. An instance with no linked type records an error and gets no declaration, and a name
 * that is already declared is left as it is.
 */
using System.Collections.Generic;
using System.Linq;
using Controllers.Properties;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.Services.Store;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
using SelbeLia.Scheme.Services.CompileService.InitValueService;
using SelbeLia.Scheme.Services.NameService;
using SelbeLia.Types;
using SelbeLia.View.Model;
using SelbeLia.View.Model.DataModel;

namespace SelbeLia.Controllers.Services.DeclarationServices
{
    using Resources = global::Controllers.Properties.Resources;

    public abstract class BasePouDeclarationAdder : IDeclarationAdder
    {
        protected INameService _typeNameService;
        protected IInitValueService _initValueService;

        /// <summary>
        /// Base constructors run first, so subclass constructors replace these defaults in their
        /// own bodies.
        /// </summary>
        public BasePouDeclarationAdder()
        {
            _typeNameService = new FullNameService();
            _initValueService = new PouInitValueService();
        }

        public void AddDeclaration(ItemInstance instance, DeclCollection addedDeclarations, ErrorCollection errors, IDeclarationContext context)
        {
            // Only the first item reached through the Reference link is used as the type; any
            // others are ignored.
            var programType = instance.FollowLink(CommonLinks.Reference).FirstOrDefault();
            if (programType == null)
            {
                errors.AddError(string.Format(Resources.ControllerConfigurationService_CompileCodeSection_Не_определен_тип_программы__0__, instance.DisplayName), instance, MessageType.Error, "SelbeLia.Program.POUType");
                return;
            }

            var typeName = GetTypeName(programType);
            var instanceName = CompilePOUHlp.GetTypeName(instance);
            // The initial value is computed, and any errors it reports are recorded, even when the
            // name turns out to be declared already.
            var initValue = GetInitValue(instance, errors, context);
            var modifierType = instance.GetPropertyValue<ModifierTypes>(SchemeProperties.ModifierType);

            // The first declaration of a name wins. For example, two instances with the same name
            // produce one Decl, and the second instance's type and value are dropped without an
            // error.
            if (!addedDeclarations.Contains(instanceName))
            {
                addedDeclarations.Add(new Decl(instanceName, typeName, initValue, LocalAccessTypes.Local, modifierType));
            }
        }

        public void AddDeclarations(List<ItemInstance> itemInstances, DeclCollection addedDeclarations, ErrorCollection errors, IDeclarationContext context)
        {
            // A failing instance only adds an error, so the loop carries on with the rest.
            foreach (var instance in itemInstances)
            {
                AddDeclaration(instance, addedDeclarations, errors, context);
            }
        }

        private string GetInitValue(ItemInstance instance, ErrorCollection errors, IDeclarationContext context)
        {
            // The same service object is reused across calls, so the context has to be assigned
            // before each WriteInitialValue call.
            _initValueService.Context = context;
            return _initValueService.WriteInitialValue(instance, errors);
        }

        /// <summary>
        /// Receives the referenced type item, not the instance, so the name is the type's name.
        /// </summary>
        private string GetTypeName(ItemInstance instance)
        {
            return _typeNameService.GetName(instance);
        }
    }

    public class BaseInstanceDeclarationAdder : BasePouDeclarationAdder
    {
        public BaseInstanceDeclarationAdder()
        {
            _typeNameService = new SubTypeNameService();
            _initValueService = new BaseInstanceInitValueService();
        }
    }

    public class ObjectDeclarationAdder : BasePouDeclarationAdder
    {
        public ObjectDeclarationAdder()
        {
            _typeNameService = new WithIdNameService();
            _initValueService = new ObjectInitValueService();
        }
    }

    /// <summary>
    /// Installs the same services that the base constructor already sets by default.
    /// </summary>
    public class PouDeclarationAdder : BasePouDeclarationAdder
    {
        public PouDeclarationAdder()
        {
            _typeNameService = new FullNameService();
            _initValueService = new PouInitValueService();
        }
    }

    /// <summary>
    /// Implements IDeclarationAdder with both methods empty, so declarations and errors are left
    /// unchanged.
    /// </summary>
    public class NoDeclarationAdder : IDeclarationAdder
    {
        public void AddDeclaration(ItemInstance itemInstance, DeclCollection addedDeclarations, ErrorCollection errors, IDeclarationContext context)
        {
        }

        public void AddDeclarations(List<ItemInstance> itemInstances, DeclCollection addedDeclarations, ErrorCollection errors,
            IDeclarationContext context)
        {
        }
    }
}
