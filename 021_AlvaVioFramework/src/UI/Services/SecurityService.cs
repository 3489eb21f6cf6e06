/*
 * Guards a visual node's contents with a password: the item's Password property stores a base64
 * SHA-1 hash of the typed text, and PresenterService hides or shows the node's child tree. The
 * Protect, DisableProtect and Unprotect commands each prompt through IUIService.ShowInput and
 * compare hashes, while CanExecuteCommand enables them from whether a hash is stored and whether
 * the tree is already shown. A property-change handler, attached when the service binds to its
 * instance, keeps tree visibility in step with the Password property whenever it changes.
 * DisableProtect only reveals the tree and leaves the hash stored, whereas Unprotect clears the
 * hash.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Сервис безопасности. Защита элементов проекта
    /// </summary>
    [DisplayName("Сервис безопасности")]
    [ServiceDefinition(typeof(SecurityServiceConfig))]
    public class SecurityService : VisualService, IDisposable
    {
        /// <summary>
        /// The base call must run first so that VisualInstance and its ItemInstance are available
        /// before subscribing.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            VisualInstance.ItemInstance.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;
        }

        private void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            // Changes to other properties are ignored.
            if (e.PropertyType == CommonProperties.Password)
            {
                // Any non-empty value hides the tree, whether or not it is a hash produced by
                // GetHash; null or an empty string shows it again.
                if (e.NewValue != null && e.NewValue.ToString() != "")
                {
                    // The presenter may be missing, in which case visibility is left unchanged.
                    var presenter = VisualInstance.FindService<PresenterService>();
                    presenter?.HideChildTree(VisualInstance.ItemInstance);
                }
                else
                {
                    var presenter = VisualInstance.FindService<PresenterService>();
                    presenter?.ShowChildTree(VisualInstance.ItemInstance);
                }
            }
        }

        /// <summary>
        /// Encodes the text as UTF-8 and hashes it; SHA-1 yields 20 bytes, which base64 turns into
        /// a 28-character string that is compared and stored in Password.
        /// </summary>
        private string GetHash(string input)
        {
            var hashAlgorithm = SHA1.Create();
            var bytes = Encoding.UTF8.GetBytes(input);
            var hash = hashAlgorithm.ComputeHash(bytes);
            return Convert.ToBase64String(hash);
        }

        /// <summary>
        /// True means no password is stored, so the node is unprotected; an empty string counts the
        /// same as null.
        /// </summary>
        public bool CheckPermission()
        {
            string password = VisualInstance.ItemInstance.GetPropertyValue<string>(CommonProperties.Password);
            return string.IsNullOrEmpty(password);
        }

        public override object ExecuteCommand(string command, object commandParameter)
        {
            // Without a UI service no prompt can be shown, so the method does nothing and returns
            // false.
            var uiService = VisualInstance.ProjectInstance.GetService<IUIService>();
            if (uiService != null)
            {
                switch (command)
                {
                    case "Protect":

                        var messageProtect = "Установить пароль узла? Содержимое узла будет скрыто из дерева, для доступа понадобится пароль.";
                        string input;
                        string result = uiService.ShowInput(messageProtect, new[]
                        {
                            Properties.Resources.CreateProjectDialog_SaveCommand_Да,
                            Properties.Resources.CreateProjectDialog_SaveCommand_Нет
                        }, out input);
                        // Only the explicit "No" button cancels; any other button result continues
                        // with the typed input.
                        if (result == Properties.Resources.CreateProjectDialog_SaveCommand_Нет)
                        {
                            return null;
                        }
                        // An empty password would leave nothing stored, so protection is refused
                        // and the user is told why.
                        if (string.IsNullOrEmpty(input))
                        {
                            uiService.Show("Ошибка", "Пароль не задан, скрытие отменено");
                            return null;
                        }
                        // Only the hash is written to the item, never the typed text.
                        string hash = GetHash(input);
                        VisualInstance.ItemInstance.SetProperty(CommonProperties.Password, hash);

                        PresenterService presenterService = VisualInstance.FindService<PresenterService>();
                        // Hiding is also requested explicitly, in addition to anything the
                        // property-change handler does.
                        presenterService?.HideChildTree(VisualInstance.ItemInstance);

                        break;
                    case "DisableProtect":

                        var messageDisableProtect = "Введите пароль для просмотра содержимого узла. Будет действовать до следующей сессии работы с проектом.";
                        string inputDisableProtect;
                        string resultDisableProtect = uiService.ShowInput(messageDisableProtect, new[]
                        {
                            Properties.Resources.CreateProjectDialog_SaveCommand_Да,
                            Properties.Resources.CreateProjectDialog_SaveCommand_Нет
                        }, out inputDisableProtect);
                        if (resultDisableProtect == Properties.Resources.CreateProjectDialog_SaveCommand_Нет)
                        {
                            return null;
                        }
                        // The typed text is hashed the same way as in Protect so the two base64
                        // strings can be compared directly.
                        string hashDisableProtect = GetHash(inputDisableProtect);

                        string propertiesDisableProtect = VisualInstance.ItemInstance.GetPropertyValue<string>(CommonProperties.Password);
                        // The tree is revealed when no hash is stored or the hashes match; the
                        // stored password is left in place, so protection remains for later
                        // sessions.
                        if (string.IsNullOrEmpty(propertiesDisableProtect) || hashDisableProtect == propertiesDisableProtect)
                        {
                            PresenterService presenterService1 = VisualInstance.FindService<PresenterService>();
                            presenterService1?.ShowChildTree(VisualInstance.ItemInstance);
                        }
                        else
                        {
                            uiService.Show("Ошибка", "Пароль неверный, проверьте раскладку и CapsLock");
                        }

                        break;
                    case "Unprotect":

                        var messageUnprotect = "Сбросить пароль узла? Содержимое будет отображаться всегда.";
                        string inputUnprotect;
                        string resultUnprotect = uiService.ShowInput(messageUnprotect, new[]
                        {
                            Properties.Resources.CreateProjectDialog_SaveCommand_Да,
                            Properties.Resources.CreateProjectDialog_SaveCommand_Нет
                        }, out inputUnprotect);
                        if (resultUnprotect == Properties.Resources.CreateProjectDialog_SaveCommand_Нет)
                        {
                            return null;
                        }
                        // Same check as DisableProtect, but a match also clears the stored hash.
                        string hashUnprotect = GetHash(inputUnprotect);
                        string propertiesUnprotect = VisualInstance.ItemInstance.GetPropertyValue<string>(CommonProperties.Password);
                        if (string.IsNullOrEmpty(propertiesUnprotect) || hashUnprotect == propertiesUnprotect)
                        {
                            // Setting null makes CheckPermission return true afterwards, which
                            // enables Protect and disables the other two commands.
                            VisualInstance.ItemInstance.SetProperty(CommonProperties.Password, null);

                            PresenterService presenter1 = VisualInstance.FindService<PresenterService>();
                            presenter1?.ShowChildTree(VisualInstance.ItemInstance);

                        }
                        else
                        {
                            uiService.Show("Ошибка", "Пароль неверный, проверьте раскладку и CapsLock");
                        }
                        break;
                }
            }
            // Completed commands and unknown command names return false; only the cancel and
            // empty-password paths return null.
            return false;
        }

        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            // Protect is allowed only on an unprotected node; DisableProtect and Unprotect need a
            // stored password.
            switch (command)
            {
                case "Protect":
                    return CheckPermission();
                case "DisableProtect":
                    var presenterService1 = VisualInstance.FindService<PresenterService>();
                    // A null result, when no presenter is found, is treated as not shown.
                    bool? childTreeIsShown = presenterService1?.IsChildTreeShown(VisualInstance.ItemInstance);
                    // Once the tree is already visible there is nothing to reveal, so
                    // DisableProtect is disabled even though a password is stored.
                    if (childTreeIsShown.HasValue && childTreeIsShown.Value)
                    {
                        return false;
                    }
                    return !CheckPermission();
                case "Unprotect":
                    return !CheckPermission();
                default:
                    return false;
            }
        }

        public void Dispose()
        {
        }
    }
}
