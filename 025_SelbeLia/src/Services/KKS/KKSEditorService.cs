/*
 * Edits and composes KKS codes for tree items; the project-wide format mask is stored as property
 * 20 on the system tree root. An item's masked KKS is composed from the top ancestor down: its
 * logical parent's masked KKS is built first, then the item's own property 19 value overrides it
 * character by character wherever it is not a space. ConvertKKS then reshapes the result according
 * to EKKSType. Dialogs edit either an item's KKS value through IPropertyEditor or the format
 * itself through EditKKSFormat.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SelbeLia.Common;
using SelbeLia.Hlp;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Persistence;
using AlvaVio.Library;

namespace SelbeLia.Services.KKS
{
    public class KKSEditorService : SelbeLiaLib.IPropertyEditor, SelbeLiaLib.IKKSEditorService
    {
        private const int KKSPropertyID = 19;
        private const int KKSFormatPropertyID = 20;

        private readonly IProjectHlp _project;
        public KKSEditorService(IProjectHlp project)
        {
            _project = project;
        }
        public KKSFormat KKSFormat
        {
            get
            {
                // A null format is treated throughout this class as KKS being disabled.
                return (KKSFormat)_project.SystemTreeRootItem.Properties.GetProperty(SelbeLia.Common.CatID.General, KKSFormatPropertyID, false, null);
            }
        }
        void SelbeLiaLib.IPropertyEditor.EditProperty(Int32 hWndParent, object pUnkItem,
            string bstrParam, ref uint pdwOptions, ref object pvarValue)
        {
            SelbeLia.Hlp.ITreeObjectHlp treeObject = SelbeLia.Hlp.ITreeObjectHlp.CreateHlp((SelbeLiaLib.ITreeObject)pUnkItem);
            SelbeLia.Hlp.ITreeItemHlp parentItem = treeObject.GetParent(SelbeLiaLib.EParentType.ptLogicalParent);            
            // With koDefault set in the incoming options, the dialog starts from an empty string
            // instead of the passed value.
            string valueToChange = (pdwOptions & (ushort)SelbeLiaLib.EKKSEditOptions.koDefault) == 0 ? (string)pvarValue : "";
            using (KKSEditorForm f = new KKSEditorForm(this, valueToChange, parentItem)
            )
            {
                if (f.ShowDialog(Win32Window.FromInt32(hWndParent)) != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                // Only a confirmed dialog changes the ref arguments. The options are reset, and
                // koDefault is set again only when the dialog reports an empty KKS.
                pdwOptions = 0;
                pvarValue = f.KKS;
                pdwOptions |= (uint)(f.KKSEmpty ? (ushort)SelbeLiaLib.EKKSEditOptions.koDefault : 0);
            }
        }

        /// <summary>
        /// Spaces in the child are holes filled from the parent at the same position. Positions
        /// past the parent's length keep their space, and the result is as long as the child:
        /// parent "ABC-12" and child "  X" give "ABX". An empty child returns the parent unchanged.
        /// </summary>
        public string ComposeKKS(string parentKKS, string childKKS)
        {
            if (Utils.IsEmpty(childKKS))
            {
                return parentKKS;
            }
            StringBuilder result = new StringBuilder(childKKS);
            for (int i = 0; i < result.Length; i++)
            {
                if (result[i] == ' ' && i < parentKKS.Length)
                {
                    result[i] = parentKKS[i];
                }
            }
            return result.ToString();
        }
        /// <summary>
        /// Builds a placeholder from the mask: L and ? become z, 0 and 9 become 0, and C is
        /// removed. The default mask "L09-9LLL00-LL000?-LL00-CCCCC" yields
        /// "z00-0zzz00-zz000z-zz00-".
        /// </summary>
        public string DefaultKKS
        {
            get
            {
                string maskedKKS = Regex.Replace(KKSMask, "[L?]", "z");
                maskedKKS = Regex.Replace(maskedKKS, "[09]", "0");
                return maskedKKS.Replace("C", "");
            }
        }

        public string KKSMask
        {
            get
            {
                KKSFormat format = KKSFormat;
                return format != null ? format.Mask : "";
            }
        }
        /// <summary>
        /// Calls GetItemMaskedKKS on the parent, which calls back here for that parent's own
        /// parent, so composition starts at the topmost ancestor.
        /// </summary>
        public string GetComposedMaskedKKS(ITreeItemHlp parentItem, string childKKS)
        {
            string parentKKS = GetItemMaskedKKS(parentItem);
            return ComposeKKS(parentKKS, childKKS);
        }

        public string GetItemMaskedKKS(ITreeObjectHlp item)
        {
            // A null item ends the climb through logical parents and contributes an empty parent
            // KKS.
            if (item == null)
            {
                return "";
            }
            SelbeLia.Hlp.ITreeItemHlp logicalParent = item.GetParent(SelbeLiaLib.EParentType.ptLogicalParent);

            string itemKKS = item.Properties.GetStringProperty(SelbeLia.Common.CatID.General, KKSPropertyID, false, "");
            return GetComposedMaskedKKS(logicalParent, itemKKS);
        }
        public string ConvertKKS(string fullKKS, SelbeLiaLib.EKKSType kksType)
        {
            if (kksType == SelbeLiaLib.EKKSType.ktPartExceptPostfix)
            {
                // Strips leading and trailing '-' and ' ' characters. The group's Index keeps each
                // kept character aligned with its mask position. An input made only of those
                // characters yields an empty value.
                Group valueGroup = new Regex(@"^[- ]*(?<value>.*[^- ])[- ]*$").Match(fullKKS).Groups["value"];
                StringBuilder valueWithoutEmptyChars = new StringBuilder(valueGroup.Value.Length);
                string mask = KKSMask;
                // A '-' or ' ' in the value is dropped where the mask has '-', ' ', '9', '?' or
                // 'C'; every other character is kept, and characters beyond the mask end are
                // dropped. With mask "L09-9LLL00" and value "A1 -2BCD00", the space under '9' and
                // the '-' under '-' are dropped, giving "A12BCD00".
                for (int i = 0; i + valueGroup.Index < mask.Length && i < valueGroup.Value.Length; i++)
                {
                    if ("- 9?C".IndexOf(mask[i + valueGroup.Index]) < 0
                            || "- ".IndexOf(valueGroup.Value[i]) < 0)
                    {
                        valueWithoutEmptyChars.Append(valueGroup.Value[i]);
                    }
                }
                return valueWithoutEmptyChars.ToString();
            }
            else if (kksType == SelbeLiaLib.EKKSType.ktPart)
            {
                // Fills the spaces in the full KKS from DefaultKKS, so unset positions show
                // placeholder characters. Any other type returns the input unchanged.
                return ComposeKKS(DefaultKKS, fullKKS);
            }
            return fullKKS;
        }


        #region IKKSEditorService
        string SelbeLiaLib.IKKSEditorService.GetComposedKKS(object pParentItem, string bstrChildKKS, SelbeLiaLib.EKKSType kksType)
        {
            return ConvertKKS(GetComposedMaskedKKS(SelbeLia.Hlp.ITreeItemHlp.CreateTreeItemHlp((SelbeLiaLib.ITreeItem)pParentItem), bstrChildKKS), kksType);
        }

        string SelbeLiaLib.IKKSEditorService.GetItemKKS(object pUnkItem, SelbeLiaLib.EKKSType kksType)
        {
            return SelbeLia.Hlp.ITreeObjectHlp.CreateHlp((SelbeLiaLib.ITreeObject)pUnkItem).GetKKS(kksType);
        }

        /// <summary>
        /// The item is not consulted: KKS is enabled project-wide whenever a format is stored.
        /// </summary>
        bool SelbeLiaLib.IKKSEditorService.IsEnabledKKS(object pUnkItem)
        {
            return KKSFormat != null;
        }

        /// <summary>
        /// Stores the edited format on the system tree root and returns true only when the dialog
        /// is confirmed.
        /// </summary>
        bool SelbeLiaLib.IKKSEditorService.EditKKSFormat(Int32 hWndParent, object pUnkItem)
        {
            using (KKSFormatForm f = new KKSFormatForm(KKSFormat)
            )
            {
                if (f.ShowDialog(Win32Window.FromInt32(hWndParent)) != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }
                SetKKSFormat(f.Format);
                return true;
            }
        }

        public bool IsEnabledKKS()
        {
            return KKSFormat != null;
        }
        public string GetItemKKS(ITreeObjectHlp item, SelbeLiaLib.EKKSType kksType)
        {
            // Without a format no composition is attempted.
            if (!IsEnabledKKS())
            {
                return "";
            }
            return ConvertKKS(GetItemMaskedKKS(item), kksType);
        }        
        #endregion
        
        private void SetKKSFormat(KKSFormat format)
        {
            _project.SystemTreeRootItem.Properties.SetProperty(SelbeLia.Common.CatID.General, KKSFormatPropertyID, format);
        }

        public SelbeLiaLib.EKKSType GetKKSUsingType(SelbeLiaLib.EKKSUsing usingType)
        {
            // Yields kksNone when no format is stored and ktPartExceptPostfix otherwise.
            if (KKSFormat == null)
            {
                return SelbeLiaLib.EKKSType.kksNone;
            }
            return SelbeLiaLib.EKKSType.ktPartExceptPostfix;
        }
    }

    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("9F3EA0C0-E6AE-4c4d-84A2-E27A6F04F272")]
    public class KKSFormat : PersistStreamImpl
    {
        /// <summary>
        /// In this mask, L, ?, 0, 9 and C are handled specially by DefaultKKS and ConvertKKS. Other
        /// characters such as '-' pass into DefaultKKS unchanged.
        /// </summary>
        private string _mask = "L09-9LLL00-LL000?-LL00-CCCCC";
        [DisplayName("Формат")]
        public string Mask
        {
            get { return _mask; }
            set { _mask = value; }
        }
    }
}
