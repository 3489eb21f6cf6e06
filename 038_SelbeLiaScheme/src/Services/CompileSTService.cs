/*
 * Compiles an ST program whose algorithm is the plain text stored in the algorithm instance's
 * Designer.Font.Text property. TranslateALGText returns that text and, when generated names are
 * enabled, swaps the item's own name for its generated variable. GetCompileError maps a parser
 * error position in the combined header-plus-algorithm text back to the part and line the user
 * edited. Edits to that property on a child raise change notifications for the derived texts and
 * the cached form.
 */
using System;
using System.ComponentModel;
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
using Linq = System.Linq;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;

namespace SelbeLia.Scheme.Services
{
    using Resources = SelbeLia.Scheme.Properties.Resources;

    /// <summary>
    /// Сервис компиляции ST
    /// </summary>
    [DisplayName("Сервис компиляции программы ST")]
    [Description("Сервис компиляции программы ST")]
    [Browsable(false)]
    [AlvaVio.Framework.Core.Services.ServiceDefinition(typeof(CompileSTServiceConfig))]
    public class CompileSTService : CompilePOUService
    {
        /// <summary>
        /// Only changes to the algorithm text property count here, and changes made while
        /// internalChange is set raise no notifications.
        /// </summary>
        protected override void ItemInstance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            base.ItemInstance_ChildItemPropertyChanged(sender, e);
            if (!internalChange && e.PropertyType != null && e.PropertyType.TypeName == "Designer.Font.Text")
            {
                NotifyPropertyChanged("STHeaderText");
                NotifyPropertyChanged("CachedForm");
                NotifyPropertyChanged("STFullText");
                InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Получение ошибки компиляции с правильным номером строки
        /// </summary>
        public override CompileError GetCompileError(ParserError error)
        {
            // Line counts come from splitting on "\n", so a text with n line breaks counts as n +
            // 1 lines; a null text counts as zero.
            var headerLinesCount = 0;
            var algoritmLinesCount = 0;

            if (STHeaderText != null)
            {
                headerLinesCount = STHeaderText.Split(new[] { "\n" }, StringSplitOptions.None).Length;
            }

            if (STAlgoritmText != null)
            {
                algoritmLinesCount = STAlgoritmText.Split(new[] { "\n" }, StringSplitOptions.None).Length;
            }
            string part = "";

            int line = 0;
            int column = 0;
            if (error.Region != null)
            {
                line = error.Region.Line - 1;
                if (error.Region.Line > headerLinesCount)
                {
                    part = Resources.CompileSTService_GetCompileError_Алгоритм;
                    line -= headerLinesCount;
                }
                else
                {
                    part = Resources.CompileSTService_GetCompileError_Заголовок;
                }
                column = (int)error.Region.Column;
            }

            // The clamp to the algorithm's line count also applies to header positions. A missing
            // Region leaves line and column at 0 with an empty part.
            if (line > algoritmLinesCount)
            {
                line = algoritmLinesCount;
            }

            // Place carries the position as "line;column", for example "1;7".
            return new CompileError
            {
                ErrorMessage = error.ErrorMessage,
                Code = error.GetSTCode,
                Module = ItemInstance.FullName,
                ShortModule = ItemInstance.DisplayName,
                Declaration = error.Declaration,
                Part = part,
                Place = string.Format("{0};{1}", line, column),
                Tag = ItemInstance
            };
        }

        /// <summary>
        /// Транслирует алгоритм из свойства AlgoritmText в код на SmartEditor
        /// </summary>
        protected override string TranslateALGText()
        {
            AddedDeclarations.Clear();
            TriggersDeclarations.Clear();

            // Without an algorithm instance the result is empty, and the declaration collections
            // stay cleared.
            if (POUServ.AlgoritmInstance == null)
                return "";
            var AlgoritmText = POUServ.AlgoritmInstance.GetPropertyValue<string>("Designer.Font.Text");

            // When generated identifier names are enabled, whole-word matches of the item's own
            // name are replaced by its generated attribute variable.
            if (BaseCachedFormService.GenerateIDName)
            {
                // The search key is the ungrouped name in its ST form, and the replacement is the
                // item's generated attribute variable.
                var currentObjName = ItemInstance.UngroupedName.ToST();
                var newObjName = CompilePOUHlp.GetAtrVar(ItemInstance);
                var soptions = new SearchOptions() { MatchWholeWord = true };
                var sreplacer = new SearchTextHelper();
                AlgoritmText = sreplacer.ReplaceAll(AlgoritmText, currentObjName, newObjName, soptions);
            }

            return AlgoritmText;
        }

    }
}
