/*
 * Turns an FBD scheme into ST algorithm text for the compile pipeline inherited from
 * CompilePOUService. TranslateALGText clears the declaration collections and orders the algorithm
 * instance's ungrouped children by layout position. TranslatePOU then appends each block's code to
 * a shared string passed by reference, and TranslateDirectIOs does the same for direct inputs and
 * outputs. Conditions and functions finally get their result assigned from Q.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Properties;
using SelbeLia.Scheme.Services.CompileService;
using TranslatorST.Errors;
using System.Security.Cryptography;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;

namespace SelbeLia.Scheme.Services
{
    using Resources = SelbeLia.Scheme.Properties.Resources;

    /// <summary>
    /// Configuration with no settings beyond ItemServiceConfig; it is stored as XML through
    /// PersistCompileFBDServiceConfig.
    /// </summary>
    [AlvaVio.Library.Persistence.SerializationType(SerializationType.Xml, typeof(PersistCompileFBDServiceConfig))]
    public class CompileFBDServiceConfig : ItemServiceConfig
    {
        public CompileFBDServiceConfig()
        {

        }

    }

    /// <summary>
    /// Сервис компиляции FBD
    /// </summary>
    [DisplayName("Сервис компиляции программы FBD")]
    [Description("Сервис компиляции программы FBD")]
    [Browsable(false)]
    [AlvaVio.Framework.Core.Services.ServiceDefinition(typeof(CompileFBDServiceConfig))]
    public class CompileFBDService : CompilePOUService
    {
        /// <summary>
        /// This order sets the order of calls in the generated text. The second OrderBy re-sorts
        /// the whole list by X, and LINQ ordering is stable, so blocks with equal X keep their Y
        /// order: (10,5), (0,9), (10,1) come out as (0,9), (10,1), (10,5).
        /// </summary>
        IEnumerable<ItemInstance> GetExecuteList()
        {
            var executelist = POUServ.AlgoritmInstance.ManagementService.GetUngroupedChilds(true)
                .OrderBy(c => c.GetPropertyValue<double>("Designer.Layout.Y"))
                .OrderBy(c => c.GetPropertyValue<double>("Designer.Layout.X"))
                .ToList();

            return executelist;
        }

        /// <summary>
        /// Транслирует схему FBD в текст ST
        /// </summary>
        protected override string TranslateALGText()
        {
            AddedDeclarations.Clear();
            TriggersDeclarations.Clear();
            var AlgoritmText = "";
            var executelist = GetExecuteList();

            // Going over MaxPOUCount only records an error; translation still goes on over every
            // block.
            if (executelist.Count() > MaxPOUCount)
            {
                Errors.AddError(String.Format(Resources.CompileFBDService_TranslateALGText_Число_вызовов_на_схеме_ограничено__0___Для_расширения_обратитесь_к_разработчику, MaxPOUCount), ItemInstance, MessageType.Error, "SelbeLia.Program.POUType");
            }

            foreach (var execitem in executelist)
            {
                TranslatePOU(execitem, ref AlgoritmText);
            }

            TranslateDirectIOs(ref AlgoritmText);

            if (ItemTypeChecker.IsCondition(ItemInstance))
            {
                string cndName = ItemInstance.DisplayName.ToST();
                if (!string.IsNullOrEmpty(cndName))
                {
                    cndName = cndName.ToST();
                }

                // The separator is added only after existing text, so a scheme with no blocks
                // yields just "Name := Q;" with no leading semicolon.
                if (!string.IsNullOrEmpty(AlgoritmText))
                {
                    AlgoritmText += ";\r\n";
                }
                AlgoritmText = AlgoritmText + cndName + " := Q;";
            }

            // If the item counts as both a condition and a function, both assignments are
            // appended.
            if (ItemTypeChecker.IsFunction(ItemInstance, false))
            {
                var objName = CompilePOUHlp.GetTypeName(ItemInstance);
                if (!string.IsNullOrEmpty(objName))
                {
                    objName = objName.ToST();
                }
                if (!string.IsNullOrEmpty(AlgoritmText))
                {
                    AlgoritmText += ";\r\n";
                }
                AlgoritmText = AlgoritmText + objName + " := Q;";
            }

            // An empty result becomes a single empty statement, so the algorithm body is never
            // blank.
            if (AlgoritmText == "")
                AlgoritmText = ";";

            return AlgoritmText;
        }
    }
}
